/*
 * Static helpers for an Access database reached through OLE DB, plus plain HTTP GET and POST
 * calls. ExcuteNonQuery and GetSalar open a connection through GetConn, run one command and close
 * it in a finally block, so the connection is released even when the command throws. GetTable and
 * GetCCGCDataTable fill a DataSet through a data adapter and return its first table. The HTTP
 * methods return the response body as text, or the exception message when anything fails.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Net;
using System.IO;

namespace NumMagicCube
{
    public class SqlHelp
    {

        /// <summary>
        /// Shared by every database method, so changing it moves all of them to another database at
        /// once.
        /// </summary>
        public static string constr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=F:\\TestNumber\\db\\TestNumber.mdb";
        /// <summary>
        /// 连接对象
        /// </summary>
        public static OleDbConnection GetConn()
        {
            OleDbConnection con = new OleDbConnection(constr);
                // The connection comes back already open; the caller owns it and must hand it to
                // Close.
                con.Open();      
            return con;
        }
        //关闭连接
        public static void Close(OleDbConnection conn)
        {
            // Checking the state makes a second Close on the same connection do nothing.
            if (conn.State != ConnectionState.Closed)
            {
                conn.Close();
            }
        }
        /// <summary>
        /// 增删改
        /// </summary>
        public static bool ExcuteNonQuery(string sql)
        {
            OleDbConnection conn= SqlHelp.GetConn();
            int count;
            try { count = new OleDbCommand(sql, conn).ExecuteNonQuery(); }
            finally { SqlHelp.Close(conn); }
            // True only when at least one row changed; an UPDATE matching 0 rows gives false
            // rather than an error, while exceptions still propagate after the connection is
            // closed.
            return count > 0;
        }
        //查询数据表   
                 
            public static DataTable GetTable(string sql)//查询出整张表
            {
                OleDbConnection conn = new OleDbConnection(constr);
                // No Open is needed: Fill opens a closed connection itself and closes it again
                // when done.
                OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);//查询出来这张表了
                DataSet ds = new DataSet();
                da.Fill(ds);
                return ds.Tables[0];
            }

        //查询一个值
        public static object GetSalar(string sql)
        {
            OleDbConnection conn= SqlHelp.GetConn();
            object obj;
            // ExecuteScalar yields the first column of the first row, null when there are no rows
            // and DBNull when that value is null.
            try { obj = new OleDbCommand(sql, conn).ExecuteScalar(); }
            finally { SqlHelp.Close(conn); }
            return obj;
        }
        /// <summary>
        /// 赠送长途供路由
        /// </summary>
        /// <returns></returns>
        public static DataTable GetCCGCDataTable(decimal allid)
        {
            SqlConnection conn = new SqlConnection(constr);
            SqlCommand selectCom = new SqlCommand();
            selectCom.CommandText = "zs_Send_SendSMS";
            selectCom.Connection = conn;
            selectCom.CommandType = CommandType.StoredProcedure;//数据库存储 执行存储过程的值

            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = selectCom;

            // The value reaches the stored procedure as a parameter, not spliced into command
            // text.
            SqlParameter para1 = new SqlParameter("@allid", allid);
            selectCom.Parameters.Add(para1);

            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds.Tables[0];
        }
        public static string SendUrlGet(string url, string code)
        {
            HttpWebResponse httpWebResponse = null;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // ContentLength is -1 when the server sends no length, which selects the ReadToEnd
                // branch.
                int length = (int)httpWebResponse.ContentLength;
                Stream stream = httpWebResponse.GetResponseStream();
                // An unknown encoding name throws here, which the catch turns into the returned
                // message.
                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(code);
                StreamReader sr = new StreamReader(stream, encoding);
                string str;
                if (length < 0)
                {
                    str = sr.ReadToEnd();
                }
                else
                {
                    Char[] read = new Char[length];
                    // ReadBlock reads until length characters or the end of the body, which may
                    // come in several parts; the string is built from count, not length.
                    int count = sr.ReadBlock(read, 0, length);
                    str = new String(read, 0, count);
                }

                httpWebResponse.Close();
                sr.Close();
                return str;
            }
            catch (Exception ex)
            {
                // A response that was got is released here too, so the connection is free again.
                if (httpWebResponse != null) httpWebResponse.Close();
                // Callers get a string either way and cannot tell an error message from a body by
                // type.
                return ex.Message;
            }
        }
        public static string Post(string url)
        {
            try {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            // Closing the empty request stream sends the POST with a zero-length body, so any data
            // must travel in the URL.
            httpWebRequest.GetRequestStream().Close();
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
            string str = streamReader.ReadToEnd();
            httpWebResponse.Close();
            return str;
            }
            catch (Exception ex)
            {
                // As in SendUrlGet, the error text is returned in place of the body.
                return ex.Message;
            }
        }




    }
}
