// Stand-in for the shop's relay server, which can't be had here. It listens on
// http://127.0.0.1:PORT/ (PORT from the command line), prints each POSTed JSON object that
// holds "phone" and "spec" member by member and answers 200; any other request gets 400.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace ObvoTec.RelayStub
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("relay stand-in listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, object> doc = null;
                try { doc = new JavaScriptSerializer().DeserializeObject(body) as Dictionary<string, object>; }
                catch (ArgumentException) { }
                bool ok = c.Request.HttpMethod == "POST" && doc != null && doc.ContainsKey("phone") && doc.ContainsKey("spec");
                Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " -> " + (ok ? 200 : 400));
                if (ok)
                    foreach (KeyValuePair<string, object> member in doc) Console.WriteLine(member.Key + ": " + member.Value);
                c.Response.StatusCode = ok ? 200 : 400;
                c.Response.Close();
            }
        }
    }
}
