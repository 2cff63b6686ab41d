using System;

namespace NicoApi
{
	/// <summary>エラー情報を示す<see cref="Enum"/></summary>
	public enum ErrorType
	{
		/// <summary>なし</summary>
		Nothing,
		/// <summary>ログイン情報が無い</summary>
		NotLogin,
		/// <summary>そんなものはない。（動画IDが間違っている）</summary>
		NotFound,
		/// <summary>不明なエラー</summary>
		Unknown,
		/// <summary>メンテナンス中です。</summary>
		Maintenance,
		/// <summary>サーバーエラー</summary>
		ServerError,
		/// <summary>削除されました</summary>
		Deleted,
		/// <summary>閉じられている</summary>
		Closed,
		/// <summary>解析時にエラー発生</summary>
		ParseError,
		/// <summary>年齢制限</summary>
		Limitation,
		/// <summary>満員</summary>
		Full,
		/// <summary>未定義のエラーメッセージ</summary>
		Undefined,
		/// <summary>権限がない</summary>
		PermissionDenied,
        /// <summary>コミュニティのみ</summary>
        CommunityOnly,
        /// <summary>アクセスがロックされている</summary>
        AccessLocked
	}
}
