using System;
using System.Collections.Generic;
using System.Xml;

namespace NicoApi
{
    /// <summary>
    /// 放送に登録されたNG設定の一件を表します。
    /// </summary>
    public class NgClient
    {
        /// <summary>NG設定の操作</summary>
        public enum MODE
        {
            /// <summary>一覧の取得</summary>
            @get,
            /// <summary>追加</summary>
            add,
            /// <summary>削除</summary>
            del
        }

        /// <summary>NG設定の種類</summary>
        public enum TYPE
        {
            /// <summary>NGワード</summary>
            WORD,
            /// <summary>NGユーザー</summary>
            ID,
            /// <summary>NGコマンド</summary>
            COMMAND
        }

        private TYPE _type;
        private string _source;
        private DateTime _registerTime;

        /// <summary>NGの種類を取得します。</summary>
        public TYPE Type
        {
            get { return _type; }
        }

        /// <summary>対象文字列を取得します。</summary>
        public string Source
        {
            get { return _source; }
        }

        /// <summary>登録日時を取得します。</summary>
        public DateTime RegisterTime
        {
            get { return _registerTime; }
        }

        /// <summary>
        /// configurengwordの応答からNG設定の一覧を作ります。
        /// </summary>
        /// <param name="reply">サーバーの応答。</param>
        /// <returns>NG設定の一覧。応答が無いか失敗を示していれば空の配列。</returns>
        public static NgClient[] CreateNgClients(string reply)
        {
            List<NgClient> list = new List<NgClient>();
            if (string.IsNullOrEmpty(reply))
            {
                return list.ToArray();
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(reply);
                XmlNode root = doc["response_ngword"];
                if (root == null)
                {
                    throw new NicoParseException("解析に失敗しました。response_ngword以外のXMLノードが選択されました。");
                }
                if (root.Attributes["status"] == null || root.Attributes["status"].Value != "ok")
                {
                    return list.ToArray();
                }
                foreach (XmlNode node in root.SelectNodes("ngclient"))
                {
                    NgClient client = new NgClient();
                    client._type = (TYPE)Enum.Parse(typeof(TYPE), node["type"].InnerText, true);
                    client._source = node["source"].InnerText;
                    client._registerTime = new DateTime(1970, 1, 1, 9, 0, 0).AddSeconds(long.Parse(node["register_time"].InnerText));
                    list.Add(client);
                }
            }
            catch (XmlException ex)
            {
                throw new NicoParseException("解析に失敗しました。XMLに問題があります。", ex);
            }
            catch (NullReferenceException ex)
            {
                throw new NicoParseException("NG設定の解析中にフォーマットエラーが発生しました。", ex);
            }
            catch (ArgumentException ex)
            {
                throw new NicoParseException("NG設定の解析中にフォーマットエラーが発生しました。", ex);
            }
            catch (FormatException ex)
            {
                throw new NicoParseException("NG設定の解析中にフォーマットエラーが発生しました。", ex);
            }
            return list.ToArray();
        }
    }
}
