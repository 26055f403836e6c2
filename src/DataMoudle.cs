/*
 * Keeps the program's settings and lookup tables as static fields that any other code reads and
 * writes directly. initSetting loads the prefix lists, the two path lists, the output folder and a
 * 0/1 flag from an INI file in the Windows folder, creating the file or filling blank keys with
 * defaults. writeAllNumTag and writeSetting persist later changes back through getINIFile.
 * initPrvcCityData and initRegionData fill two dictionaries from text files, and the helpers turn
 * the semicolon-separated prefix lists into regular expressions, write lists to files, time code
 * runs and post data to a web endpoint.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Ini;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Configuration;
namespace NumMagicCube
{
    class DataMoudle
    {
        public static string adURL = "";//广告URL
        //默认值
        public static string defaultPre2 = "13;15;14;16;17;18;19";
        /// <summary>
        /// When the key is absent from the app config, AppSettings returns null and the built-in
        /// list is used. The same holds for the next two lines.
        /// </summary>
        public static string defaultCmmc = ConfigurationSettings.AppSettings["defaultCmmc"]??"134;135;136;137;138;139;147;148;150;151;152;154;157;158;159;165;172;178;182;183;184;187;188;195;198";
        public static string defaultCutc = ConfigurationSettings.AppSettings["defaultCutc"]??"130;131;132;145;146;155;156;166;167;171;175;176;185;186;196";
        public static string defaultCtc = ConfigurationSettings.AppSettings["defaultCtc"]??"133;149;153;162;173;174;177;180;181;189;191;193;199";
        /// <summary>
        /// Each entry is a label and a folder joined by "|", and entries are joined by ";".
        /// defaultBurl uses the same layout.
        /// </summary>
        public static string defaultWurl = "路径1|C:\\wm\\;路径2|C:\\wm2\\";
        public static string defaultBurl = "路径1|C:\\bm\\;路径2|C:\\bm2\\";
        public static string defaultOutPath = "c:\\";
        public static string prvcCityFile = "app.dat";
        public static string regionDataDir = "Addr_Data\\";
        public static string setFileName = "MagicPhoneNum.INI";//配置文件名
        public static string NumTagSection = "NumTagSetting";//号段配置的Section名
        public static string settingSection = "Setting";//一般信息配置Section名
        /// <summary>
        /// Static initializers run in textual order, so the defaults above are already set when
        /// these fields copy them; moving a default below its copy would leave the copy null.
        /// </summary>
        public static string pre2 = defaultPre2;
        public static string cmmc = defaultCmmc;
        public static string cutc = defaultCutc;
        public static string ctc = defaultCtc;
        public static string Wurl = defaultWurl;
        public static string Burl = defaultBurl;
        public static string outPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        public static int pathChangeChek=0;
        /// <summary>
        /// Neither dictionary is cleared by the code here, so calling its loader twice adds to what
        /// is already loaded.
        /// </summary>
        public static Dictionary<string, string> prvcCityData = new Dictionary<string, string>();
        public static Dictionary<string, HashSet<string>> regionData = new Dictionary<string, HashSet<string>>();

        
        /// <summary>
        /// Must run before the live values are used, since until then they hold only the defaults
        /// or the app-config lists.
        /// </summary>
        public static void initSetting()
        {
            string fName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), DataMoudle.setFileName);
            FileInfo fInfo = new FileInfo(fName);
            IniFile ini = DataMoudle.getINIFile();            
            string addStr;
            Regex r;
            
            // A new file is created empty and then receives the current static values, so anything
            // assigned before this call is what gets stored.
            if (!fInfo.Exists)//如果配置文件不存在，则创建，并写入对应的默认值
            {
                FileStream fStream = null;
                try
                {
                    fStream = File.Open(fName, FileMode.OpenOrCreate);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message);
                }
                finally
                {
                    if (fStream != null) { fStream.Close(); }
                }
                ini.IniWriteValue(NumTagSection, "pre2", DataMoudle.pre2);
                ini.IniWriteValue(NumTagSection, "cmmc", DataMoudle.cmmc);
                ini.IniWriteValue(NumTagSection, "cutc", DataMoudle.cutc);
                ini.IniWriteValue(NumTagSection, "ctc", DataMoudle.ctc);
                ini.IniWriteValue(NumTagSection, "Wurl", DataMoudle.Wurl);
                ini.IniWriteValue(NumTagSection, "Burl", DataMoudle.Burl);
                ini.IniWriteValue(settingSection, "outPath", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
                ini.IniWriteValue(settingSection, "pathChangeChek", Convert.ToString(DataMoudle.pathChangeChek));
            }
            else //配置文件已存在，读取配置
            {
                // Each blank key is rewritten with its default, so the INI file heals itself on
                // the next start.
                pre2 = ini.IniReadValue(NumTagSection, "pre2");
                if (pre2==null || pre2.Length==0 )
                {
                    ini.IniWriteValue(NumTagSection, "pre2", defaultPre2);
                    pre2 = defaultPre2;
                }
                cmmc = ini.IniReadValue(NumTagSection, "cmmc");
                if (cmmc == null || cmmc.Length == 0)
                {
                    ini.IniWriteValue(NumTagSection, "cmmc", defaultCmmc);
                    cmmc = defaultCmmc;
                }
                cutc = ini.IniReadValue(NumTagSection, "cutc");
                if (cutc == null || cutc.Length == 0)
                {
                    ini.IniWriteValue(NumTagSection, "cutc", defaultCutc);
                    cutc = defaultCutc;
                }
                ctc = ini.IniReadValue(NumTagSection, "ctc");
                if (ctc == null || ctc.Length == 0)
                {
                    ini.IniWriteValue(NumTagSection, "ctc", defaultCtc);
                    ctc = defaultCtc;
                }
                outPath = ini.IniReadValue(settingSection, "outPath");
                // An output path of "c:\" is also replaced, in any letter case after ToLower, with
                // the Desktop folder.
                if (outPath == null || outPath.Length == 0 || outPath.ToLower().Equals(defaultOutPath))
                {
                    ini.IniWriteValue(settingSection, "outPath", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
                    outPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
                Wurl = ini.IniReadValue(NumTagSection, "Wurl");
                if (Wurl == null || Wurl.Length == 0)
                {
                    ini.IniWriteValue(NumTagSection, "Wurl", defaultWurl);
                    Wurl = defaultWurl;
                }
                Burl = ini.IniReadValue(NumTagSection, "Burl");
                if (Burl == null || Burl.Length == 0)
                {
                    ini.IniWriteValue(NumTagSection, "Burl", defaultBurl);
                    Burl = defaultBurl;
                }
                addStr = ini.IniReadValue(settingSection, "pathChangeChek");
                // Only the single characters "0" or "1" pass. For example, "2" or "01" fails and
                // is overwritten with the current pathChangeChek, which is 0 unless set earlier,
                // so Convert.ToInt32 below never sees bad input.
                r = new Regex(@"^[01]{1}$");
                if (addStr == null || addStr.Length == 0 || !r.IsMatch(addStr))
                {
                    string val = Convert.ToString(DataMoudle.pathChangeChek);
                    ini.IniWriteValue(settingSection, "pathChangeChek", val);
                    addStr = val;
                }
                DataMoudle.pathChangeChek=Convert.ToInt32(addStr);
            }            
        }

        /// <summary>
        /// Returns true only if at least one line produced an entry. A missing or unreadable file
        /// is logged and yields false, or true if entries were read before the failure.
        /// </summary>
        public static bool initPrvcCityData()
        {
            FileStream fs = null;
            StreamReader sr = null;
            string str;
            string[] line;
            bool init = false;
            try
            {
                // The path is relative, so it resolves against the current working directory, not
                // the executable's folder.
                fs = File.Open(DataMoudle.prvcCityFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                sr = new StreamReader(fs, Encoding.Default);
                str = sr.ReadLine();
                while (str != null)
                {
                    // Only the first two '*'-separated fields are used. For example, "a*b*c"
                    // stores key "a" with value "b", and a line with no '*' is skipped.
                    line = str.Split('*');
                    if (line != null && line.Length > 1 && line[0] != null && line[1] != null)
                    {
                        // A repeated key takes the later line's value.
                        DataMoudle.prvcCityData[line[0]] = line[1];
                        if (!init)
                        {
                            init = true;
                        }
                    }
                    str = sr.ReadLine();
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            finally
            {
                if(sr!=null){sr.Close();}
                if (fs != null) { fs.Close(); }
            }
            return init;
        }

        /// <summary>
        /// Has no try/catch, so a missing add.txt throws to the caller. The file is found under the
        /// executable's folder.
        /// </summary>
        public static void initRegionData()
        {
            using (var fStream = new StreamReader(System.Windows.Forms.Application.StartupPath + "\\Addr_Data\\add.txt", System.Text.Encoding.Default))
            {
                string fLine = "";
                HashSet<String> nums;
                string[] pPart;

                // Accepts exactly seven digits starting with 1, such as "1234567".
                Regex phoneRgx = new Regex(@"^1[0-9]{6}$");

                while ((fLine = fStream.ReadLine()) != null)
                {
                    if (fLine == "")
                        continue;
                    // Field 1 is the key and field 2 is the number. For example, "x$A$1234567"
                    // adds "1234567" to the set under "A". Lines with fewer than three fields, an
                    // empty key or a non-matching number are skipped.
                    pPart = fLine.Split('$');
                    if (pPart == null || pPart.Length < 3)
                        continue;
                    string num = pPart[2];
                    string pCode = pPart[1];
                    if (pCode == null || pCode.Length <= 0 || !phoneRgx.Match(num).Success)
                        continue;
                    // HashSet drops repeated numbers under the same key.
                    if (!DataMoudle.regionData.TryGetValue(pCode, out nums))
                    {
                        nums = new HashSet<string>();
                        nums.Add(num);
                        DataMoudle.regionData.Add(pCode, nums);
                    }
                    else
                        nums.Add(num);
                }
            }
        }

        public static IniFile getINIFile()
        {
            // The INI file lives in the Windows directory; under Mono that folder is "", so the
            // file is the working folder's. initSetting checks for it in the same place.
            return new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), DataMoudle.setFileName));
        }

        /// <summary>
        /// A new IniFile is built for every call, so no handle is kept between writes.
        /// </summary>
        public static void writeSetting(string section, string keyName, string val)
        {
            getINIFile().IniWriteValue(section, keyName, val);
        }
       
        /// <summary>
        /// Saves only the NumTagSection keys. outPath and pathChangeChek go through writeSetting.
        /// </summary>
        public static void writeAllNumTag()
        {
            var ini = DataMoudle.getINIFile();
            ini.IniWriteValue(DataMoudle.NumTagSection, "pre2", DataMoudle.pre2);
            ini.IniWriteValue(DataMoudle.NumTagSection, "cmmc", DataMoudle.cmmc);
            ini.IniWriteValue(DataMoudle.NumTagSection, "cutc", DataMoudle.cutc);
            ini.IniWriteValue(DataMoudle.NumTagSection, "ctc", DataMoudle.ctc);
            ini.IniWriteValue(DataMoudle.NumTagSection, "Wurl", DataMoudle.Wurl);
            ini.IniWriteValue(DataMoudle.NumTagSection, "Burl", DataMoudle.Burl);
        }

        /// <summary>
        /// Holds DateTime ticks from timeSet. Zero means no timing is running.
        /// </summary>
        private static long preTime = 0;
        public static void timeSet()
        {
            DataMoudle.preTime = DateTime.Now.Ticks;
        }
        /// <summary>
        /// Prints the elapsed ticks, which are 100-nanosecond units, so one second shows as
        /// 10000000. It resets preTime to zero, so each timeSet pairs with one report, and a second
        /// call prints the not-initialized message.
        /// </summary>
        public static void showCostTime()
        {
            if(DataMoudle.preTime!=0){
                Debug.WriteLine("总用时:" + Convert.ToString(DateTime.Now.Ticks - DataMoudle.preTime));
                DataMoudle.preTime = 0;
            }
            else
            {
                Debug.WriteLine("运行前未初始化!");
            }
        }

        /// <summary>
        /// Builds an anchored pattern from pre2 that matches a listed prefix followed by one or
        /// more digits. The default list gives "^(13|15|14|16|17|18|19)[0-9]+$".
        /// </summary>
        public static Regex getRgxByIsPhoneNum()
        {
            string[] aStr = DataMoudle.pre2.Split(';');
            StringBuilder builder=new StringBuilder();
            builder.Append("^");
            if (aStr != null)
            {
                builder.Append("(");
                for (int i = 0; i < aStr.Length;i++ )
                {
                    // Empty items add neither text nor "|", so "13;;15" gives "(13|15)".
                    if (aStr[i].Length > 0)
                        builder.Append(aStr[i]);
                    if (i != (aStr.Length - 1) && aStr[i].Length > 0)
                        builder.Append("|");
                }
                builder.Append(")");
            }
            builder.Append("[0-9]+$");
            string str = builder.ToString();
            //若最后一项为空，去掉右括号前多余的"|"
            int index = str.LastIndexOf('|');
            // For "13;15;" the loop yields "^(13|15|)[0-9]+$". The last "|" is followed by ")", so
            // it is cut, giving "^(13|15)[0-9]+$".
            if (index > 0 && str[index + 1] == ')')
            {
                str = str.Substring(0, index) + str.Substring(index + 1, str.Length - index - 1);
            }
            return new Regex(str);
        }

        /// <summary>
        /// Items that are empty or not all digits are skipped, so "134;13a;135" gives
        /// "^(134|135)[0-9]+". The result has no "$" anchor, so it matches any text that starts
        /// with a kept prefix and then a digit. If no item is kept, the group is empty:
        /// "^()[0-9]+".
        /// </summary>
        public static string getNumTagPattern(string numTags)
        {
            string[] nums = numTags.Split(';');
            string numRgx = "^[0-9]+$";
            StringBuilder builder = new StringBuilder();
            Regex rgx = new Regex(numRgx);
            if (nums != null)
            {
                builder.Append("^(");
                for (int i = 0; i < nums.Length; i++)
                {
                    string num = nums[i];
                    if (num.Length == 0 || !rgx.IsMatch(num))
                        continue;
                    builder.Append(num);
                    builder.Append("|");
                }
                // The group is closed whatever the last item is, without the "|" after the last
                // kept item.
                builder.Append(")[0-9]+").Replace("|)", ")");
            }
            return builder.ToString();
        }
        /// <summary>
        /// FileMode.Create overwrites an existing file. Lines are written in the system's default
        /// ANSI encoding. Returns true only after the writer has flushed and closed; any failure
        /// logs the stack trace, shows a message box and returns false.
        /// </summary>
        public static bool WriteFileFromList(string fName, List<string> list)
        {
            StreamWriter sw = null;
            FileStream fs = null;
            bool res = false;
            try
            {
                fs = File.Open(fName, FileMode.Create);
                sw = new StreamWriter(fs, Encoding.Default);
                foreach (string str in list)
                    sw.WriteLine(str);
                sw.Flush();
                sw.Close();
                res = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.StackTrace);
                MessageBox.Show("写入文件" + fName + "文件时发生错误!");
                res = false;
            }
            finally
            {
                // Closing the writer again after the close in the try block has no further effect,
                // because Close may be called more than once.
                if (sw != null)
                    sw.Close();
                if (fs != null)
                    fs.Close();
            }
            return res;
        }
		/// <summary>
		/// Behaves the same as WriteFileFromList, step for step.
		/// </summary>
		public static bool WriteFileFromList2(string fName, List<string> list)
        {
            StreamWriter sw = null;
            FileStream fs = null;
            bool res = false;
            try
            {
                fs = File.Open(fName, FileMode.Create);
                sw = new StreamWriter(fs, Encoding.Default);
                foreach (string str in list)
                    sw.WriteLine(str);
                sw.Flush();
                sw.Close();
                res = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.StackTrace);
                MessageBox.Show("写入文件" + fName + "文件时发生错误!");
                res = false;
            }
            finally
            {
                if (sw != null)
                    sw.Close();
                if (fs != null)
                    fs.Close();
            }
            return res;
        }

        /// <summary>
        /// Posts postData as a UTF-8 form body and returns the response text decoded as UTF-8. Any
        /// failure, including the 10-second timeout, returns an empty string, so callers cannot
        /// tell an error from an empty reply.
        /// </summary>
        public static string GetPage(decimal uid, int iType, string postData)     
       {                   
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            byte[] data = encoding.GetBytes(postData);  
            try  {
                // 远程服务器URL
                string url = "http://203.0.113.10/getfile.ashx?uid=" + uid.ToString() + "&type=" + iType.ToString();
                // 从配置文件获取URL(如果有配置)
                try {
                    // A missing "webUrl" key makes ToString throw on null, and the empty catch
                    // keeps the default URL. A configured value is a format string where {0} is
                    // uid and {1} is iType.
                    string configUrl = System.Configuration.ConfigurationSettings.AppSettings["webUrl"].ToString();
                    if (!string.IsNullOrEmpty(configUrl)) {
                        url = string.Format(configUrl, uid, iType);
                    }
                } catch (Exception) {
                }
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest ; 
                request.AllowAutoRedirect = true;
                request.Timeout = 10000;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the bytes written below, or the request fails when the
                // stream is closed.
                request.ContentLength = data.Length;

                Stream myRequestStream = request.GetRequestStream();
                myRequestStream.Write(data, 0, data.Length);
                myRequestStream.Close();                
                HttpWebResponse response = request.GetResponse() as HttpWebResponse ; 
                Stream myResponseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(myResponseStream, encoding);
                string retString = reader.ReadToEnd();
                response.Close();
                return retString;
            }
            catch (Exception)
            {
                return string.Empty;

            }
        }
    }
}
