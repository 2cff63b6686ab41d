/*
 * Wraps the ChatResult of a sent comment for event handlers; the constructor stores it once and
 * the ChatResult property returns that same reference on every read.
 */
using System;

namespace NicoApi
{
    /// <summary>
    /// チャットの送信結果を受信したときに発生するイベントデータを提供します。
    /// </summary>
    [Serializable]
    public class ChatResultReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly, so the result cannot change after the event is raised.
        /// </summary>
        private readonly ChatResult _result;

        /// <summary>
        /// <see cref="ChatResultReceiveEventArgs"/>クラスの新しいインスタンス初期化し、チャット送信結果を表す<see cref="ChatResult"/>を指定します。
        /// </summary>
        /// <param name="result">チャット送信結果を表す<see cref="ChatResult"/>。</param>
        public ChatResultReceiveEventArgs(ChatResult result)
        {
            this._result = result;
        }
        /// <summary>
        /// チャット送信結果を表す<see cref="ChatResult"/>を取得します。
        /// </summary>
        public ChatResult ChatResult
        {
            get { return this._result; }
        }
    }
}
