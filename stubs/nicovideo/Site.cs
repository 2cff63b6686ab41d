// Stand-in for the Niconico site's data and answers: the users, communities, live broadcasts and
// videos of site.xml, and the replies of its pages and APIs (login, user pages, getplayerstatus,
// broadcaster comments, NG words, extensions, keys, the live and video comment servers, getflv,
// watch pages, video files, getthumbinfo) built from them and from what callers did since it started.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace NicoVideo
{
    /// <summary>会員</summary>
    internal class User
    {
        public string Id;
        public string Mail;
        public string Password;
        public string Nickname;
        public bool Premium;
    }

    /// <summary>コメント</summary>
    internal class Chat
    {
        public string Thread;
        public int No;
        public int Vpos;
        public long Date;
        public string Mail;
        public string UserId;
        public int Premium;
        public string Text;

        public string ToXml()
        {
            bool anonymous = Array.IndexOf(Mail.Split(' '), "184") >= 0;
            return string.Format("<chat thread=\"{0}\" no=\"{1}\" vpos=\"{2}\" date=\"{3}\" mail=\"{4}\" user_id=\"{5}\" premium=\"{6}\"{7}>{8}</chat>",
                Thread, No, Vpos, Date, SecurityElement.Escape(Mail), SecurityElement.Escape(UserId), Premium,
                anonymous ? " anonymity=\"1\"" : "", SecurityElement.Escape(Text));
        }
    }

    /// <summary>コメントのスレッド</summary>
    internal class CommentThread
    {
        public string Id;
        public List<Chat> Chats = new List<Chat>();
        public List<Stream> Listeners = new List<Stream>();

        /// <summary>when以前のコメントのうち、末尾から(resFromが負)または指定番号からのものを返します。</summary>
        public List<Chat> From(int resFrom, long when)
        {
            List<Chat> chats = Chats.FindAll(delegate(Chat c) { return c.Date <= when; });
            int from = resFrom < 0 ? Math.Max(0, chats.Count + resFrom) : Math.Max(0, Math.Min(chats.Count, resFrom - 1));
            return chats.GetRange(from, chats.Count - from);
        }

        /// <summary>コメントに番号を付けて加えます。</summary>
        public Chat Add(int vpos, string mail, string userId, int premium, string text)
        {
            Chat chat = new Chat();
            chat.Thread = Id;
            chat.No = Chats.Count + 1;
            chat.Vpos = vpos;
            chat.Date = Site.Now();
            chat.Mail = mail ?? "";
            chat.UserId = userId;
            chat.Premium = premium;
            chat.Text = text;
            Chats.Add(chat);
            foreach (Stream listener in Listeners.ToArray())
            {
                if (!Site.Send(listener, chat.ToXml()))
                {
                    Listeners.Remove(listener);
                }
            }
            return chat;
        }
    }

    /// <summary>NG設定</summary>
    internal class NgEntry
    {
        public string Type;
        public string Source;
        public long RegisterTime;
    }

    /// <summary>生放送</summary>
    internal class Broadcast
    {
        public string Id;
        public string Community;
        public string Owner;
        public string Title;
        public CommentThread Thread;
        public long Start;
        public long End;
        public bool OnAir;
        public string Token;
        public string ExtendCode;
        public List<string> Viewers = new List<string>();
        public List<NgEntry> NgList = new List<NgEntry>();
    }

    /// <summary>動画</summary>
    internal class Video
    {
        public string Id;
        public XmlElement Data;
        public string Title;
        public int Length;
        public string Uploader;
        public int Views;
        public int Mylist;
        public string Type;
        public int Size;
        public bool Deleted;
        public string Community;
        public CommentThread Thread;
        public string Ticket;
        public string ThreadKey;

        /// <summary>動画ファイルの中身。大きさと番号から作ります。</summary>
        public byte[] File()
        {
            byte[] bytes = new byte[Size];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(i * 31 + Id.Length);
            }
            return bytes;
        }
    }

    /// <summary>
    /// 代わりのサイトの中身です。site.xml の会員、コミュニティ、放送と、起動してからの操作から答えます。
    /// </summary>
    internal class Site
    {
        private readonly object _lock = new object();
        private readonly int _port;
        private readonly Random _random = new Random();
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        private readonly Dictionary<string, List<string>> _communities = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, Broadcast> _lives = new Dictionary<string, Broadcast>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, Video> _videos = new Dictionary<string, Video>();
        private readonly Dictionary<string, string> _postKeys = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _waybackKeys = new Dictionary<string, string>();

        public static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public Site(string dataFile, int port)
        {
            _port = port;
            long started = Now();
            XmlDocument doc = new XmlDocument();
            doc.Load(dataFile);
            foreach (XmlElement e in doc.SelectNodes("site/user"))
            {
                User user = new User();
                user.Id = e.GetAttribute("id");
                user.Mail = e.GetAttribute("mail");
                user.Password = e.GetAttribute("password");
                user.Nickname = e.GetAttribute("nickname");
                user.Premium = e.GetAttribute("premium") == "1";
                _users[user.Id] = user;
            }
            foreach (XmlElement e in doc.SelectNodes("site/community"))
            {
                List<string> members = new List<string>();
                foreach (XmlNode member in e.SelectNodes("member"))
                {
                    members.Add(member.InnerText);
                }
                _communities[e.GetAttribute("id")] = members;
            }
            foreach (XmlElement e in doc.SelectNodes("site/live"))
            {
                Broadcast live = new Broadcast();
                live.Id = e.GetAttribute("id");
                live.Community = e.GetAttribute("community");
                live.Owner = e.GetAttribute("owner");
                live.Title = e.GetAttribute("title");
                live.Thread = new CommentThread();
                live.Thread.Id = e.GetAttribute("thread");
                live.Start = started + long.Parse(e.GetAttribute("start"));
                live.End = started + long.Parse(e.GetAttribute("end"));
                live.OnAir = e.GetAttribute("onair") == "true";
                live.Token = newKey();
                live.ExtendCode = newKey();
                _lives[live.Id] = live;
            }
            foreach (XmlElement e in doc.SelectNodes("site/video"))
            {
                Video video = new Video();
                video.Id = e.GetAttribute("id");
                video.Data = e;
                video.Title = e.GetAttribute("title");
                video.Length = int.Parse(e.GetAttribute("length"));
                video.Uploader = e.GetAttribute("uploader");
                video.Views = int.Parse(e.GetAttribute("views"));
                video.Mylist = int.Parse(e.GetAttribute("mylist"));
                video.Type = e.GetAttribute("type");
                video.Size = int.Parse(e.GetAttribute("size"));
                video.Deleted = e.GetAttribute("deleted") == "true";
                video.Community = e.GetAttribute("community");
                video.Thread = new CommentThread();
                video.Thread.Id = e.GetAttribute("thread");
                foreach (XmlElement chat in e.SelectNodes("chat"))
                {
                    video.Thread.Add(int.Parse(chat.GetAttribute("vpos")), chat.GetAttribute("mail"), chat.GetAttribute("user"), 0, chat.InnerText);
                }
                video.Ticket = newKey();
                video.ThreadKey = newKey();
                _videos[video.Id] = video;
            }
        }

        private string newKey()
        {
            return _random.Next().ToString("x8") + _random.Next().ToString("x8");
        }

        /// <summary>要求に答えます。</summary>
        public Response Handle(Request request)
        {
            lock (_lock)
            {
                string sessionId;
                User user = null;
                if (request.Cookies.TryGetValue("user_session", out sessionId) && _sessions.ContainsKey(sessionId))
                {
                    user = _users[_sessions[sessionId]];
                }
                string host = request.Url.Host;
                string path = request.Url.AbsolutePath;
                string[] parts = path.Trim('/').Split('/');

                if (host == "secure.nicovideo.jp" && path == "/secure/login")
                {
                    return login(request);
                }
                if (host == "www.nicovideo.jp" && path == "/my/channel")
                {
                    return myPage(user);
                }
                if (host == "www.nicovideo.jp" && parts.Length == 3 && parts[0] == "user" && parts[2] == "channel")
                {
                    return userPage(parts[1]);
                }
                if (host == "www.nicovideo.jp" && (parts[0] == "api" || parts[0] == "watch"))
                {
                    return videoApi(request, user, parts);
                }
                if (host == "msg.nicovideo.jp" && request.Method == "POST")
                {
                    return videoComments(Encoding.UTF8.GetString(request.Body));
                }
                if (host == "smile-com.nicovideo.jp" && path == "/smile")
                {
                    return videoFile(request);
                }
                if (host == "com.nicovideo.jp" && parts.Length == 3 && parts[0] == "member")
                {
                    return memberPage(user, parts[1], parts[2]);
                }
                if (host == "live.nicovideo.jp" && path == "/api/getplayerstatus")
                {
                    return playerStatus(user, request.Query["v"]);
                }
                if (host == "watch.live.nicovideo.jp" && parts.Length >= 2 && parts[0] == "api")
                {
                    return liveApi(request, user, parts);
                }
                return new Response(404, "<html><body>404 Not Found</body></html>");
            }
        }

        private Response login(Request request)
        {
            foreach (User user in _users.Values)
            {
                if (user.Mail == request.Form["mail"] && user.Password == request.Form["password"])
                {
                    string sessionId = string.Format("user_session_{0}_{1}", user.Id, newKey());
                    _sessions[sessionId] = user.Id;
                    Response response = new Response("<html><body>ログインしました。</body></html>");
                    response.SetCookies.Add(string.Format("user_session={0}; domain=.nicovideo.jp; path=/", sessionId));
                    return response;
                }
            }
            return new Response("<html><body><p>ログイン情報が間違っています！</p></body></html>");
        }

        private Response myPage(User user)
        {
            if (user == null)
            {
                return new Response("<html><body>ログインしてください。</body></html>");
            }
            return new Response(string.Format("<html><script>var User = {{\n    id: {0},\n    nickname: \"\" }};</script><body><strong style=\"font-size:16px; line-height:1;\">{1}</strong> さん</body></html>",
                user.Id, SecurityElement.Escape(user.Nickname)));
        }

        private Response userPage(string id)
        {
            User user;
            if (!_users.TryGetValue(id, out user))
            {
                return new Response(404, "<html><body>お探しのユーザーは存在しません。</body></html>");
            }
            return new Response(string.Format("<html><body><h2><strong>{0}</strong>さん</h2></body></html>", user.Nickname));
        }

        private Response memberPage(User user, string communityId, string memberId)
        {
            List<string> members;
            if (user == null || !_communities.TryGetValue(communityId, out members) || !members.Contains(user.Id))
            {
                return new Response("<html><body>このページはコミュニティのメンバーだけが見られます。</body></html>");
            }
            if (!members.Contains(memberId))
            {
                return new Response("<html><body><p>指定のメンバーは存在しません。</p></body></html>");
            }
            return new Response(string.Format("<html><body><p class=\"TXT12\" style=\"margin-top:2px;\"><strong>{0}</strong></p></body></html>",
                SecurityElement.Escape(_users[memberId].Nickname)));
        }

        private static Response fail(string root, string code)
        {
            return new Response(string.Format("<{0} status=\"fail\" time=\"{1}\"><error><code>{2}</code></error></{0}>", root, Now(), code));
        }

        private Response playerStatus(User user, string liveId)
        {
            Broadcast live;
            if (user == null)
            {
                return fail("getplayerstatus", "notlogin");
            }
            if (liveId == null || !_lives.TryGetValue(liveId, out live))
            {
                return fail("getplayerstatus", "notfound");
            }
            if (!live.OnAir)
            {
                return fail("getplayerstatus", "closed");
            }
            if (!live.Viewers.Contains(user.Id))
            {
                live.Viewers.Add(user.Id);
            }
            return new Response(string.Format("<getplayerstatus status=\"ok\" time=\"{0}\"><stream><id>{1}</id><title>{2}</title>"
                + "<default_community>{3}</default_community><owner_id>{4}</owner_id><base_time>{5}</base_time><open_time>{5}</open_time>"
                + "<start_time>{5}</start_time><end_time>{6}</end_time></stream><user><user_id>{7}</user_id><nickname>{8}</nickname>"
                + "<is_premium>{9}</is_premium></user><ms><addr>127.0.0.1</addr><port>{10}</port><thread>{11}</thread></ms></getplayerstatus>",
                Now(), live.Id, SecurityElement.Escape(live.Title), live.Community, live.Owner, live.Start, live.End,
                user.Id, SecurityElement.Escape(user.Nickname), user.Premium ? 1 : 0, _port, live.Thread.Id));
        }

        /// <summary>watch.live.nicovideo.jp/api/ の呼び出しに答えます。</summary>
        private Response liveApi(Request request, User user, string[] parts)
        {
            string name = parts[1];
            if (name == "getpostkey" || name == "getwaybackkey")
            {
                return threadKey(user, name, request.Query["thread"], request.Query["block_no"]);
            }
            string liveId = parts.Length > 2 ? parts[2] : request.Query["v"] ?? request.Query["video"] ?? request.Form["v"];
            Broadcast live;
            if (user == null)
            {
                return fail(name, "notlogin");
            }
            if (liveId == null || !_lives.TryGetValue(liveId, out live))
            {
                return fail(name, "notfound");
            }
            bool owner = live.Owner == user.Id;
            switch (name)
            {
                case "heartbeat":
                    return new Response(string.Format("<heartbeat status=\"ok\"><watchCount>{0}</watchCount><commentCount>{1}</commentCount><ticket>{2}</ticket></heartbeat>",
                        live.Viewers.Count, live.Thread.Chats.Count, newKey()));
                case "getpublishstatus":
                    if (!owner)
                    {
                        return fail(name, "permission_denied");
                    }
                    return new Response(string.Format("<getpublishstatus status=\"ok\"><stream><id>{0}</id><token>{1}</token><exclude>0</exclude></stream></getpublishstatus>",
                        live.Id, live.Token));
                case "broadcast":
                    if (!live.OnAir || request.Form["token"] != live.Token)
                    {
                        return new Response("status=error");
                    }
                    postOwnerComment(live, request.Form["mail"], request.Form["body"]);
                    return new Response("status=ok");
                case "configurengword":
                    if (!owner)
                    {
                        return fail("response_ngword", "permission_denied");
                    }
                    return configureNgWord(live, request.Query["mode"], request.Query["type"], request.Query["source"]);
                case "getsalelist":
                    if (!owner)
                    {
                        return fail(name, "permission_denied");
                    }
                    return new Response(string.Format("<getsalelist status=\"ok\"><item><item>freeextend</item><code>{0}</code><num>1</num></item></getsalelist>", live.ExtendCode));
                case "usepoint":
                    if (!owner || request.Form["item"] != "freeextend" || request.Form["code"] != live.ExtendCode || request.Form["token"] != live.Token)
                    {
                        return fail(name, "permission_denied");
                    }
                    live.End += 30 * 60;
                    live.ExtendCode = newKey();
                    return new Response(string.Format("<usepoint status=\"ok\"><end_time>{0}</end_time></usepoint>", live.End));
            }
            return new Response(404, "<html><body>404 Not Found</body></html>");
        }

        /// <summary>コメント送信用のキーか、過去ログ用のキーを発行します。</summary>
        private Response threadKey(User user, string name, string thread, string block)
        {
            if (user == null || findLive(thread) == null)
            {
                return new Response(name == "getpostkey" ? "postkey=" : "waybackkey=");
            }
            string key = newKey();
            if (name == "getpostkey")
            {
                //同じユーザーが取り直すと前のキーは使えなくなる
                _postKeys[string.Format("{0}/{1}/{2}", thread, block, user.Id)] = key;
                return new Response("postkey=" + key);
            }
            _waybackKeys[key] = thread;
            return new Response("waybackkey=" + key);
        }

        private Broadcast findLive(string thread)
        {
            foreach (Broadcast live in _lives.Values)
            {
                if (live.Thread.Id == thread && live.OnAir)
                {
                    return live;
                }
            }
            return null;
        }

        /// <summary>NUL文字で終わるメッセージを一つ送ります。</summary>
        public static bool Send(Stream stream, string message)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(message + "\0");
                stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        private static string receive(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) > 0)
            {
                bytes.Add((byte)b);
            }
            if (b == -1)
            {
                return null;
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        /// <summary>
        /// コメントサーバーの接続に答えます。最初の '<' は読まれています。
        /// </summary>
        public void ServeComments(Stream stream)
        {
            string ticket = "0x" + newKey();
            CommentThread joined = null;
            string message = "<" + receive(stream);
            try
            {
                while (message != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(message);
                    XmlElement e = doc.DocumentElement;
                    lock (_lock)
                    {
                        if (e.Name == "thread")
                        {
                            Broadcast live = findLive(e.GetAttribute("thread"));
                            if (live == null)
                            {
                                Send(stream, string.Format("<thread resultcode=\"1\" thread=\"{0}\"/>", e.GetAttribute("thread")));
                                return;
                            }
                            bool wayback = e.HasAttribute("waybackkey");
                            if (wayback && (!_waybackKeys.ContainsKey(e.GetAttribute("waybackkey")) || _waybackKeys[e.GetAttribute("waybackkey")] != live.Thread.Id))
                            {
                                Send(stream, string.Format("<thread resultcode=\"1\" thread=\"{0}\"/>", live.Thread.Id));
                                return;
                            }
                            sendThread(stream, live.Thread, ticket, int.Parse(e.GetAttribute("res_from")), wayback ? long.Parse(e.GetAttribute("when")) : long.MaxValue);
                            if (wayback)
                            {
                                return;
                            }
                            joined = live.Thread;
                            joined.Listeners.Add(stream);
                        }
                        else if (e.Name == "chat" && joined != null)
                        {
                            Send(stream, postComment(joined, e, ticket));
                        }
                    }
                    message = receive(stream);
                }
            }
            finally
            {
                lock (_lock)
                {
                    if (joined != null)
                    {
                        joined.Listeners.Remove(stream);
                    }
                }
            }
        }

        /// <summary>スレッドの情報と、when以前のコメントを送ります。</summary>
        private static void sendThread(Stream stream, CommentThread thread, string ticket, int resFrom, long when)
        {
            string lastRes = thread.Chats.Count > 0 ? string.Format(" last_res=\"{0}\"", thread.Chats.Count) : "";
            Send(stream, string.Format("<thread resultcode=\"0\" thread=\"{0}\"{1} ticket=\"{2}\" revision=\"1\" server_time=\"{3}\"/>",
                thread.Id, lastRes, ticket, Now()));
            foreach (Chat chat in thread.From(resFrom, when))
            {
                Send(stream, chat.ToXml());
            }
        }

        /// <summary>視聴者のコメントを受け付け、結果を返します。</summary>
        private string postComment(CommentThread thread, XmlElement e, string ticket)
        {
            string userId = e.GetAttribute("user_id");
            int block = (thread.Chats.Count + 1) / 100;
            string postKey;
            int status = 0;
            if (e.GetAttribute("ticket") != ticket)
            {
                status = 1;
            }
            else if (!_postKeys.TryGetValue(string.Format("{0}/{1}/{2}", thread.Id, block, userId), out postKey) || postKey != e.GetAttribute("postkey"))
            {
                status = 4;
            }
            if (status != 0)
            {
                return string.Format("<chat_result thread=\"{0}\" status=\"{1}\"/>", thread.Id, status);
            }
            string premium = e.GetAttribute("premium");
            Chat chat = thread.Add(int.Parse(e.GetAttribute("vpos")), e.GetAttribute("mail").Trim(), userId,
                premium == "1" || premium == "True" ? 1 : 0, e.InnerText);
            return string.Format("<chat_result thread=\"{0}\" status=\"0\" no=\"{1}\"/>", thread.Id, chat.No);
        }

        /// <summary>www.nicovideo.jp の動画の呼び出しに答えます。</summary>
        private Response videoApi(Request request, User user, string[] parts)
        {
            string name = parts[0] == "watch" ? "watch" : parts.Length > 1 ? parts[1] : "";
            string videoId = parts.Length > 2 ? parts[2] : parts[0] == "watch" && parts.Length > 1 ? parts[1] : "";
            Video video = null;
            if (name == "getthreadkey" || name == "getpostkey")
            {
                video = findVideo(request.Query["thread"]);
                if (video == null || user == null)
                {
                    return new Response("");
                }
                if (name == "getthreadkey")
                {
                    return new Response(video.Community == "" ? "" : string.Format("threadkey={0}&force_184=1", video.ThreadKey));
                }
                string key = newKey();
                _postKeys[string.Format("{0}/{1}/{2}", video.Thread.Id, request.Query["block_no"], user.Id)] = key;
                return new Response("postkey=" + key);
            }
            if (!_videos.TryGetValue(videoId, out video))
            {
                video = null;
            }
            switch (name)
            {
                case "getthumbinfo":
                    if (video == null || video.Deleted)
                    {
                        return new Response(string.Format("<nicovideo_thumb_response status=\"fail\"><error><code>{0}</code></error></nicovideo_thumb_response>",
                            video == null ? "NOT_FOUND" : "DELETED"));
                    }
                    StringBuilder tags = new StringBuilder();
                    foreach (XmlNode tag in video.Data.SelectNodes("tag"))
                    {
                        tags.Append(string.Format("<tag>{0}</tag>", SecurityElement.Escape(tag.InnerText)));
                    }
                    List<Chat> chats = video.Thread.Chats;
                    return new Response(string.Format("<nicovideo_thumb_response status=\"ok\"><thumb><video_id>{0}</video_id><title>{1}</title>"
                        + "<description>{2}</description><thumbnail_url>http://tn-skr.smilevideo.jp/smile?i={3}</thumbnail_url><first_retrieve>{4}</first_retrieve>"
                        + "<length>{5}:{6:00}</length><view_counter>{7}</view_counter><comment_num>{8}</comment_num><mylist_counter>{9}</mylist_counter>"
                        + "<last_res_body>{10}</last_res_body><watch_url>http://www.nicovideo.jp/watch/{0}</watch_url><tags>{11}</tags></thumb></nicovideo_thumb_response>",
                        video.Id, SecurityElement.Escape(video.Title), SecurityElement.Escape(video.Data.GetAttribute("description")), video.Id.Substring(2),
                        video.Data.GetAttribute("first_retrieve"), video.Length / 60, video.Length % 60, video.Views, chats.Count, video.Mylist,
                        chats.Count > 0 ? SecurityElement.Escape(chats[chats.Count - 1].Text) : "", tags));
                case "getflv":
                    if (user == null)
                    {
                        return new Response("closed=1");
                    }
                    if (video == null || video.Deleted)
                    {
                        return new Response("error=invalid_v1");
                    }
                    string url = string.Format("http://smile-com.nicovideo.jp/smile?{0}={1}.{2}{3}", video.Type, video.Id.Substring(2), video.Size,
                        request.Query["eco"] == "1" ? "low" : "");
                    return new Response(string.Format("thread_id={0}&l={1}&url={2}&link={3}&ms={4}&user_id={5}&is_premium={6}",
                        video.Thread.Id, video.Length, Uri.EscapeDataString(url), Uri.EscapeDataString("http://www.smilevideo.jp/view/" + video.Id.Substring(2)),
                        Uri.EscapeDataString("http://msg.nicovideo.jp/10/api/"), user.Id, user.Premium ? 1 : 0));
                case "watch":
                    if (video == null || video.Deleted)
                    {
                        return new Response(404, "<html><body>お探しの動画は見つかりません。</body></html>");
                    }
                    video.Views++;
                    //動画ファイルはこのページを見たあとで取得できる
                    Response page = new Response(string.Format("<html><head><title>{0}</title></head><body></body></html>", SecurityElement.Escape(video.Title)));
                    page.SetCookies.Add(string.Format("nicohistory={0}; domain=.nicovideo.jp; path=/", video.Id));
                    return page;
            }
            return new Response(404, "<html><body>404 Not Found</body></html>");
        }

        private Video findVideo(string thread)
        {
            foreach (Video video in _videos.Values)
            {
                if (video.Thread.Id == thread)
                {
                    return video;
                }
            }
            return null;
        }

        /// <summary>getflv の url にある動画ファイルを返します。動画ページを見た後でなければ断ります。</summary>
        private Response videoFile(Request request)
        {
            string history;
            foreach (Video video in _videos.Values)
            {
                string number = request.Query[video.Type];
                if (number != null && number.StartsWith(video.Id.Substring(2) + ".")
                    && request.Cookies.TryGetValue("nicohistory", out history) && history == video.Id)
                {
                    Response response = new Response("");
                    response.ContentType = video.Type == "m" ? "video/mp4" : video.Type == "s" ? "application/x-shockwave-flash" : "video/x-flv";
                    response.Body = video.File();
                    return response;
                }
            }
            return new Response(403, "<html><body>403 Forbidden</body></html>");
        }

        /// <summary>動画のコメントサーバー(HTTP)に答えます。</summary>
        private Response videoComments(string body)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(body);
            }
            catch (XmlException)
            {
                return new Response("<packet><chat_result status=\"1\"/></packet>");
            }
            XmlElement e = doc.DocumentElement;
            Video video = findVideo(e.GetAttribute("thread"));
            if (video == null)
            {
                return new Response(string.Format("<packet><thread resultcode=\"1\" thread=\"{0}\"/></packet>", e.GetAttribute("thread")));
            }
            CommentThread thread = video.Thread;
            if (e.Name == "chat")
            {
                string postKey;
                bool accepted = e.GetAttribute("ticket") == video.Ticket
                    && _postKeys.TryGetValue(string.Format("{0}/{1}/{2}", thread.Id, (thread.Chats.Count + 1) / 100, e.GetAttribute("user_id")), out postKey)
                    && postKey == e.GetAttribute("postkey");
                if (!accepted)
                {
                    return new Response(string.Format("<packet><chat_result thread=\"{0}\" status=\"1\"/></packet>", thread.Id));
                }
                Chat chat = thread.Add(int.Parse(e.GetAttribute("vpos")), e.GetAttribute("mail"), e.GetAttribute("user_id"),
                    e.GetAttribute("premium") == "1" ? 1 : 0, e.InnerText);
                return new Response(string.Format("<packet><chat_result thread=\"{0}\" status=\"0\" no=\"{1}\"/></packet>", thread.Id, chat.No));
            }
            if (video.Community != "" && e.GetAttribute("threadkey") != video.ThreadKey)
            {
                return new Response(string.Format("<packet><thread resultcode=\"11\" thread=\"{0}\"/></packet>", thread.Id));
            }
            StringBuilder sb = new StringBuilder("<packet>");
            sb.Append(string.Format("<thread resultcode=\"0\" thread=\"{0}\" last_res=\"{1}\" ticket=\"{2}\" revision=\"1\" server_time=\"{3}\"/>",
                thread.Id, thread.Chats.Count, video.Ticket, Now()));
            sb.Append(string.Format("<view_counter video=\"{0}\" id=\"{1}\" mylist=\"{2}\"/>", video.Views, video.Id, video.Mylist));
            foreach (Chat chat in thread.From(int.Parse(e.GetAttribute("res_from")), long.MaxValue))
            {
                sb.Append(chat.ToXml());
            }
            sb.Append("</packet>");
            return new Response(sb.ToString());
        }

        private void postOwnerComment(Broadcast live, string mail, string text)
        {
            int vpos = (int)(Now() - live.Start) * 100;
            live.Thread.Add(vpos, mail, live.Owner, 3, text);
        }

        private Response configureNgWord(Broadcast live, string mode, string type, string source)
        {
            type = (type ?? "").ToLowerInvariant();
            if (mode == "add")
            {
                NgEntry entry = new NgEntry();
                entry.Type = type;
                entry.Source = source;
                entry.RegisterTime = Now();
                live.NgList.Add(entry);
            }
            else if (mode == "del")
            {
                live.NgList.RemoveAll(delegate(NgEntry e) { return e.Type == type && e.Source == source; });
            }
            StringBuilder sb = new StringBuilder("<response_ngword status=\"ok\">");
            foreach (NgEntry e in live.NgList)
            {
                sb.Append(string.Format("<ngclient><type>{0}</type><source>{1}</source><register_time>{2}</register_time></ngclient>",
                    e.Type, SecurityElement.Escape(e.Source), e.RegisterTime));
            }
            sb.Append("</response_ngword>");
            return new Response(sb.ToString());
        }
    }
}
