/*
 * Carries the exception behind a connection failure to handlers; because the constructor is
 * internal, only this assembly creates it.
 */
using System;

namespace NicoApi
{
    /// <summary>
    /// 接続エラー時に発生するイベントデータを提供します。
    /// </summary>
    [Serializable]
    public class ConnectionErrorEventArgs : EventArgs
    {
        /// <summary>例外を取得します。</summary>
        public Exception Exception
        {
            get { return this._ex; }
        }

        readonly Exception _ex;

        /// <summary>指定した値で<see cref="ConnectionErrorEventArgs"/>クラスの新しいインスタンスを初期化します。</summary>
        /// <param name="ex">初期化する値。</param>
        internal ConnectionErrorEventArgs(Exception ex)
        {
            // Stored by reference, so handlers see the same exception object that was passed in.
            this._ex = ex;
        }
    }
}
