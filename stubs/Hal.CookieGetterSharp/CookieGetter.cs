// Stand-in for Hal.CookieGetterSharp, the library that reads the cookies a browser keeps.
// This replacement reads only a cookies.txt file in the Netscape format that browsers export;
// CookieStatus names that file. It holds just what NicoApi calls.
using System;
using System.IO;
using System.Net;

namespace Hal.CookieGetterSharp
{
    /// <summary>クッキーを読み出すブラウザの設定です。ここでは cookies.txt のパスだけを持ちます。</summary>
    public class CookieStatus
    {
        private string _cookiePath;

        /// <summary>cookies.txt のパスを指定して初期化します。</summary>
        public CookieStatus(string cookiePath)
        {
            _cookiePath = cookiePath;
        }

        /// <summary>cookies.txt のパスを取得します。</summary>
        public string CookiePath
        {
            get { return _cookiePath; }
        }
    }

    /// <summary>ブラウザのクッキーを取得するインターフェースです。</summary>
    public interface ICookieGetter
    {
        /// <summary>指定したURLに送られるクッキーを取得します。</summary>
        CookieCollection GetCookieCollection(Uri url);
    }

    /// <summary>cookies.txt からクッキーを読み出します。</summary>
    public class CookieGetter : ICookieGetter
    {
        private CookieStatus _status;

        private CookieGetter(CookieStatus status)
        {
            _status = status;
        }

        /// <summary>設定に合うクッキー取得クラスを作ります。</summary>
        public static ICookieGetter CreateInstance(CookieStatus status)
        {
            return new CookieGetter(status);
        }

        /// <summary>指定したURLに送られるクッキーを取得します。</summary>
        public CookieCollection GetCookieCollection(Uri url)
        {
            CookieCollection cookies = new CookieCollection();
            foreach (string raw in File.ReadAllLines(_status.CookiePath))
            {
                string line = raw;
                if (line.StartsWith("#HttpOnly_"))
                {
                    line = line.Substring("#HttpOnly_".Length);
                }
                else if (line.StartsWith("#"))
                {
                    continue;
                }
                //domain, include subdomains, path, secure, expires, name, value
                string[] fields = line.Split('\t');
                if (fields.Length < 7)
                {
                    continue;
                }
                string domain = fields[0];
                string host = "." + url.Host;
                bool domainMatch = domain.StartsWith(".")
                    ? host.EndsWith(domain) : string.Equals(domain, url.Host, StringComparison.OrdinalIgnoreCase);
                if (!domainMatch || !url.AbsolutePath.StartsWith(fields[2]))
                {
                    continue;
                }
                if (fields[3] == "TRUE" && url.Scheme != Uri.UriSchemeHttps)
                {
                    continue;
                }
                Cookie cookie = new Cookie(fields[5], fields[6], fields[2], domain);
                long expires;
                if (long.TryParse(fields[4], out expires) && expires > 0)
                {
                    cookie.Expires = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(expires).ToLocalTime();
                    if (cookie.Expired)
                    {
                        continue;
                    }
                }
                cookies.Add(cookie);
            }
            return cookies;
        }
    }
}
