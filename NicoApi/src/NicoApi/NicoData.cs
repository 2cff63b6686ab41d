using System;
using System.Text;

namespace NicoApi
{
    /// <summary>
    /// サイトから取得したデータの基本クラスです。
    /// </summary>
    public abstract class NicoData
    {
        private ErrorType errorType;

        internal abstract void Parse(string str);

        internal abstract void BuildString(StringBuilder sb);

        public bool HasError
        {
            get { return this.ErrorType != ErrorType.Nothing; }
        }

        public ErrorType ErrorType
        {
            get { return errorType; }
        }

        public string ErrorMessage
        {
            get
            {
                switch (errorType)
                {
                    case ErrorType.Closed:
                        return "生放送は終了しています。";
                    case ErrorType.Deleted:
                        return "削除されています。";
                    case ErrorType.Maintenance:
                        return "メンテナンス中です。";
                    case ErrorType.NotFound:
                        return "指定したIDは無効です。";
                    case ErrorType.Nothing:
                        return null;
                    case ErrorType.NotLogin:
                        return "ログインが完了していません。";
                    case ErrorType.ParseError:
                        return "解析エラーが発生しました。フォーマットに異常がある可能性があります。";
                    case ErrorType.ServerError:
                        return "サーバーに接続できませんでした。";
                    case ErrorType.Undefined:
                        return "未定義のエラーが発生しました。";
                    case ErrorType.Limitation:
                        return "接続が制限されているため、情報を取得できませんでした。";
                    case ErrorType.Full:
                        return "番組が満席のため、情報を取得できませんでした。";
                    case ErrorType.Unknown:
                        return "サーバーに障害が発生しています。";
                    case ErrorType.PermissionDenied:
                        return "アクセスが拒否されました。";
                    case ErrorType.CommunityOnly:
                        return "コミュニティ限定のためアクセスできませんでした。";
                    case ErrorType.AccessLocked:
                        return "アクセス規制により情報を取得できませんでした。";
                    default:
                        return null;
                }
            }
        }

        protected NicoData() { }

        internal void SetError(ErrorType errorType)
        {
            this.errorType = errorType;
        }

        internal void SetError(string errCode)
        {
            switch (errCode)
            {
                case "closed":
                    errorType = ErrorType.Closed;
                    break;
                case "notlogin":
                    errorType = ErrorType.NotLogin;
                    break;
                case "notfound":
                case "invalid_thread":
                case "invalid_v1":
                case "NOT_FOUND":
                    errorType = ErrorType.NotFound;
                    break;
                case "unknown_error":
                case "unknown":
                    errorType = ErrorType.Unknown;
                    break;
                case "maintenance":
                    errorType = ErrorType.Maintenance;
                    break;
                case "server_error":
                    errorType = ErrorType.ServerError;
                    break;
                case "DELETED":
                    errorType = ErrorType.Deleted;
                    break;
                case "full":
                    errorType = ErrorType.Full;
                    break;
                case "permission_denied":
                    errorType = ErrorType.PermissionDenied;
                    break;
                case "require_community_member":
                    errorType = ErrorType.CommunityOnly;
                    break;
                case "access_locked":
                    errorType = ErrorType.AccessLocked;
                    break;
                default:
                    errorType = ErrorType.Undefined;
                    break;
            }
        }

        internal virtual bool TryParse(string str)
        {
            try
            {
                this.Parse(str);
            }
            catch (NicoParseException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// サーバーの日時表現(秒)を日本時間のDateTimeに変換します。
        /// </summary>
        protected DateTime ParseServerDate(string str)
        {
            long seconds = long.Parse(str);
            return new DateTime(1970, 1, 1, 9, 0, 0).AddSeconds(seconds);
        }

        /// <summary>
        /// DateTimeをサーバーの日時表現(秒)の文字列に変換します。
        /// </summary>
        protected string DateToServerDateString(DateTime date)
        {
            return ((long)date.Subtract(new DateTime(1970, 1, 1, 9, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// "h:m:s" または "m:s" 形式の時間を秒数に変換します。
        /// </summary>
        protected int ParseTime(string str)
        {
            string[] parts = str.Split(':');
            int hour, minute, second;
            if (parts.Length == 3)
            {
                hour = int.Parse(parts[0]);
                minute = int.Parse(parts[1]);
                second = int.Parse(parts[2]);
            }
            else if (parts.Length == 2)
            {
                hour = 0;
                minute = int.Parse(parts[0]);
                second = int.Parse(parts[1]);
            }
            else
            {
                hour = 0;
                minute = 0;
                second = 0;
            }
            return hour * 3600 + minute * 60 + second;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            this.BuildString(sb);
            return sb.ToString();
        }

        internal void addAttributeString(StringBuilder sb, string name, object value)
        {
            sb.Append(' ');
            sb.Append(name);
            sb.Append("=\"");
            sb.Append(value);
            sb.Append('"');
        }

        internal string Sanitizing(string src)
        {
            src = src.Replace("&", "&amp;");
            src = src.Replace("<", "&lt;");
            src = src.Replace(">", "&gt;");
            src = src.Replace("\"", "&quot;");
            src = src.Replace("'", "&#39;");
            return src;
        }

        internal string Unsanitizing(string src)
        {
            src = src.Replace("&amp;", "&");
            src = src.Replace("&lt;", "<");
            src = src.Replace("&gt;", ">");
            src = src.Replace("&quot;", "\"");
            src = src.Replace("&#39;", "'");
            return src;
        }
    }
}
