/*
 * Wraps a video site's HTTP endpoints: a video ID or URL is resolved to a VideoInfo, whose thread
 * ID and message URL are then used to fetch or post comments as XML, and whose video URL is used
 * to save the video file. Every request shares the base class's cookie container, so a logged-in
 * session carries across calls. Downloads run either blocking or as a chain of BeginGetResponse
 * and BeginRead callbacks, and asyncState allows one download per instance at a time. Both paths
 * write to an "incomplete_" temp file beside the target, then move it to the final name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Web;
using System.Net.Cache;

namespace NicoApi
{
	public class SmileVideo : NicoBase, IDisposable
	{
		/// <summary>
		/// Set to Running by either download path, back to Idle when a download ends or aborts, and
		/// to Canceling by CancelDownload so the next read callback stops the chain.
		/// </summary>
		private AsyncState asyncState;

		public SmileVideo() : base() { }
		public SmileVideo(string mail, string password) : base(mail, password) { }

		/// <summary>
		/// ビデオの情報を取得する。
		/// </summary>
		/// <param name="videoID">取得する動画のID</param>
		/// <returns>ビデオの情報を含むオブジェクト</returns>
		public VideoInfo GetVideoInfo(string videoID)
		{
			return GetVideoInfo(videoID, false);
		}

		public VideoInfo GetVideoInfo(string videoID, bool ecoMode)
		{
			// Accepts a bare ID or a URL; null means no ID could be found, which is reported as
			// NotFound rather than thrown.
			videoID = GetVideoIdFromUrl(videoID);
			VideoInfo info = new VideoInfo();
			if (videoID == null)
			{
				info.SetError(ErrorType.NotFound);
				return info;
			}
			
			try
			{
				info.SetVideoID(videoID);
				string res = getResponseText(GETFLV_URL + videoID + (ecoMode ? "?eco=1" : ""));
				info.TryParse(res);
			}
			catch
			{
				// Any network or parse exception becomes an Undefined error, so callers check
				// HasError instead of catching.
				info.SetError(ErrorType.Undefined);
			}
			return info;
		}

		/// <summary>
		/// スマイルビデオのコメントを指定したVideoIDで取得する。
		/// </summary>
		/// <param name="videoId">ビデオID</param>
		/// <param name="from">コメント取得開始位置</param>
		/// <returns>成功すればXML、失敗すればnull</returns>
		public string GetCommentXml(string videoId, int from)
		{
			// Resolving the ID costs its own request, so reuse a VideoInfo when fetching
			// repeatedly.
			VideoInfo info = GetVideoInfo(videoId);
			return GetCommentXml(info, from);
		}

		/// <summary>
		/// スマイルビデオのコメントを指定した動画情報で取得する。
		/// </summary>
		/// <param name="videoInfo">ビデオ情報</param>
		/// <param name="from">コメント取得開始位置</param>
		/// <returns>成功すればXML、失敗すればnull</returns>
		public string GetCommentXml(VideoInfo videoInfo, int from)
		{
			if (videoInfo.HasError)
			{
				return null;
			}
			// from is concatenated in before Format runs, so only thread remains a placeholder;
			// from 100 and ThreadId 123 give <thread res_from="100" version="20061206"
			// thread="123" />.
			string postData = string.Format(
				"<thread res_from=\"" + from.ToString() + "\" version=\"20061206\" thread=\"{0}\" />",
				videoInfo.ThreadId);

			return sendPostData(postData, videoInfo.MessageUrl);
		}
		public string GetCommentXml(VideoInfo videoInfo, string threadKey, bool force184, int from)
		{
			if (videoInfo.HasError)
			{
				return null;
			}
			// When false the force_184 attribute is omitted entirely rather than written as 0.
			string force184String = force184 ? " force_184=\"1\"" : "";
			string postData = string.Format(
				"<thread res_from=\"" + from.ToString() + "\" version=\"20061206\" thread=\"{0}\" user_id=\"{1}\" threadkey=\"{2}\"{3} />",
				videoInfo.ThreadId, videoInfo.UserId, threadKey, force184String);

			return sendPostData(postData, videoInfo.MessageUrl);
		}

		public string PostMessage(VideoInfo vi, string message, string mail, int vpos, string ticket, string postkey)
		{
			if (vi.HasError)
			{
				return null;
			}
			// premium is written only for premium accounts; mail and message pass through
			// Sanitizing, while the other values are inserted as given.
			string premium = vi.IsPremium ? " premium = \"1\"" : "";
			//threadId, vpos, mail, ticket, userId, postkey, premium, message
			string postData = string.Format(
				"<chat thread=\"{0}\" vpos=\"{1}\" mail=\"{2}\" ticket=\"{3}\" user_id=\"{4}\" postkey=\"{5}\"{6}>{7}</chat>",
				vi.ThreadId, vpos, vi.Sanitizing(mail), ticket, vi.UserId, postkey, premium, vi.Sanitizing(message));
			return sendPostData(postData, vi.MessageUrl);
		}

		private string sendPostData(string postData, string url)
		{
			// ContentLength must be the UTF-8 byte count, not the string length, because non-ASCII
			// comment text takes several bytes per character.
			byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(postData);
			string result = null;
			try
			{
				//リクエスト
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.Method = "POST";
				req.ContentType = "text/xml";
				req.ContentLength = postBytes.Length;
				req.Timeout = DEFAULT_TIMEOUT;
				// Shares the session cookies, so posts and fetches run as the logged-in user.
				req.CookieContainer = _cookies;

				using (Stream requestStream = req.GetRequestStream())
				{
					requestStream.Write(postBytes, 0, postBytes.Length);
				}

				using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
				{
					using (StreamReader reader = new StreamReader(res.GetResponseStream()))
					{
						result = reader.ReadToEnd();
					}
				}
			}
			catch
			{
			}
			// Every failure in the request or the read is swallowed, so null is the only failure
			// signal callers of the comment and post methods receive.
			return result;
		}

		public Chat[] GetChats(string videoId, int from)
		{
			VideoInfo info = GetVideoInfo(videoId);
			return GetChats(info, from);
		}

		public Chat[] GetChats(VideoInfo videoInfo, int from)
		{
			string commentXml = GetCommentXml(videoInfo, from);
			if (commentXml == null)
			{
				return null;
			}
			XmlDocument msgDoc = new XmlDocument();
			// Malformed response XML makes LoadXml throw out of this method; only per-chat
			// failures below are skipped.
			msgDoc.LoadXml(commentXml);

			XmlNodeList commentList = msgDoc.GetElementsByTagName("chat");
			Queue<Chat> queue = new Queue<Chat>();
			foreach (XmlNode node in commentList)
			{
				Chat chat;
				// A chat element that Chat cannot parse is dropped, so the array can be shorter
				// than the number of chat elements.
				try
				{
					chat = new Chat(node);
					queue.Enqueue(chat);
				}
				catch (NicoParseException)
				{
					continue;
				}
			}

			// Chats keep document order, and a reply with no chat elements yields an empty array,
			// not null.
			return queue.ToArray();
		}

		public ThumbInfo GetThumbInfo(string videoID)
		{
			videoID = GetVideoIdFromUrl(videoID);
			if (videoID == null)
			{
				// Unlike GetVideoInfo, an unrecognised ID throws here, while a failed request
				// returns null.
				throw new ArgumentException("IDが無効です。","videoID");
			}
			string url = THUMB_URL + videoID;
			string responseText;
			try
			{
				responseText = getResponseText(url);
			}
			catch
			{
				return null;
			}
			ThumbInfo info = new ThumbInfo();
			info.TryParse(responseText);
			return info;
		}

		public string GetThreadKey(string threadId)
		{
			try
			{
				// Returns the raw response body unparsed; null means the request threw.
				return getResponseText(THREADKEY_URL + threadId);
			}
			catch
			{
			}
			return null;
		}

		public string GetPostKey(string threadId, string blockno)
		{
			// threadId 123 and blockno 1 give thread=123&yugi=&block_no=1, with yugi always sent
			// empty.
			string parameter = string.Format("thread={0}&yugi=&block_no={1}", threadId, blockno);
			string url = GETVIDEOPOSTKEY_URL + parameter;

			string response;
			try
			{

				response = getResponseText(url);
			}
			catch
			{
				return null;
			}

			// A reply of postkey=abc yields abc; any reply without that prefix gives null.
			if (response != null && response.StartsWith("postkey="))
			{
				return response.Substring(response.IndexOf('=') + 1);
			}
			return null;
		}

		public static bool IsSmileVideoId(string str)
		{
			if (GetVideoIdFromUrl(str) == null)
			{
				return false;
			}
			return true;
		}

		public override LoginState TestLogin()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#region IDisposable メンバ

		public void Dispose()
		{
			// Only requests cancellation of a running async download and does not wait; the read
			// callback does the cleanup.
			CancelDownload();
		}

		#endregion

		#region 動画DLイベント初期化
		/// <summary>
		/// Raised only by the async path, on whichever thread runs the completing callback.
		/// </summary>
		public event EventHandler<DownloadEventArgs> DownLoadStart;
		public event EventHandler<DownloadEventArgs> DownLoadProgress;
		public event EventHandler<DownloadEventArgs> DownloadEnd;
		#endregion

		/// <summary>
		/// 動画をダウンロードする。
		/// </summary>
		/// <param name="videoId">ダウンロードする動画のID</param>
		/// <param name="fileName">保存先のフルパス</param>
		/// <returns>保存先のファイルの絶対パス</returns>
		public string DownloadVideo(string videoId, string fileName)
		{
			return DownloadVideo(videoId, fileName, false);
		}

		public string DownloadVideo(string videoId, string fileName, bool ecoMode)
		{
			VideoInfo info = GetVideoInfo(videoId, ecoMode);
			return DownloadVideo(info, fileName);
		}

		/// <summary>
		/// 動画をダウンロードする。
		/// </summary>
		/// <param name="videoInfo">ダウンロードする動画情報</param>
		/// <param name="fileName">保存先のフルパス</param>
		/// <returns>保存先のファイルの絶対パス</returns>
		public string DownloadVideo(VideoInfo videoInfo, string fileName)
		{
			// Shares the async guard, so a blocking download returns null while an async one runs.
			if (asyncState != AsyncState.Idle)
			{
				return null;
			}
			if (videoInfo.HasError)
			{
				return null;
			}
			asyncState = AsyncState.Running;

			HttpWebRequest req = null;
			HttpWebResponse res = null;
			BinaryReader reader = null;
			FileStream fs = null;

			// For fileName C:\v\a and VideoType 'm', savePath is C:\v\a.mp4 and the temp file is
			// C:\v\incomplete_a.mp4.
			string extention = getVideoExtention(videoInfo);
			string savePath = fileName + extention;
			string tempName = Path.Combine(Path.GetDirectoryName(savePath), "incomplete_" + Path.GetFileName(savePath));

			try
			{
				//動画ページにアクセス
				accessSite(videoInfo.WatchUrl);

				//リクエストを作成
				req = (HttpWebRequest)WebRequest.Create(videoInfo.VideoUrl);
				// Uses the configurable _timeout, not the DEFAULT_TIMEOUT used for comment posts.
				req.Timeout = _timeout;
				req.CookieContainer = _cookies;
				res = (HttpWebResponse)req.GetResponse();
				reader = new BinaryReader(res.GetResponseStream());

				//出力先ファイル作成
				fs = new FileStream(tempName, FileMode.Create);
				// ContentLength sizes both the preallocated file and the single ReadBytes call.
				long fileSize = res.ContentLength;
				fs.SetLength(fileSize);
				//すべて読み込んで書き出す(ファイルサイズ分のメモリが必要になる)
				fs.Write(reader.ReadBytes((int)fileSize), 0, (int)fileSize);

				// The stream must be closed before tempToSaveFile moves the file; the second Close
				// in finally has no further effect.
				fs.Close();

				return tempToSaveFile(fileName, extention, tempName);
			}
			finally
			{
				if (fs != null) { fs.Close(); }
				if (reader != null) { reader.Close(); }
				if (res != null) { res.Close(); }
				// After success the temp file has already been moved, so this delete only clears a
				// partial file; exceptions still reach the caller.
				File.Delete(tempName);
				asyncState = AsyncState.Idle;
			}
		}

		/// <summary>
		/// Carries one async download through its callbacks; stateObject holds the HttpWebRequest
		/// until the response arrives, then the response stream.
		/// </summary>
		class AsyncStateObject
		{
			public object stateObject;
			public FileStream saveStream;
			public string tempFileName;
			public string fileName;
			public string extention;
			public long totalBytes;
			public long readBytes;
			public byte[] buffer;
			public AsyncStateObject()
			{
				totalBytes = 0;
				readBytes = 0;
			}
		}

		/// <summary>
		/// 動画を非同期ダウンロードする。
		/// </summary>
		/// <param name="videoId">ダウンロードする動画のID</param>
		/// <param name="fileName">保存先のフルパス</param>
		public bool DownloadVideoAsync(string videoId, string fileName)
		{
			return DownloadVideoAsync(videoId, fileName, false);
		}

		public bool DownloadVideoAsync(string videoId, string fileName, bool ecoMode)
		{
			// Checked before GetVideoInfo so a busy instance skips the lookup request; the
			// overload it calls checks again.
			if (asyncState != AsyncState.Idle) return false;

			VideoInfo info = GetVideoInfo(videoId, ecoMode);
			return DownloadVideoAsync(info, fileName);
		}

		/// <summary>
		/// 動画を非同期ダウンロードする。
		/// </summary>
		/// <param name="videoInfo">ダウンロードする動画情報</param>
		/// <param name="fileName">保存先のフルパス</param>
		public bool DownloadVideoAsync(VideoInfo videoInfo, string fileName)
		{
			if (asyncState != AsyncState.Idle)
			{
				return false;
			}
			if (videoInfo.HasError)
			{
				return false;
			}
			asyncState = AsyncState.Running;

			AsyncStateObject aso = new AsyncStateObject();
			aso.extention = getVideoExtention(videoInfo);
			aso.fileName = fileName;
			aso.tempFileName = Path.Combine(Path.GetDirectoryName(fileName + aso.extention), "incomplete_" + Path.GetFileName(fileName + aso.extention));

			try
			{
				accessSite(videoInfo.WatchUrl);

				//リクエストを作成
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(videoInfo.VideoUrl);
				req.Timeout = _timeout;
				req.CookieContainer = _cookies;
				// The request travels in the state object so ResponseCallback can call
				// EndGetResponse on it.
				aso.stateObject = req;

				//リクエストをサーバーへ送り、応答を受信する非同期処理を開始する
				req.BeginGetResponse(new AsyncCallback(ResponseCallback), aso);
			}
			catch
			{
				asyncState = AsyncState.Idle;
				// Only synchronous failures land here; failures after this point are reported
				// through DownloadEnd with a null file name instead.
				throw;
			}
			// true means started, not finished; only DownloadEnd reports completion.
			return true;
		}

		private void ResponseCallback(IAsyncResult ar)
		{
			AsyncStateObject aso = (AsyncStateObject)ar.AsyncState;
			try
			{
				WebRequest req = (WebRequest)aso.stateObject;
				WebResponse res = req.EndGetResponse(ar);
				Stream resStream = res.GetResponseStream();

				aso.stateObject = resStream;
				aso.totalBytes = res.ContentLength;

				//出力先ファイル作成
				aso.saveStream = new FileStream(aso.tempFileName, FileMode.Create);
				aso.saveStream.SetLength(aso.totalBytes);

				//バイトデータの受信場所を初期化する
				aso.buffer = new byte[_bufferSize];

				OnDownloadStart(aso.totalBytes);

				//レスポンスのストリームから非同期に読み取り、バッファに格納する
				resStream.BeginRead(aso.buffer, 0, _bufferSize, new AsyncCallback(ReadCallback), aso);
			}
			catch (Exception ex)
			{
				//エラーの応答も閉じる
				WebException webException = ex as WebException;
				// A WebException can carry an error response, which is closed so its connection is
				// released.
				if (webException != null && webException.Response != null) { webException.Response.Close(); }
				abortDownload(aso);
			}
		}

		private void ReadCallback(IAsyncResult ar)
		{
			AsyncStateObject aso = (AsyncStateObject)ar.AsyncState;
			Stream resStream = (Stream)aso.stateObject;

			//ストリームの非同期読み取り終了
			int responseSize;
			try
			{
				responseSize = resStream.EndRead(ar);
			}
			catch
			{
				abortDownload(aso);
				return;
			}

			//ダウンロードバイト数を更新する
			aso.readBytes += responseSize;
			// A zero-byte read marks the end of the stream; any positive count is written and the
			// chain continues.
			if (responseSize > 0)
			{
				//読み取ったバイトをstreamに出力する
				aso.saveStream.Write(aso.buffer, 0, responseSize);

				OnDownloadProgress(aso.readBytes, aso.totalBytes);
				// Cancellation is seen only here, between reads, so the current chunk is written
				// before abortDownload discards the partial file.
				if (asyncState == AsyncState.Running)
				{
					//再びストリームから読み取り、バッファに格納する
					resStream.BeginRead(aso.buffer, 0, _bufferSize, new AsyncCallback(ReadCallback), aso);
				}
				else
				{
					//閉じる
					abortDownload(aso);
				}
			}
			else
			{
				//閉じる
				resStream.Close();
				// The file must be closed before the move, and the guard returns to Idle before
				// DownloadEnd so a handler can start another download.
				aso.saveStream.Close();
				string resultName = tempToSaveFile(aso.fileName, aso.extention, aso.tempFileName);
				asyncState = AsyncState.Idle;
				OnDownloadEnd(aso.readBytes, aso.totalBytes, resultName);
			}
		}
		protected virtual void OnDownloadStart(long totalByte)
		{
			if (DownLoadStart != null)
			{
				DownLoadStart(this, new DownloadEventArgs(0, totalByte));
			}
		}

		protected virtual void OnDownloadProgress(long readByte, long totalByte)
		{
			if (DownLoadProgress != null)
			{
				DownLoadProgress(this, new DownloadEventArgs(readByte, totalByte));
			}
		}

		protected virtual void OnDownloadEnd(long readByte, long totalByte, string fileName)
		{
			if (DownloadEnd != null)
			{
				DownloadEnd(this, new DownloadEventArgs(readByte, totalByte, fileName));
			}
		}

		/// <summary>
		/// 中止または失敗した非同期ダウンロードを閉じ、ファイル名なしで終了イベントを発生させます。
		/// </summary>
		private void abortDownload(AsyncStateObject aso)
		{
			// If the failure came before the response arrived, stateObject is still the request,
			// so only a stream gets closed.
			if (aso.stateObject is Stream) { ((Stream)aso.stateObject).Close(); }
			if (aso.saveStream != null)
			{
				aso.saveStream.Close();
				// The temp file exists only once saveStream was created, so deletion is tied to
				// that check.
				File.Delete(aso.tempFileName);
			}
			asyncState = AsyncState.Idle;
			// A null file name is how subscribers tell an abort or failure apart from success.
			OnDownloadEnd(aso.readBytes, aso.totalBytes, null);
		}

		public void CancelDownload()
		{
			// Calling while idle does nothing; abortDownload later returns the state to Idle.
			if (asyncState == AsyncState.Running)
			{
				asyncState = AsyncState.Canceling;
			}
		}

		#region 補助メソッド
		private string getVideoExtention(VideoInfo vi)
		{
			char type = vi.VideoType;
			switch (type)
			{
				case 'm': return ".mp4";
				case 's': return ".swf";
				case 'v': return ".flv";
				// Unknown types still download, saved with the .unk extension.
				default: return ".unk";
			}
		}

		private string makeAlternativeFileName(string name, string extention)
		{
			string result = name + extention;
			int count = 1;
			//同名既にファイルが存在すれば連番にする
			if (File.Exists(result))
			{
				// Numbering starts at 1: with a.mp4 taken, a(1).mp4 is tried, then a(2).mp4, until
				// a free name is found.
				do
				{
					result = string.Format("{0}({1}){2}", name, count++, extention);
				} while (File.Exists(result));
			}

			return result;
		}

		private string tempToSaveFile(string fileName, string extention, string tempName)
		{
			string savePath = fileName + extention;
			// An existing target is deleted first, so a download normally replaces it; the
			// numbered name is used only if the file still exists after the delete.
			File.Delete(savePath);
			if (!File.Exists(savePath))
			{
				//同名ファイルが無ければそのままコピー
				File.Move(tempName, savePath);
			}
			else
			{
				//同名ファイルが存在すれば代替ファイル名作成してコピー
				savePath = makeAlternativeFileName(fileName, extention);
				File.Move(tempName, savePath);
			}
			File.Delete(tempName);
			FileInfo fi = new FileInfo(savePath);
			// Returns the absolute path even when fileName was relative.
			return fi.FullName;
		}


		#endregion
	}
}
