/*
 * Reports a successful connection along with a history count; only code inside this assembly can
 * create it, because the constructor is internal.
 */
using System;

namespace NicoApi
{
	/// <summary>接続に成功したときの処理を保持する<see cref="EventArgs"/>クラス</summary>
	[Serializable]
	public class ConnectServerEventArgs : EventArgs
	{
		/// <summary>履歴数を取得します。</summary>
		public int LastRes
		{
			get
			{
				return this._lastRes;
			}
		}

		/// <summary>指定した履歴数をもって、<see cref="ConnectServerEventArgs"/>クラスの新しいインスタンスを初期化します。</summary>
		/// <param name="last">初期化する履歴数。</param>
		internal ConnectServerEventArgs(int last)
		{
			// Fixed here; LastRes returns it unchanged.
			this._lastRes = last;
		}

		readonly int _lastRes;	//コメント履歴数
	}
}
