using System;
using System.Xml;
using System.Text;

namespace NicoApi
{
    public class PubInfo : NicoData
    {
        private string liveId;
        private int exclude;
        private string token;

        public string LiveId
        {
            get { return liveId; }
        }

        public bool IsExclude
        {
            get { return exclude == 1; }
        }

        public string Token
        {
            get { return token; }
        }

        internal PubInfo() { }

        internal PubInfo(string msg)
        {
            this.Parse(msg);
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
            this.Parse(doc["getpublishstatus"]);
        }

        internal void Parse(XmlNode root)
        {
            if (root == null)
            {
                this.SetError(ErrorType.ParseError);
                throw new ArgumentNullException("XmlNodeがNullです。");
            }
            if (!root.Name.Equals("getpublishstatus"))
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("解析に失敗しました。getpublishstatus以外のXMLノードが選択されました。");
            }
            try
            {
                if (root.Attributes["status"].Value == "ok")
                {
                    this.liveId = root["stream"]["id"].InnerText;
                    this.exclude = int.Parse(root["stream"]["exclude"].InnerText);
                    this.token = root["stream"]["token"].InnerText;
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
        }

        internal override void BuildString(StringBuilder sb)
        {
            sb.Append("<getpublishstatus status=");
            if (this.HasError)
            {
                sb.Append("\"failed\" />");
            }
            else
            {
                sb.Append("\"ok\" >");
                sb.Append("<stream>");
                sb.Append("<id>");
                sb.Append(this.liveId);
                sb.Append("</id>");
                sb.Append("<exclude>");
                sb.Append(this.exclude.ToString());
                sb.Append("</exclude>");
                sb.Append("</stream>");
                sb.Append("</getpublishstatus>");
            }
        }
        /// <summary>
        /// 生放送IDを設定します。
        /// </summary>
        /// <param name="live_Id">生放送ID</param>
        internal void SetLiveID(string live_Id)
        {
            this.liveId = live_Id;
        }
    }
}
