using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace NicoApi
{
    /// <summary>
    /// ライブラリ内で使う補助メソッドを集めたクラスです。
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// フォームの値をPOSTし、応答の文字列を返します。
        /// </summary>
        /// <param name="url">送信先URL</param>
        /// <param name="param">URLエンコード済みのフォームの値</param>
        /// <param name="cookies">送受信するクッキー</param>
        /// <param name="timeout">タイムアウト(ミリ秒)</param>
        /// <returns>応答文字列</returns>
        public static string PostData(string url, string param, CookieContainer cookies, int timeout)
        {
            byte[] postDataBytes = Encoding.UTF8.GetBytes(param);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = postDataBytes.Length;
            request.Timeout = timeout;
            request.CookieContainer = cookies;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(postDataBytes, 0, postDataBytes.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// HTMLの文字参照を元の文字に戻します。
        /// </summary>
        public static string Unsanitizing(string src)
        {
            return HttpUtility.HtmlDecode(src);
        }

        /// <summary>
        /// XPathで選んだノードの値を整数で返します。無いか数値でなければ既定値を返します。
        /// </summary>
        public static int SelectInt(XmlDocument doc, string xpath, int defaultValue)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            int value;
            if (node != null && int.TryParse(node.Value, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// 日本時間のDateTimeをサーバーの日時表現(秒)に変換します。
        /// </summary>
        public static long DateTimeToUnixTime(DateTime date)
        {
            return (long)date.Subtract(new DateTime(1970, 1, 1, 9, 0, 0)).TotalSeconds;
        }
    }
}
