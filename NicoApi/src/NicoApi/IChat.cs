using System;
using System.Threading;

namespace NicoApi
{
    /// <summary>コメントサーバーから発信されるコメントのインターフェースです。</summary>
    public interface IChat
    {
        /// <summary>匿名コメントかどうか</summary>
        bool Anonymity { get; }
        /// <summary>コメント送信日時</summary>
        DateTime Date { get; }
        /// <summary>コミュとかの主</summary>
        bool IsCaster { get; }
        /// <summary>コマンド</summary>
        string Mail { get; }
        /// <summary>コメント内容</summary>
        string Message { get; }
        /// <summary>何番目のコメントか</summary>
        int No { get; }
        /// <summary>プレミアムか</summary>
        int Premium { get; }
        /// <summary>スレッド</summary>
        string Thread { get; }
        /// <summary>UserID</summary>
        string UserId { get; }
        /// <summary>投稿された位置</summary>
        int Vpos { get; }
    }
}
