/*
 * Turns a response string of '&'-separated key=value pairs into read-only viewing data, and
 * derives the video type, the ECO flag and the watch URL from the stored video URL. Parse fills
 * the fields and counts the required keys. A "closed" or "error" key records an error through
 * SetError and stops parsing, and too few counted keys raises NicoParseException. The video ID
 * comes only from SetVideoID, which WatchUrl needs.
 */
using System;
using System.Text;
using System.Web;

namespace NicoApi
{
	/// <summary>視聴に必要な情報を格納するクラス</summary>
	public class VideoInfo : NicoData
	{
		#region フィールド

		private string videoId = null;
		private string threadId = null;
		private string videoUrl = null;
		private string messageUrl = null;
		private string link = null;
		private string userId = null;
		private bool isPremium = false;

		#endregion フィールド

		#region プロパティ

		/// <summary>スレッドIDを取得します。</summary>
		public string ThreadId
		{
			get
			{
				return this.threadId;
			}
		}

		/// <summary>動画IDを取得します。</summary>
		public string VideoId
		{
			get
			{
				return this.videoId;
			}
		}

		/// <summary>視聴URLを取得します。</summary>
		public string VideoUrl
		{
			get
			{
				return this.videoUrl;
			}
		}

		/// <summary>メッセージサーバーのURLを取得します。</summary>
		public string MessageUrl
		{
			get
			{
				return this.messageUrl;
			}
		}

		/// <summary>リンクURLを取得します。</summary>
		public string Link
		{
			get
			{
				return this.link;
			}
		}

		/// <summary>動画のタイプを取得します。</summary>
		public char VideoType
		{
			get
			{
				if(this.videoUrl != null)
				{
					// Takes the one character after the first '?', so a URL ending in "?m=123"
					// gives 'm'.
					string type = this.videoUrl.Substring(this.videoUrl.IndexOf('?') + 1, 1);
					if(type.Equals(""))
						return '?';
					else
						return type[0];
				}
				else
					return '?';
			}
		}

		/// <summary>ECO動画であるかどうかを取得します。</summary>
		public bool IsEco
		{
			get
			{
				// A video is treated as ECO only when its URL ends in "low".
				return (this.videoUrl != null && this.videoUrl.EndsWith("low"));
			}
		}

		/// <summary>プレイヤーに送信すべきURLを取得します。</summary>
		public string WatchUrl
		{
			get
			{
				// While SetVideoID has not been called, videoId is null and concatenates as empty,
				// giving ".../watch/".
				return "http://www.nicovideo.jp/watch/" + this.videoId + ((this.IsEco) ? "?eco=1" : "");
			}
		}

		/// <summary>動画のユーザーを取得します。</summary>
		public string UserId
		{
			get
			{
				return this.userId;
			}
		} 

		/// <summary>プレミアムユーザーであるかどうかを取得します。</summary>
		public bool IsPremium
		{
			get
			{
				return this.isPremium;
			}
		}

		#endregion プロパティ

		#region メソッド

		/// <summary>空の<see cref="VideoInfo"/>クラスの新しいインスタンスを初期化します。</summary>
		internal VideoInfo()
		{}

		/// <summary>指定した文字列から<see cref="VideoInfo"/>クラスの新しいインスタンスを初期化します。</summary>
		/// <param name="msg">解析する文字列。</param>
		internal VideoInfo(string msg)
		{
			// Parsing runs in the constructor, so creating an instance can throw
			// NicoParseException.
			this.Parse(msg);
		}

		/// <summary>文字列を解析します。</summary>
		/// <param name="str">解析する文字列。</param>
		internal override void Parse(string str)
		{
			if(str == null)
				throw new NicoParseException("解析に失敗しました。解析対象がnullです。");

			string[] data = str.Split('&');			//パラメータに分割
			// Only thread_id, url, ms, link and user_id add to this count; is_premium is optional.
			int c = 0;								//取得したパラメータ数

			foreach(string s in data)
			{
				string[] res = s.Split('=');			//項目に分割
				switch(res[0])
				{
					case "thread_id":				//スレッドID
						this.threadId = HttpUtility.UrlDecode(res[1]);
						c++;
						break;

					case "url":						//視聴URL
						this.videoUrl = HttpUtility.UrlDecode(res[1]);
						c++;
						break;

					case "ms":						//メッセージサーバーURL
						this.messageUrl = HttpUtility.UrlDecode(res[1]);
						c++;
						break;

					case "link":					//動画のリンクURL
						this.link = HttpUtility.UrlDecode(res[1]);
						c++;
						break;

					case "user_id":					//動画ユーザー
						this.userId = HttpUtility.UrlDecode(res[1]);
						c++;
						break;

					case "is_premium":				//動画ユーザーがプレミアムかどうか
						// Only the exact value "1" marks the user as premium.
						this.isPremium = res[1] == "1";
						break;

					case "closed":					//ログインしていない
						// Returning here skips the count check, so no exception is thrown and
						// fields parsed so far are kept.
						this.SetError(ErrorType.NotLogin);
						return;

					case "error":					//エラー
						this.SetError(res[1]);
						return;
				}
			}

			// Each recognised pair adds one, so five counted pairs pass this check.
			if(c != 5)
			{
				this.SetError(ErrorType.ParseError);
				throw new NicoParseException(this.ErrorMessage);
			}
		}

		/// <summary>動画IDを設定します。</summary>
		/// <param name="video_Id">設定する動画ID。</param>
		internal void SetVideoID(string video_Id)
		{
			// Parse never sets videoId; this is its only writer.
			this.videoId = video_Id;
		}

		/// <summary>文字列の作成</summary>
		/// <param name="sb">文字列を作成する<see cref="StringBuilder"/>。</param>
		internal override void BuildString(StringBuilder sb)
		{}

		#endregion メソッド
	}
}
