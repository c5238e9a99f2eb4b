/*
 * Tests phone formatting, the JSON payload, and Relay.Send against a throwaway local HTTP
 * listener. Serve finds a free port by binding a TcpListener to port 0 and starts an HttpListener
 * there. It answers one request on a pool thread with the given status and sets YP_API only while
 * the action runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Xunit;

namespace ObvoTec.Tests
{
    public class RelayTests
    {
        // Points YP_API at a listener on 127.0.0.1 that answers one request with the status, runs
        // the action, and returns the body the listener got (null when nothing came).
        internal static string Serve(int status, Action act)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            string body = null;
            Task.Run(delegate
            {
                HttpListenerContext c = listener.GetContext();
                Assert.Equal("application/json; charset=utf-8", c.Request.ContentType);
                body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                c.Response.StatusCode = status;
                c.Response.Close();
            });
            Environment.SetEnvironmentVariable("YP_API", prefix + "spec");
            try { act(); }
            finally { Environment.SetEnvironmentVariable("YP_API", null); listener.Close(); }
            // The body is set before the response is closed, and Send returns only after getting
            // that response, so the body is in place here.
            return body;
        }

        [Fact]
        public void FormatTelFormatsAsTyped()
        {
            // Each pair is an input and its expected output, walking every length boundary. One
            // input shows digits past the eleventh dropped, and one with no digits gives empty.
            string[,] cases = {
                { "0", "0" }, { "010", "010" }, { "0103", "010-3" }, { "0103121", "010-312-1" }, { "01031216", "010-312-16" },
                { "01031216667", "010-3121-6667" }, { "010-3121-66679", "010-3121-6667" }, { "02", "02" }, { "0212", "02-12" },
                { "021234", "02-123-4" }, { "021234567", "02-123-4567" }, { "0212345678", "02-1234-5678" },
                { "0311234567", "031-123-4567" }, { "07012345678", "070-1234-5678" }, { "01612345678", "016-1234-5678" }, { "전화 ", "" } };
            for (int i = 0; i < cases.GetLength(0); i++)
                Assert.Equal(cases[i, 1], SendForm.FormatTel(cases[i, 0]));
        }

        [Fact]
        public void PayloadReadsBackAsTheFiveValues()
        {
            // CR, LF, tab, backslash and U+0001 hit every escape branch of Json.
            string spec = Spec.Sample().ToText() + "\r\n\ttab \\ \u0001";
            string p = Relay.Payload("010-1234-5678", "홍길동 \"테스트\"", "인천 부평구", "주말 방문\n가능해요", spec);
            Dictionary<string, object> doc = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(p);
            Assert.Equal(new[] { "phone", "name", "address", "memo", "spec" }, doc.Keys.ToArray());
            Assert.Equal(new object[] { "010-1234-5678", "홍길동 \"테스트\"", "인천 부평구", "주말 방문\n가능해요", spec }, doc.Values.ToArray());
            Assert.DoesNotContain(p, c => c < ' ');
            Assert.Contains("홍길동", p);
        }

        [Fact]
        public void SendPostsThePayloadAndReportsFailures()
        {
            string p = Relay.Payload("010", "이름", "", "", "사양");
            // "unset" makes a Send that never ran fail the null check.
            string result = "unset";
            Assert.Equal(p, Serve(200, delegate { result = Relay.Send(p); }));
            Assert.Null(result);

            Serve(500, delegate { result = Relay.Send(p); });
            Assert.StartsWith("HTTP 500", result);

            // Not an address, then an address where nothing listens.
            foreach (string endpoint in new[] { "no address", "http://127.0.0.1:1/spec" })
            {
                Environment.SetEnvironmentVariable("YP_API", endpoint);
                try { result = Relay.Send(p); }
                finally { Environment.SetEnvironmentVariable("YP_API", null); }
                // Only a nonempty message is required, because the wording comes from the
                // platform.
                Assert.False(String.IsNullOrEmpty(result));
            }
        }
    }
}
