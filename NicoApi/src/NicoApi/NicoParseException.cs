using System;

namespace NicoApi
{
    /// <summary>
    /// サイトから取得したデータの解析に失敗したときにスローされる例外です。
    /// </summary>
    [Serializable]
    public class NicoParseException : Exception
    {
        /// <summary>
        /// メッセージを指定して例外を初期化します。
        /// </summary>
        public NicoParseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// メッセージと原因となった例外を指定して例外を初期化します。
        /// </summary>
        public NicoParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
