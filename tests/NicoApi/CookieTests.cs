using System.IO;
using Hal.CookieGetterSharp;
using NicoApi;
using Xunit;

namespace Tests.NicoApi
{
    public class CookieTests
    {
        [Fact]
        public void SetCookiesNeedsUserSession()
        {
            string good = Path.GetTempFileName();
            string bad = Path.GetTempFileName();
            File.WriteAllText(good, "# Netscape HTTP Cookie File\n.nicovideo.jp\tTRUE\t/\tFALSE\t0\tuser_session\tuser_session_1_abc\n");
            File.WriteAllText(bad, "# Netscape HTTP Cookie File\n.example.jp\tTRUE\t/\tFALSE\t0\tuser_session\tx\n.nicovideo.jp\tTRUE\t/\tFALSE\t0\tnicosid\ty\n");
            try
            {
                Live live = new Live();
                Assert.True(live.SetCookies(new CookieStatus(good)));
                Assert.Equal("user_session_1_abc", live.Cookies.GetCookies(new System.Uri("http://live.nicovideo.jp/"))["user_session"].Value);
                Assert.False(new Live().SetCookies(new CookieStatus(bad)));
            }
            finally
            {
                File.Delete(good);
                File.Delete(bad);
            }
        }
    }
}
