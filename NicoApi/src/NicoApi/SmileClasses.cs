using System;
using System.Xml;

namespace NicoApi
{
    /// <summary>
    /// 動画の視聴を支援するためのクラスです。
    /// 動画視聴に必要な情報の取得、コメントの送信や取得を行うことが出来ます。
    /// </summary>
    public class CommunityVideoWatcher
    {
        private SmileVideo _smile;
        private VideoInfo _vi;
        private Boolean _force184;
        private String _threadkey;
        private XmlDocument _packet;
        /// <summary>
        /// 動画のコメント取得、コメント送信、視聴回数の取得が可能な状態かを確認します。
        /// </summary>
        public Boolean CanWatch
        {
            get
            {
                if (_vi == null || _vi.HasError || _packet == null)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// サイトから得られた最後のエラー情報を取得します。
        /// </summary>
        public String ErrorMessage
        {
            get
            {
                if (_vi == null) return "情報が未取得状態です。";
                else return _vi.ErrorMessage;
            }
        }
        /// <summary>
        /// セットされた動画の視聴回数を取得します。
        /// </summary>
        public int View
        {
            get
            {
                if (_packet != null)
                {
                    XmlNode node = _packet.SelectSingleNode(
                        "packet/view_counter/@video");
                    if (node != null)
                        return int.Parse(node.Value);
                }
                return 0;
            }
        }
        /// <summary>
        /// セットされた動画のIDを取得します。
        /// </summary>
        public String SmileVideoId
        {
            get
            {
                if (_packet != null)
                {
                    XmlNode node = _packet.SelectSingleNode(
                        "packet/view_counter/@id");
                    if (node != null) return node.Value;
                }
                return "";
            }
        }
        /// <summary>
        /// セットされた動画のマイリスト数を取得します。
        /// </summary>
        public int Mylist
        {
            get
            {
                if (_packet != null)
                {
                    XmlNode node = _packet.SelectSingleNode(
                        "packet/view_counter/@mylist");
                    if (node != null)
                        return int.Parse(node.Value);
                }
                return 0;
            }
        }
        /// <summary>
        /// セットされた動画の最後のコメント数を取得します。
        /// </summary>
        public int Comment
        {
            get
            {
                if (_packet != null)
                {
                    XmlNode node = _packet.SelectSingleNode(
                        "packet/thread/@last_res");
                    if (node != null)
                        return int.Parse(node.Value);
                }
                return 0;
            }
        }

        private string ticket
        {
            get
            {
                if (_packet != null)
                {
                    XmlNode node = _packet.SelectSingleNode(
                        "packet/thread/@ticket");
                    if (node != null) return node.Value;
                }
                return null;
            }
        }
        /// <summary>
        /// セットされた動画の最後のコメントを取得します。
        /// </summary>
        public Chat LastChat
        {
            get
            {
                if (_packet != null)
                {
                    XmlNode node = _packet.SelectSingleNode(
                        "packet/chat");
                    if (node != null)
                        return new Chat(node);
                }
                return null;
            }
        }

        /// <summary>
        /// 現在セットされている動画IDを取得します。
        /// </summary>
        public string VideoId
        {
            get
            {
                if (_vi != null)
                    return _vi.VideoId;
                return null;
            }
        }

        /// <summary>
        /// 空の動画視聴クラスを作成します。
        /// </summary>
        public CommunityVideoWatcher(){
            this._smile = new SmileVideo();
        }
        /// <summary>
        /// 既存のセッションを流用して動画視聴クラスを作成します。
        /// </summary>
        /// <param name="baseObject">既存のセッションを持つオブジェクト</param>
        public CommunityVideoWatcher(NicoBase baseObject)
        {
            this._smile = new SmileVideo();
            baseObject.ShareCookie(this._smile);
        }
        /// <summary>
        /// 視聴する動画のIDをセットし、情報取得を試みます。
        /// </summary>
        /// <param name="id">動画ID</param>
        /// <returns>情報取得に成功ならtrue</returns>
        public bool SetVideoId(string id)
        {
            Clear();
            try
            {
                _vi = _smile.GetVideoInfo(id);
                if (!_vi.HasError)
                {
                    getThreadKey();
                    if (_threadkey != null)
                        getPacket();
                }
                _smile.GetThumbInfo(_vi.VideoId);
            }
            catch
            {
            }
            return CanWatch;
        }
        /// <summary>
        /// 保持している値を消去します。
        /// </summary>
        public void Clear(){
            _force184 = false;
            _packet = null;
            _threadkey = null;
            _vi = null;
        }
        /// <summary>
        /// 動画情報を再取得します。
        /// </summary>
        public void Reload()
        {
            getPacket();
        }
        /// <summary>
        /// 動画にコメントを投稿します。
        /// </summary>
        /// <param name="message">投稿するメッセージ</param>
        /// <param name="mail">メール欄</param>
        /// <param name="vpos">再生位置</param>
        /// <returns>成功ならtrue</returns>
        public bool PostComment(string message, string mail, int vpos)
        {
            int block = (Comment + 1) / 100;
            string postkey = _smile.GetPostKey(_vi.ThreadId, block.ToString());
            string res = _smile.PostMessage(_vi, message, mail, vpos, ticket, postkey);
            return res.Contains("status=\"0\"");
        }
        private void getThreadKey()
        {
            string threadkeyStr = _smile.GetThreadKey(_vi.ThreadId);
            _threadkey = null;
            _force184 = false;
            if (threadkeyStr != null)
            {
                String[] arrGetkey = threadkeyStr.Split('&');
                foreach (String keyvalue in arrGetkey)
                {
                    String[] namevalue = keyvalue.Split('=');
                    switch (namevalue[0])
                    {
                        case "threadkey":
                            _threadkey = System.Web.HttpUtility.UrlDecode(namevalue[1]);
                            break;
                        case "force_184":
                            _force184 = true;
                            break;
                    }
                }
            }
        }
        private void getPacket()
        {
            string packetStr = _smile.GetCommentXml(_vi, _threadkey, _force184, -1);
            _packet = new XmlDocument();
            try
            {
                _packet.LoadXml(packetStr);
            }catch
            {
                _packet = null;
            }
        }
    }
}
