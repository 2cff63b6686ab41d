using System;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Hal.CookieGetterSharp;

namespace NicoApi
{
    /// <summary>
    /// 基本クラスです。ログイン後の動画サイトとのやり取りを行います。
    /// 継承して使用して下さい。
    /// </summary>
    public abstract class NicoBase
    {
        #region Fields

        internal const string LOGIN_URL = "https://secure.nicovideo.jp/secure/login?site=niconico";
        internal const string GETFLV_URL = "http://www.nicovideo.jp/api/getflv/";
        internal const string GETLIVE_URL = "http://live.nicovideo.jp/api/getplayerstatus?v=";
        internal const string GETPUB_URL = "http://watch.live.nicovideo.jp/api/getpublishstatus?v=";
        internal const string GETHEARTBEAT_URL = "http://watch.live.nicovideo.jp/api/heartbeat?v=";
        internal const string LIVE_URL = "http://live.nicovideo.jp/watch/";
        internal const string CONSOL_URL = "http://live.nicovideo.jp/console.swf?v=";
        internal const string WATCH_URL = "http://www.nicovideo.jp/watch/";
        internal const string MYPAGE_URL = "http://www.nicovideo.jp/my/";
        internal const string USERPAGE_URL = "http://www.nicovideo.jp/user/";
        internal const string THUMB_URL = "http://www.nicovideo.jp/api/getthumbinfo/";
        internal const string COMMUNITY_URL = "http://com.nicovideo.jp/community/";
        internal const string LIVERECENT_URL = "http://live.nicovideo.jp/recent/";
        internal const string POST_OWNER_URL = "http://watch.live.nicovideo.jp/api/broadcast/";
        internal const string NGCOMMAND_URL = "http://watch.live.nicovideo.jp/api/configurengword?";
        internal const string GETLIVEPOSTKEY_URL = "http://watch.live.nicovideo.jp/api/getpostkey?";
        internal const string COMMEMBER_URL = "http://com.nicovideo.jp/member/";
        internal const string THREADKEY_URL = "http://www.nicovideo.jp/api/getthreadkey?thread=";
        internal const string GETVIDEOPOSTKEY_URL = "http://www.nicovideo.jp/api/getpostkey/?";
        internal const string GETSALELIST_URL = "http://watch.live.nicovideo.jp/api/getsalelist?v=";
        internal const string USEPOINT_URL = "http://watch.live.nicovideo.jp/api/usepoint";
        internal const string WAYBACKKEY_URL = "http://watch.live.nicovideo.jp/api/getwaybackkey?thread=";
        //webrequestで使うデフォタイムアウトと取得バッファサイズ
        internal const int DEFAULT_TIMEOUT = 5000;
        internal const int DEFAULT_BUFFERSIZE = 4096;
         
        //ログインではなくニコニコ動画へのアクセス判定などを行います。
        public enum LoginState
        {
            NOT_LOGIN = 0,//サイトからの応答がログインおよびサイトアクセスの失敗
            LOGINED,//ログイン済み サイトアクセス可
            CANNOTACCESS,//ログイン済み サイトアクセス不可
        }
        #region Protected Fields
        //ログイン後のクッキーを保存しておく部分
        protected CookieContainer _cookies;
        //ログイン時のパラメーター
        protected string _mail;
        protected string _password;
        //webrequestで使うバッファサイズとタイムアウト
        protected int _bufferSize;
        protected int _timeout;
        #endregion
        #endregion
        #region Properties
        public CookieContainer Cookies
        {
            get { return _cookies; }
            set { _cookies = value; }
        }
        public int BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }
        #endregion
        #region PublicMethods
        public NicoBase()
        {
            _cookies = new CookieContainer();
            _bufferSize = NicoBase.DEFAULT_BUFFERSIZE;
            _timeout = NicoBase.DEFAULT_TIMEOUT;
        }
        public NicoBase(string mail, string password):this()
        {
            _mail = mail;
            _password = password;
        }

        /// <summary>
        /// ニコニコ動画へのログイン状態を確認します。
        /// サイトが崩れると情報取得に失敗します。
        /// </summary>
        /// <returns>ログイン済みか</returns>
        public abstract LoginState TestLogin();
        #region Login
        /// <summary>
        /// ニコニコ動画へのログイン処理を行います。
        /// </summary>
        /// <returns>成功でtrue</returns>
        public bool Login()
        {
            _cookies = new CookieContainer();
            string res = null;
            if (string.IsNullOrEmpty(_mail) || string.IsNullOrEmpty(_password))
                return false;
            try{
                string param = string.Format("mail={0}&password={1}", _mail, _password);
                res = Utility.PostData(LOGIN_URL, param, _cookies, 30000);
            }catch{}
            if (string.IsNullOrEmpty(res))
                return false;
            if (res.Contains("ログイン情報が間違っています！"))
                return false;
            return true;
        }
        /// <summary>
        /// ニコニコ動画へのログイン処理を行います。メールアドレスやパスワードをセットできます。
        /// </summary>
        /// <returns>成功でtrue</returns>
        public bool Login(String mail, String password)
        {
            _mail = mail;
            _password = password;
            return this.Login();
        }
        /// <summary>
        /// Google Chromeでログインしていればユーザーセッションを取得出来ます。
        /// </summary>
        public bool SetCookies(CookieStatus status)
        {
            _cookies = new CookieContainer();
            ICookieGetter getter = CookieGetter.CreateInstance(status);
            CookieCollection cols = getter.GetCookieCollection(new Uri(LIVE_URL));
            if (cols["user_session"] != null)
            {
                _cookies.Add(cols);
                return true;
            }
            return false;
        }
        /// <summary>
        /// sessionIDを使ってログインします。
        /// </summary>
        public bool Login(string sessionID)
        {
            try
            {
                Cookie session = new Cookie("user_session", sessionID, "/", ".nicovideo.jp");
                _cookies.Add(session);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 現在保有しているセッションを他のニコ生クラスと共有します。
        /// </summary>
        /// <param name="target">共有を行うニコ生クラス</param>
        public void ShareCookie(NicoBase target)
        {
            if (target != null)
            {
                target._cookies = this._cookies;
                target._mail = this._mail;
                target._password = this._password;
            }
        }

        /// <summary>
        /// URLから生放送のIDを取得します。
        /// </summary>
        /// <param name="url">生放送URL</param>
        public static String GetLiveIdFromUrl(String url)
        {
            string pattern = string.Format("(?'id'lv\\d+)");
            Regex regex = new Regex(pattern);
            Match match = regex.Match(url);
            if (match.Success)
                return match.Groups["id"].Value;
            return null;
        }
        /// <summary>
        /// URLから動画IDを取得します。
        /// </summary>
        /// <param name="url">動画URL</param>
        public static String GetVideoIdFromUrl(String url)
        {
            Regex regex = new Regex("(?'id'(sm|nm|ze|so)?\\d+)$");
            Match match = regex.Match(url);
            if (match.Success)
                return match.Groups["id"].Value;
            return null;
        }
        /// <summary>
        /// URLから実況IDを取得します。
        /// </summary>
        /// <param name="url">実況URL</param>
        public static String GetJikkyoIdFromUrl(String url)
        {
            Regex regex = new Regex("(?'id'jk\\d+)$");
            Match match = regex.Match(url);
            if (match.Success)
                return match.Groups["id"].Value;
            return null;
        }
        /// <summary>
        /// URLからコミュニティIDを取得します。
        /// </summary>
        /// <param name="url">コミュニティURL</param>
        public static String GetCommunityIdFromUrl(string url)
        {
            Regex regex = new Regex("^(http://com.nicovideo.jp/community/)?(?'id'co?\\d+)$");
            Match match = regex.Match(url);
            if (match.Success)
                return match.Groups["id"].Value;
            else return null;
        }
        /// <summary>
        /// ログインユーザーの情報を取得します。
        /// 取得できた場合、idにユーザーIDが代入されメソッドはtrueを返します。
        /// 取得できなかった場合、メソッドはfalseを返します。
        /// </summary>
        /// <param name="id">ユーザーを表すID</param>
        /// <param name="name">取得できたユーザー名</param>
        /// <returns>成功したかどうか</returns>
        public bool GetLoginUserName(out int id, out string name)
        {
            try
            {
                string url = MYPAGE_URL + "channel";
                string res = getResponseText(url, NicoBase.DEFAULT_TIMEOUT);
                if (!string.IsNullOrEmpty(res))
                {
                    Match match = Regex.Match(res, "var User = {\\s+id: (\\d+),");
                    if (match.Success)
                    {
                        id = int.Parse(match.Groups[1].Value);
                        Match matchName = Regex.Match(res, "<strong style=\"font-size:16px; line-height:1;\">([^<>]+)</strong> さん", RegexOptions.Singleline);
                        if (matchName.Success)
                        {
                            name = Utility.Unsanitizing(matchName.Groups[1].Value);
                        }
                        else
                        {
                            name = "unknown";
                        }
                        return true;
                    }
                }
            }
            catch { }
            id = 0;
            name = null;
            return false;
        }
        /// <summary>
        /// 指定したユーザーのユーザー名を返します。
        /// </summary> 
        /// <param name="id">ユーザーID</param>
        /// <returns>ユーザー名</returns>
        public string GetUserName(string id)
        {
            string log;
            try
            {
                log = getResponseText(USERPAGE_URL + id + "/channel");
            }
            catch
            {
                return null;
            }
            if (log == null) throw new Exception("ユーザーページに接続できませんでした。ログイン状態が確認できませんでした。");
            Regex reg = new Regex(Properties.Settings.Default.UserProfileNameRegPattern, RegexOptions.Singleline);
            Match match = reg.Match(log);
            if (match.Success)
            {
                return match.Groups[1].Value;
            }
            if (log.Contains("短時間での連続アクセスはご遠慮ください"))
            {
                throw new NicoParseException("AccessError");
            }
            return null;
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// WebRequestで指定したURLにアクセスします。
        /// </summary>
        /// <param name="url">アクセスするURL</param>
        protected void accessSite(String url)
        {
            HttpWebRequest req = null;
            HttpWebResponse res = null;
            try
            {
                req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.Timeout = this._timeout;
                req.CookieContainer = this._cookies;
                res = (HttpWebResponse)req.GetResponse();
            }
            finally
            {
                if (res != null) res.Close();
            }
        }
        /// <summary>
        /// WebRequestで指定したURLにアクセスし、UTF-8でデコードした応答の文字列を返します。
        /// </summary>
        /// <param name="url">アクセスするURL</param>
        /// <return>応答文字列</return>
        internal string getResponseText(string url)
        {
            return getResponseText(url, Encoding.UTF8, NicoBase.DEFAULT_TIMEOUT);
        }
        /// <summary>
        /// WebRequestで指定したURLにアクセスし、UTF-8でデコードした応答の文字列を返します。
        /// </summary>
        /// <param name="url">アクセスするURL</param>
        /// <return>応答文字列</return>
        internal string getResponseText(string url, int timeout)
        {
            return getResponseText(url, Encoding.UTF8, timeout);
        }
        /// <summary>
        /// WebRequestで指定したURLにアクセスし、指定したエンコードでデコードした応答を返します。
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="encoding">エンコード</param>
        /// <returns>応答文字列</returns>
        internal string getResponseText(string url, Encoding encoding, int timeouit)
        {
            return getResponseText(url, encoding, Timeout, this._cookies);
        }
        /// <summary>
        /// WebRequestで指定したURLにアクセスし、指定したエンコードでデコードした応答を返します。
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="encoding">エンコード</param>
        /// <param name="timeouit">タイムアウト</param>
        /// <param name="cookies">クッキー</param>
        /// <returns>応答文字列</returns>
        internal static string getResponseText(string url, Encoding encoding, int timeouit, CookieContainer cookies)
        {
            HttpWebResponse res = null;
            StreamReader sr = null;
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.Timeout = timeouit;
                req.CookieContainer = cookies;
                try
                {
                    res = (HttpWebResponse)req.GetResponse();
                }
                catch (WebException e)
                {
                    res = (HttpWebResponse)e.Response;
                    if (e.Status == WebExceptionStatus.ConnectFailure)
                    {
                        throw new NicoParseException("リモートサーバーに接続できませんでした。ネットに接続できる状態にしてから再取得してください。");
                    }
                }
                if (res == null)
                    return null;
                sr = new StreamReader(res.GetResponseStream(), encoding);
                return sr.ReadToEnd();

            }
            finally
            {
                if (res != null) res.Close();
                if (sr != null) sr.Close();
            }
        }
        #endregion
        #region Enums
        protected enum AsyncState
        {
            Idle,
            Running,
            Processing,
            Canceling
        }
        #endregion
    }
}
