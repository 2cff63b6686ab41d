using System;
using System.Text;
using System.Xml;

namespace NicoApi
{
    /// <summary>
    /// 生放送の視聴に必要な情報(getplayerstatus)を格納するクラスです。
    /// </summary>
    public class LiveInfo : NicoData
    {
        private string _liveId;
        private string _threadId;
        private string _messageServerAddress;
        private int _messageServerPort;
        private string _userId;
        private bool _isPremium;
        private DateTime _localStartTime;

        /// <summary>放送IDを取得します。</summary>
        public string LiveId
        {
            get { return _liveId; }
        }

        /// <summary>コメントサーバーのスレッドIDを取得します。</summary>
        public string ThreadId
        {
            get { return _threadId; }
        }

        /// <summary>コメントサーバーのアドレスを取得します。</summary>
        public string MessageServerAddress
        {
            get { return _messageServerAddress; }
        }

        /// <summary>コメントサーバーのポートを取得します。</summary>
        public int MessageServerPort
        {
            get { return _messageServerPort; }
        }

        /// <summary>視聴しているユーザーのIDを取得します。</summary>
        public string UserId
        {
            get { return _userId; }
        }

        /// <summary>視聴しているユーザーがプレミアム会員かどうかを取得します。</summary>
        public bool IsPremium
        {
            get { return _isPremium; }
        }

        /// <summary>放送開始時刻を、このコンピューターの時計で取得します。</summary>
        public DateTime LocalStartTime
        {
            get { return _localStartTime; }
        }

        internal LiveInfo() { }

        /// <summary>
        /// 生放送IDを設定します。
        /// </summary>
        /// <param name="liveId">生放送ID</param>
        internal void SetLiveID(string liveId)
        {
            _liveId = liveId;
        }

        internal override void Parse(string str)
        {
            if (str == null)
            {
                throw new NicoParseException("解析に失敗しました。解析対象がnullです。");
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(str);
            }
            catch (XmlException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("解析に失敗しました。XMLに問題があります。", ex);
            }

            XmlNode root = doc["getplayerstatus"];
            try
            {
                if (root.Attributes["status"].Value == "ok")
                {
                    _liveId = root["stream"]["id"].InnerText;
                    _userId = root["user"]["user_id"].InnerText;
                    _isPremium = root["user"]["is_premium"].InnerText == "1";
                    _messageServerAddress = root["ms"]["addr"].InnerText;
                    _messageServerPort = int.Parse(root["ms"]["port"].InnerText);
                    _threadId = root["ms"]["thread"].InnerText;
                    //サーバー時刻と開始時刻の差から、手元の時計での開始時刻を求める
                    long serverTime = long.Parse(root.Attributes["time"].Value);
                    long startTime = long.Parse(root["stream"]["start_time"].InnerText);
                    _localStartTime = DateTime.Now.AddSeconds(startTime - serverTime);
                }
                else
                {
                    this.SetError(root["error"]["code"].InnerText);
                }
            }
            catch (NullReferenceException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException(this.ErrorMessage, ex);
            }
            catch (FormatException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException(this.ErrorMessage, ex);
            }
        }

        internal override void BuildString(StringBuilder sb)
        {
            sb.Append("<getplayerstatus status=");
            if (this.HasError)
            {
                sb.Append("\"fail\" />");
                return;
            }
            sb.Append("\"ok\"><stream><id>");
            sb.Append(Sanitizing(_liveId));
            sb.Append("</id></stream><user><user_id>");
            sb.Append(Sanitizing(_userId));
            sb.Append("</user_id><is_premium>");
            sb.Append(_isPremium ? "1" : "0");
            sb.Append("</is_premium></user><ms><addr>");
            sb.Append(Sanitizing(_messageServerAddress));
            sb.Append("</addr><port>");
            sb.Append(_messageServerPort);
            sb.Append("</port><thread>");
            sb.Append(Sanitizing(_threadId));
            sb.Append("</thread></ms></getplayerstatus>");
        }
    }
}
