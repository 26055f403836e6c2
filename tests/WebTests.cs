/*
 * Runs a one-request HTTP server on a loopback TcpListener to check GetPage, SendUrlGet and Post
 * against known responses. xUnit builds a new instance for each test, so each test starts its own
 * listener and stops it on Dispose; Serve answers one connection on a background task, and each
 * test waits on that task after its call.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace NumMagicCube.Tests
{
    /// <summary>
    /// Answers HTTP on the address that webUrl in the tests' App.config names.
    /// </summary>
    public class WebTests : IDisposable
    {
        private const string Root = "http://127.0.0.1:18765/";
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 18765);

        public WebTests()
        {
            listener.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        // Answers one request: answer takes its request line and body, and gives the response body
        // in parts, sent 300 ms apart.
        private Task Serve(Func<string, string, string[]> answer)
        {
            return Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var head = new StringBuilder();
                    // Headers are read one byte at a time up to the blank line, which leaves any
                    // body unread on the stream.
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                        head.Append((char)stream.ReadByte());
                    string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    // HttpWebRequest may send Expect: 100-continue on a post and wait for this
                    // interim answer before sending the body.
                    if (lines.Any(l => l.StartsWith("Expect: 100-continue", StringComparison.OrdinalIgnoreCase)))
                        Send(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    string length = lines.FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                    // 15 is the length of Content-Length: and int.Parse accepts the space after
                    // it; a missing header means no body.
                    byte[] body = new byte[length == null ? 0 : int.Parse(length.Substring(15))];
                    for (int read = 0; read < body.Length; )
                        read += stream.Read(body, read, body.Length - read);
                    string[] parts = answer(lines[0], Encoding.UTF8.GetString(body));
                    // Content-Length counts the UTF-8 bytes of all parts, not their characters,
                    // and the two differ for the Chinese text that GetPage posts.
                    Send(stream, "HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + Encoding.UTF8.GetByteCount(string.Concat(parts)) + "\r\n\r\n");
                    foreach (string part in parts)
                    {
                        Send(stream, part);
                        // The pause sends each part separately, so a client that stops at its
                        // first read returns only part of the body.
                        Thread.Sleep(300);
                    }
                }
            });
        }

        private static void Send(NetworkStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        // Three posts in a row: each response is closed, so none waits for a free connection.
        [Fact]
        public void GetPagePostsUidTypeAndForm()
        {
            for (int uid = 1; uid <= 3; uid++)
            {
                Task server = Serve((line, body) => new[] { line + " " + body });
                // The echoed line shows that GetPage posts to getfile.ashx with uid and type in
                // the query and the form as the body.
                Assert.Equal("POST /getfile.ashx?uid=" + uid + "&type=7 HTTP/1.1 num=号段" + uid, DataMoudle.GetPage(uid, 7, "num=号段" + uid));
                server.Wait();
            }
        }

        [Fact]
        public void SendUrlGetReadsABodySentInTwoParts()
        {
            Task server = Serve((line, body) => new[] { new string('a', 3000), new string('b', 3000) });

            Assert.Equal(new string('a', 3000) + new string('b', 3000), SqlHelp.SendUrlGet(Root + "page", "gb2312"));
            server.Wait();
        }

        [Fact]
        public void PostSendsAnEmptyPost()
        {
            for (int i = 1; i <= 3; i++)
            {
                Task server = Serve((line, body) => new[] { line + " [" + body + "]" });
                Assert.Equal("POST /post" + i + " HTTP/1.1 []", SqlHelp.Post(Root + "post" + i));
                server.Wait();
            }
        }

        [Fact]
        public void NothingAnsweringGivesEmptyPageAndTheErrorMessage()
        {
            // With the listener stopped, the connection is refused; GetPage gives an empty string,
            // while SendUrlGet returns the same WebException message that a plain WebRequest
            // throws.
            listener.Stop();

            Assert.Equal("", DataMoudle.GetPage(12, 3, "name=a"));
            string expected = Assert.Throws<WebException>(() => WebRequest.Create(Root).GetResponse()).Message;
            Assert.Equal(expected, SqlHelp.SendUrlGet(Root, "utf-8"));
        }
    }
}
