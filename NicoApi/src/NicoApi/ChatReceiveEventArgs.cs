/*
 * Wraps one received Chat for comment-received handlers; the constructor sets it once and the Chat
 * property only reads it back afterwards.
 */
using System;

namespace NicoApi
{
    /// <summary>
    /// コメントを受信したときに発生するイベントデータを提供します。
    /// </summary>
    [Serializable]
    public class ChatReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so every handler of one event sees the same Chat.
        /// </summary>
        private readonly Chat chat;
        /// <summary>
        /// <see cref="ChatReceiveEventArgs"/>クラスの新しいインスタンスを初期化し、受信したコメントを表す<see cref="Chat"/>を指定します。
        /// </summary>
        /// <param name="chat">受信したコメントを表す<see cref="Chat"/>。</param>
        public ChatReceiveEventArgs(Chat chat)
        {
            this.chat = chat;
        }
        /// <summary>
        /// 受信したコメントを表す<see cref="Chat"/>を取得します。
        /// </summary>
        public Chat Chat
        {
            get { return this.chat; }
        }
    }
}
