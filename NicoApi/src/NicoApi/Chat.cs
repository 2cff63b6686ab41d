using System;
using System.Text;
using System.Xml;

namespace NicoApi
{
    /// <summary>
    /// コメントサーバーから発信されるコメントを表します。
    /// </summary>
    public class Chat : NicoData, IChat
    {
        private bool _anonymity;
        private DateTime _date;
        private string _mail;
        private string _message;
        private int _no;
        private int _premium;
        private string _thread;
        private string _userId;
        private int _vpos;

        /// <summary>匿名コメントかどうか</summary>
        public bool Anonymity { get { return _anonymity; } }
        /// <summary>コメント送信日時</summary>
        public DateTime Date { get { return _date; } }
        /// <summary>放送主のコメントかどうか</summary>
        public bool IsCaster { get { return _premium == 3; } }
        /// <summary>コマンド</summary>
        public string Mail { get { return _mail; } }
        /// <summary>コメント内容</summary>
        public string Message { get { return _message; } }
        /// <summary>何番目のコメントか</summary>
        public int No { get { return _no; } }
        /// <summary>プレミアムか</summary>
        public int Premium { get { return _premium; } }
        /// <summary>スレッド</summary>
        public string Thread { get { return _thread; } }
        /// <summary>UserID</summary>
        public string UserId { get { return _userId; } }
        /// <summary>投稿された位置</summary>
        public int Vpos { get { return _vpos; } }

        /// <summary>
        /// chat要素のXML文字列を解析してインスタンスを初期化します。
        /// </summary>
        /// <param name="xml">chat要素のXML。</param>
        public Chat(string xml)
        {
            this.Parse(xml);
        }

        /// <summary>
        /// chat要素のノードを解析してインスタンスを初期化します。
        /// </summary>
        /// <param name="node">chat要素のノード。</param>
        public Chat(XmlNode node)
        {
            this.Parse(node);
        }

        /// <summary>
        /// 各値を指定してインスタンスを初期化します。
        /// </summary>
        public Chat(bool is184, int premium, DateTime date, string mail, string message, int no, string thread, string userId, int vpos)
        {
            _anonymity = is184;
            _premium = premium;
            _date = date;
            _mail = mail;
            _message = message;
            _no = no;
            _thread = thread;
            _userId = userId;
            _vpos = vpos;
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
                throw new NicoParseException("コメントの解析に失敗しました。XMLに問題があります。", ex);
            }
            this.Parse(doc.DocumentElement);
        }

        internal void Parse(XmlNode node)
        {
            if (node == null || node.Name != "chat")
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("コメントの解析に失敗しました。chat以外のXMLノードが選択されました。");
            }
            try
            {
                _thread = getAttribute(node, "thread", "");
                _no = int.Parse(getAttribute(node, "no", "0"));
                _vpos = int.Parse(getAttribute(node, "vpos", "0"));
                _date = ParseServerDate(getAttribute(node, "date", "0"));
                _mail = getAttribute(node, "mail", "");
                _userId = getAttribute(node, "user_id", "");
                _premium = int.Parse(getAttribute(node, "premium", "0"));
                _anonymity = getAttribute(node, "anonymity", "0") != "0";
                _message = node.InnerText;
            }
            catch (FormatException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("コメントの解析中にフォーマットエラーが発生しました。", ex);
            }
            catch (OverflowException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("コメントの解析中にフォーマットエラーが発生しました。", ex);
            }
        }

        private static string getAttribute(XmlNode node, string name, string defaultValue)
        {
            XmlAttribute attr = node.Attributes[name];
            return attr == null ? defaultValue : attr.Value;
        }

        internal override void BuildString(StringBuilder sb)
        {
            sb.Append("<chat");
            addAttributeString(sb, "thread", Sanitizing(_thread ?? ""));
            addAttributeString(sb, "no", _no);
            addAttributeString(sb, "vpos", _vpos);
            addAttributeString(sb, "date", DateToServerDateString(_date));
            addAttributeString(sb, "mail", Sanitizing(_mail ?? ""));
            addAttributeString(sb, "user_id", Sanitizing(_userId ?? ""));
            addAttributeString(sb, "premium", _premium);
            if (_anonymity)
            {
                addAttributeString(sb, "anonymity", 1);
            }
            sb.Append('>');
            sb.Append(Sanitizing(_message ?? ""));
            sb.Append("</chat>");
        }
    }
}
