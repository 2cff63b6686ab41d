using System;
using System.Text;
using System.Xml;

namespace NicoApi
{
    /// <summary>
    /// コメントサーバーに接続したときに返されるthread要素を表します。
    /// </summary>
    public class ThreadHeader : NicoData
    {
        private int _lastRes;

        /// <summary>最後のコメント番号を取得します。コメントが無ければ0です。</summary>
        public int LastRes
        {
            get { return _lastRes; }
        }

        /// <summary>
        /// thread要素のXML文字列を解析してインスタンスを初期化します。
        /// </summary>
        public ThreadHeader(string xml)
        {
            this.Parse(xml);
        }

        internal override void Parse(string str)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(str);
                XmlNode root = doc["thread"];
                if (root == null)
                {
                    this.SetError(ErrorType.ParseError);
                    throw new NicoParseException("解析に失敗しました。thread以外のXMLノードが選択されました。");
                }
                XmlAttribute lastRes = root.Attributes["last_res"];
                _lastRes = lastRes == null ? 0 : int.Parse(lastRes.Value);
            }
            catch (XmlException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("解析に失敗しました。XMLに問題があります。", ex);
            }
            catch (FormatException ex)
            {
                this.SetError(ErrorType.ParseError);
                throw new NicoParseException("解析に失敗しました。last_resが数値ではありません。", ex);
            }
        }

        internal override void BuildString(StringBuilder sb)
        {
            sb.Append("<thread");
            addAttributeString(sb, "last_res", _lastRes);
            sb.Append(" />");
        }
    }
}
