/*
 * Sends the contact fields and the spec text to the shop endpoint as one JSON object. Payload
 * builds the JSON by hand through Json. Send posts it as UTF-8 and turns each outcome into null
 * for success or into a message, so the caller has nothing to catch.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ObvoTec
{
    // 매장 API(Config.Endpoint)로 연락처와 사양을 JSON으로 전송
    internal static class Relay
    {
        public static string Payload(string phone, string name, string address, string memo, string spec)
        {
            return "{\"phone\":" + Json(phone) + ",\"name\":" + Json(name) + ",\"address\":" + Json(address)
                + ",\"memo\":" + Json(memo) + ",\"spec\":" + Json(spec) + "}";
        }

        static string Json(string v)
        {
            StringBuilder b = new StringBuilder("\"");
            foreach (char c in v ?? String.Empty)
            {
                if (c == '"' || c == '\\') b.Append('\\').Append(c);
                else if (c == '\n') b.Append("\\n");
                else if (c == '\r') b.Append("\\r");
                else if (c == '\t') b.Append("\\t");
                else if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
                else b.Append(c);
            }
            return b.Append('"').ToString();
        }

        /// <summary>
        /// Returns null when the server answers 2xx, otherwise what failed: the HTTP status, or
        /// the message of an address that can't be reached or isn't one.
        /// </summary>
        public static string Send(string payload)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Config.Endpoint);
                req.Method = "POST";
                req.ContentType = "application/json; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(payload);
                req.ContentLength = body.Length;
                using (Stream s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                // GetResponse throws WebException for error statuses, so reaching this line means
                // success.
                using (req.GetResponse()) return null;
            }
            catch (WebException ex)
            {
                HttpWebResponse res = ex.Response as HttpWebResponse;
                if (res == null) return ex.Message;
                using (res) return "HTTP " + (int)res.StatusCode + " " + res.StatusDescription;
            }
            catch (Exception ex) { return ex.Message; }
        }
    }
}
