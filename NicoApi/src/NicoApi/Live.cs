/*
 * Wraps a live-broadcast service in two ways: one-shot HTTP calls (broadcast, publisher and
 * heartbeat info, owner comments, NG settings, free extension, past-log keys) and a long-lived TCP
 * comment connection. ReceiveChatAsync opens the socket, and ReadCallback then re-arms itself,
 * splitting the stream on null bytes into chat, thread and chat_result messages that raise events.
 * PostComment depends on the ticket and last comment number that ReadCallback records, and on a
 * post key fetched per block of 100 comments. _asyncState is shared by all of these: Idle allows a
 * new connection, Running lets events fire, and StopStream returns it to Idle. Debug methods
 * simulate the same events with no server.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace NicoApi
{

	/// <summary>
	/// ニコニコ生放送関連クラス
	/// </summary>
	public class Live : NicoBase, IDisposable
	{
		/// <summary>
		/// Set by ReceiveChatAsync and cleared by StopStream; PostComment and ReceiveLog do nothing
		/// while it is null.
		/// </summary>
		private LiveInfo _liveInfo;
		/// <summary>
		/// Supplies the token for PostOwnerComment; only SetPubInfo fills it, and StopStream clears
		/// it.
		/// </summary>
		private PubInfo _pubInfo;
		private TcpClient _tcpClient;
		private NetworkStream _networkStream;
		private AsyncState _asyncState;
		/// <summary>
		/// Receive buffer of _bufferSize bytes; an incomplete message is kept at its front between
		/// reads.
		/// </summary>
		private byte[] _buffer;
		/// <summary>
		/// Number of bytes at the start of _buffer that belong to a message not yet terminated by a
		/// null byte.
		/// </summary>
		private int _leftByte;
		/// <summary>
		/// Taken from the server's thread reply; PostComment sends nothing while it is null.
		/// </summary>
		private string _ticket;
		/// <summary>
		/// Comment block the cached _postkey was fetched for; a block spans 100 comment numbers.
		/// </summary>
		private int _blockNo;
		/// <summary>
		/// Highest comment number seen; it picks the post-key block and numbers debug comments.
		/// </summary>
		private int _lastCommentNo;
		private string _postkey;
		private string _sendComment;
		private string _sendCommand;
		/// <summary>
		/// Start point for the vpos of debug comments.
		/// </summary>
		private DateTime _connectedTime;

		/// <summary>
		/// ログイン情報なしでインスタンスを初期化します。
		/// </summary>
		public Live()
			: this(null, null)
		{
		}

		/// <summary>
		/// ログイン情報を指定してインスタンスを初期化します。
		/// </summary>
		/// <param name="mail">メールアドレス。</param>
		/// <param name="password">パスワード。</param>
		public Live(string mail, string password)
			: base(mail, password)
		{
		}

		/// <summary>
		/// 生放送情報を取得します。
		/// </summary>
		/// <param name="liveID">放送IDまたは放送URL。</param>
		/// <returns>生放送情報。</returns>
		public LiveInfo GetLiveInfo(string liveID)
		{
			// A value that yields no broadcast ID is reported as NotFound with no request made.
			liveID = GetLiveIdFromUrl(liveID);
			LiveInfo info = new LiveInfo();
			info.SetLiveID(liveID);
			if (liveID == null)
			{
				info.SetError(ErrorType.NotFound);
				return info;
			}

			try
			{
				string result = this.getResponseText(GETLIVE_URL + liveID);
				// An empty response counts as Limitation and a null one as ServerError; GetPubInfo
				// and GetHeartBeat treat both as Limitation.
				if (result == "")
				{
					info.SetError(ErrorType.Limitation);
				}
				else if (result == null)
				{
					info.SetError(ErrorType.ServerError);
				}
				else
				{
					info.TryParse(result);
				}
			}
			catch (NicoParseException)
			{
				// A parse failure is a ServerError; any other exception becomes Undefined, so the
				// method never throws.
				info.SetError(ErrorType.ServerError);
			}
			catch
			{
				info.SetError(ErrorType.Undefined);
			}
			return info;
		}

		/// <summary>
		/// 放送主向けの情報を取得します。
		/// </summary>
		/// <param name="liveID">放送IDまたは放送URL。</param>
		/// <returns>放送主向けの情報。</returns>
		public PubInfo GetPubInfo(string liveID)
		{
			liveID = GetLiveIdFromUrl(liveID);
			PubInfo info = new PubInfo();
			info.SetLiveID(liveID);
			if (liveID == null)
			{
				info.SetError(ErrorType.NotFound);
				return info;
			}

			try
			{
				string result = this.getResponseText(GETPUB_URL + liveID);
				if (string.IsNullOrEmpty(result))
				{
					info.SetError(ErrorType.Limitation);
				}
				else
				{
					info.TryParse(result);
				}
			}
			catch
			{
				info.SetError(ErrorType.Undefined);
			}
			return info;
		}

		/// <summary>
		/// 放送の状態を取得します。
		/// </summary>
		/// <param name="liveID">放送IDまたは放送URL。</param>
		/// <returns>放送の状態。</returns>
		public HeartBeat GetHeartBeat(string liveID)
		{
			liveID = GetLiveIdFromUrl(liveID);
			HeartBeat heartBeat = new HeartBeat();
			if (liveID == null)
			{
				heartBeat.SetError(ErrorType.NotFound);
				return heartBeat;
			}

			try
			{
				string result = this.getResponseText(GETHEARTBEAT_URL + liveID);
				if (string.IsNullOrEmpty(result))
				{
					heartBeat.SetError(ErrorType.Limitation);
				}
				else
				{
					heartBeat.TryParse(result);
				}
			}
			catch
			{
				heartBeat.SetError(ErrorType.Undefined);
			}
			return heartBeat;
		}

		/// <summary>
		/// コミュニティIDかどうかを調べます。
		/// </summary>
		public static bool IsCommunityId(string str)
		{
			return GetCommunityIdFromUrl(str) != null;
		}

		/// <summary>
		/// 放送IDかどうかを調べます。
		/// </summary>
		public static bool IsLiveId(string str)
		{
			return GetLiveIdFromUrl(str) != null;
		}

		/// <summary>
		/// ログイン状態を調べます。
		/// </summary>
		/// <returns>ログイン状態。</returns>
		public override LoginState TestLogin()
		{
			// Checks login by asking for one fixed broadcast: a Closed error counts as logged in,
			// ServerError as no access, and any other result, success included, as not logged in.
			LiveInfo info = GetLiveInfo("lv500");
			if (info.ErrorType == ErrorType.Closed)
			{
				return LoginState.LOGINED;
			}
			if (info.ErrorType == ErrorType.ServerError)
			{
				return LoginState.CANNOTACCESS;
			}
			return LoginState.NOT_LOGIN;
		}

		/// <summary>
		/// コミュニティのメンバーページにアクセスできるかどうかを調べます。
		/// </summary>
		/// <param name="communityID">コミュニティID。</param>
		/// <returns>アクセスできればtrue。</returns>
		public bool CanAccessCommunityMemberPage(string communityID)
		{
			// Requests member "1" of the community's member page.
			string url = string.Format("{0}{1}/1", COMMEMBER_URL, communityID);
			string result;
			try
			{
				result = this.getResponseText(url);
			}
			catch
			{
				return false;
			}

			if (result != null)
			{
				// True only when the page comes back containing this not-found message; a null
				// response, a thrown request or a page without the text all give false.
				Regex regex = new Regex("指定のメンバーは存在しません。");
				Match match = regex.Match(result);
				if (match.Success)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// コミュニティのメンバーページからユーザー名を取得します。
		/// </summary>
		/// <param name="userID">ユーザーID。</param>
		/// <param name="communityID">コミュニティID。</param>
		/// <returns>ユーザー名。取得できなければnull。</returns>
		public string GetUserName(string userID, string communityID)
		{
			string url = string.Format("{0}{1}/{2}", COMMEMBER_URL, communityID, userID);
			// Unlike CanAccessCommunityMemberPage, exceptions from getResponseText are not caught
			// here and reach the caller.
			string result = this.getResponseText(url);
			if (result != null)
			{
				// Takes the first bold text inside a paragraph with this exact class and style;
				// markup that differs in any way yields null.
				string pattern = "<p class=\"TXT12\" style=\"margin-top:2px;\"><strong>([^<>]+)</strong></p>";
				Regex regex = new Regex(pattern);
				Match match = regex.Match(result);
				if (match.Success)
				{
					return match.Groups[1].Value;
				}
			}
			return null;
		}

		/// <summary>
		/// 放送主コメントを送信します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <param name="message">コメント。</param>
		/// <param name="command">コマンド。</param>
		/// <returns>送信に成功したかどうか。</returns>
		public bool PostOwnerComment(string liveId, string message, string command)
		{
			return PostOwnerComment(liveId, message, command, null);
		}

		/// <summary>
		/// 名前付きで放送主コメントを送信します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <param name="message">コメント。</param>
		/// <param name="command">コマンド。</param>
		/// <param name="name">名前。nullなら名前なし。</param>
		/// <returns>送信に成功したかどうか。</returns>
		public bool PostOwnerComment(string liveId, string message, string command, string name)
		{
			HttpWebResponse response = null;
			StreamReader reader = null;
			bool success = false;
			// Needs SetPubInfo to have been called since the last StopStream, because the token
			// comes from _pubInfo.
			if (_pubInfo == null)
			{
				return false;
			}

			try
			{
				message = HttpUtility.UrlEncode(message);
				command = HttpUtility.UrlEncode(command);
				string param;
				if (name == null)
				{
					// Body, command and name are URL-encoded first; name is left out when null,
					// and the post is always marked 184.
					param = string.Format("body={0}&mail={1}&is184=true&token={2}",
						message, command, _pubInfo.Token);
				}
				else
				{
					name = HttpUtility.UrlEncode(name);
					param = string.Format("body={0}&mail={1}&name={2}&is184=true&token={3}",
						message, command, name, _pubInfo.Token);
				}
				byte[] postDataBytes = Encoding.UTF8.GetBytes(param);

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(POST_OWNER_URL + liveId);
				request.Method = "POST";
				request.Referer = "http://live.nicovideo.jp/console.swf?090810";
				request.ContentType = "application/x-www-form-urlencoded";
				request.UserAgent = "nwhois";
				request.ContentLength = postDataBytes.Length;
				request.Timeout = _timeout;
				request.CookieContainer = _cookies;

				Stream requestStream = request.GetRequestStream();
				requestStream.Write(postDataBytes, 0, postDataBytes.Length);
				requestStream.Close();

				response = (HttpWebResponse)request.GetResponse();
				reader = new StreamReader(response.GetResponseStream());
				string result = reader.ReadToEnd();
				// Succeeds only when the whole body is exactly "status=ok"; a WebException also
				// gives false, but other exceptions are not caught.
				success = result.Equals("status=ok");
			}
			catch (WebException)
			{
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				if (response != null)
				{
					response.Close();
				}
			}
			return success;
		}

		/// <summary>
		/// NG設定のコマンドを送信します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <param name="mode">操作。</param>
		/// <param name="source">対象文字列。</param>
		/// <param name="type">NGの種類。</param>
		/// <returns>サーバーの応答。失敗したらnull。</returns>
		public string SendNGCommand(string liveId, NgClient.MODE mode, string source, NgClient.TYPE type)
		{
			// A null source is sent as an empty value; mode and type go out as their enum member
			// names.
			if (source == null)
			{
				source = "";
			}
			string par = string.Format("video={0}&mode={1}&source={2}&type={3}",
				liveId, mode.ToString(), HttpUtility.UrlEncode(source), type.ToString());
			string url = NGCOMMAND_URL + par;
			try
			{
				return this.getResponseText(url);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// NG設定の一覧を取得します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <returns>NG設定の一覧。</returns>
		public NgClient[] GetNGList(string liveId)
		{
			// Lists NG entries with the get mode and an empty source; the COMMAND type only fills
			// the required parameter, and a failed request passes null to CreateNgClients.
			string result = SendNGCommand(liveId, NgClient.MODE.@get, "", NgClient.TYPE.COMMAND);
			return NgClient.CreateNgClients(result);
		}

		/// <summary>
		/// 無料延長の申請用パラメータを取得します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <returns>申請用パラメータ。無料延長できなければnull。</returns>
		public string GetFreeExtendCode(string liveId)
		{
			XmlDocument saleList = getSaleList(liveId);
			try
			{
				// Proceeds only when the root getsalelist element has status "ok"; a missing
				// status attribute throws and ends in null.
				if (saleList != null && saleList["getsalelist"] != null
					&& saleList["getsalelist"].Attributes["status"].Value == "ok")
				{
					foreach (XmlNode item in saleList["getsalelist"].SelectNodes("item"))
					{
						// Matches an entry whose child item element reads "freeextend"; if the
						// PubInfo lookup then fails, the loop moves on to later entries and may
						// return null.
						if (item["item"].InnerText == "freeextend")
						{
							string code = HttpUtility.UrlEncode(item["code"].InnerText);
							PubInfo pubInfo = GetPubInfo(liveId);
							if (!pubInfo.HasError)
							{
								// The result is already a form-encoded body, so FreeExtend can
								// post it unchanged.
								return string.Format("num={0}&v={1}&item=freeextend&code={2}&token={3}",
									item["num"].InnerText, liveId, code, pubInfo.Token);
							}
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// 販売アイテムの一覧を取得します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <returns>販売アイテムの一覧。失敗したらnull。</returns>
		private XmlDocument getSaleList(string liveId)
		{
			string result;
			try
			{
				// A failed request or a response that is not valid XML both give null, so callers
				// check only for null.
				result = this.getResponseText(GETSALELIST_URL + liveId);
			}
			catch
			{
				return null;
			}

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(result);
				return doc;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// 無料延長を申請します。
		/// </summary>
		/// <param name="liveId">放送ID。</param>
		/// <param name="code">GetFreeExtendCodeで取得した申請用パラメータ。</param>
		/// <returns>申請に成功したかどうか。</returns>
		public bool FreeExtend(string liveId, string code)
		{
			HttpWebResponse response = null;
			StreamReader reader = null;
			bool success = false;
			try
			{
				// The code string is posted as-is, so it must already be URL-encoded as
				// GetFreeExtendCode builds it.
				string param = code;
				byte[] postDataBytes = Encoding.UTF8.GetBytes(param);

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(USEPOINT_URL);
				request.Method = "POST";
				request.Referer = CONSOL_URL + liveId;
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = postDataBytes.Length;
				request.Timeout = _timeout;
				request.CookieContainer = _cookies;

				Stream requestStream = request.GetRequestStream();
				requestStream.Write(postDataBytes, 0, postDataBytes.Length);
				requestStream.Close();

				response = (HttpWebResponse)request.GetResponse();
				reader = new StreamReader(response.GetResponseStream());
				string result = reader.ReadToEnd();
				// Success here is a substring test for status="ok", while PostOwnerComment needs
				// an exact match.
				success = result.Contains("status=\"ok\"");
			}
			catch (WebException)
			{
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				if (response != null)
				{
					response.Close();
				}
			}
			return success;
		}

		/// <summary>
		/// 過去ログ取得用のキーを取得します。
		/// </summary>
		/// <param name="thread">スレッドID。</param>
		/// <returns>キー。取得できなければnull。</returns>
		public string GetWayBackKey(string thread)
		{
			try
			{
				string url = WAYBACKKEY_URL + thread;
				// Uses a 3-second timeout, the same limit ReceiveLog puts on its connection.
				string result = this.getResponseText(url, 3000);
				if (result != null)
				{
					// Only a response holding exactly one '=' gives a key: "k=v" returns "v",
					// while no '=' or more than one returns null.
					string[] parts = result.Split('=');
					if (parts.Length == 2)
					{
						return parts[1];
					}
				}
			}
			catch
			{
			}
			return null;
		}

		#region comment viewer

		/// <summary>
		/// 過去ログ受信イベント
		/// </summary>
		[Serializable()]
		public class ChatLogReceiveEventArgs : EventArgs
		{
			private readonly Chat[] chats;
		
			/// <summary>
			/// 過去ログ受信イベントの引数となるインスタンスを初期化します。
			/// </summary>
			/// <param name="chats">受信したコメント。</param>
			public ChatLogReceiveEventArgs(Chat[] chats)
			{
				this.chats = chats;
			}

			/// <summary>
			/// 受信したコメントを取得します。
			/// </summary>
			public Chat[] Chats { get { return chats; } }
		}
		
		/// <summary>
		/// 過去ログを受信したときに呼ばれます。
		/// 非同期で呼ばれるため、デリゲートの処理場所に注意してください。
		/// </summary>
		public event EventHandler<ChatLogReceiveEventArgs> ReceiveLogChat;

		/// <summary>
		/// Stops a second ReceiveLog from starting while one is running; the finally block resets
		/// it on every exit path.
		/// </summary>
		private bool _loadLogs = false;


		/// <summary>
		/// 過去ログを非同期で取得します。
		/// </summary>
		/// <param name="when">このタイムスタンプ以前のコメントを取得します。</param>
		/// <param name="resFrom">取得するコメントの数。正数は先頭から、負数は末尾から数えます。ただし、取得数はリモート側で制限されます。</param>
		public void ReceiveLog(DateTime when, int resFrom)
		{
			LiveInfo liveInfo = this._liveInfo;
			// Runs synchronously on the caller's thread and returns at once if no live connection
			// info is set or a log load is already under way.
			if (liveInfo == null || this._loadLogs) return;
			this._loadLogs = true;

			List<Chat> chats = new List<Chat>(1000);
			TcpClient client = null;

			try
			{
				string key = GetWayBackKey(liveInfo.ThreadId);
				if (key != null)
				{
					// Set once the 3-second wait has expired so that a late connect callback skips
					// signalling the disposed wait handle.
					bool timeouted = false;
					using (ManualResetEvent waitHandler = new ManualResetEvent(false))
					{
						client = new TcpClient();
						client.SendTimeout = 3000;
						client.ReceiveTimeout = 3000;
						AsyncCallback callback =
							delegate(IAsyncResult ar)
							{
								try
								{
									if (!timeouted)
									{
										// Signals before EndConnect, so a failed connect still
										// wakes the waiter; the failure then shows up when
										// GetStream is called.
										waitHandler.Set();
										TcpClient tmpClient = (TcpClient)ar.AsyncState;
										tmpClient.EndConnect(ar);
									}
								}
								catch
								{
									//取得をやめた後や、接続できなかったとき
								}
							};
						client.BeginConnect(liveInfo.MessageServerAddress,
														liveInfo.MessageServerPort,
														callback,
														client
														);
						// Each cancel check returns early; the finally block still closes the
						// client, and no event is raised.
						if (_asyncState != AsyncState.Running)
						{
							//cancel
							return;
						}

						if (!waitHandler.WaitOne(3000, false))
						{
							timeouted = true;
							throw new Exception("過去ログ取得：コネクションタイムアウト");
						}

						if (_asyncState != AsyncState.Running)
						{
							//cancel
							return;
						}
					}

					using (NetworkStream stream = client.GetStream())
					{
						string xml
									 = "<thread thread=\"{0}\" res_from=\"{1}\" version=\"20061206\" when=\"{2}\" waybackkey=\"{3}\" user_id=\"{4}\" />";
						string tichetXml
							= string.Format(xml, liveInfo.ThreadId, resFrom, Utility.DateTimeToUnixTime(when), key, liveInfo.UserId);
						// Like every message on this protocol, the request ends with a null byte.
						byte[] postDataBytes =
							Encoding.UTF8.GetBytes(tichetXml + '\0');
						stream.Write(postDataBytes, 0, postDataBytes.Length);

						// Holds one message at most 4098 bytes long; a longer one is cut there and
						// the rest is read as the next message.
						byte[] buffer = new byte[1024 * 4 + 2];
						int lastRes = 0;
						while (stream.CanRead)
						{
							if (_asyncState != AsyncState.Running)
							{
								//cancel
								return;
							}

							// Reads one byte at a time until a null byte or end of stream, so each
							// pass yields one complete message.
							int b = stream.ReadByte();
							if (b == -1) break;

							int j = 0;
							while (b != 0 && b != -1 && j < buffer.Length)
							{
								buffer[j] = (byte)b;
								j++;
								b = stream.ReadByte();
							}
							string tmp = Encoding.UTF8.GetString(buffer, 0, j);
							if (tmp.StartsWith("<chat"))
							{
								Chat chat = null;
								try
								{
									chat = new Chat(tmp);
								}
								catch (Exception)
								{
									chat = null;
								}

								// A chat that fails to parse is skipped, and the loop keeps
								// reading.
								if (chat == null) continue;
								
								chats.Add(chat);

								//最終コメントまで受信したら抜ける
								if (chat.No == lastRes) break;
								continue;
							}
							if (tmp.StartsWith("<thread"))
							{
								ThreadHeader thread = new ThreadHeader(tmp);
								lastRes = thread.LastRes;
								// A thread header with last_res 0 ends reading, and the resulting
								// empty array is still delivered through the event.
								if (lastRes == 0)
								{ //コメント数が無いから終了。
									break;
								}
								continue;
							}
						}
					}
				}
			}
			catch (IOException)
			{
				//接続が強制的に切断された場合も無視する。
			}
			catch (Exception)
			{
			}
			finally
			{
				if (client != null)
				{
					client.Close();
				}
				_loadLogs = false;
			}

			// The event fires only if the comment connection is still Running after the logs are
			// read.
			if (_asyncState != AsyncState.Running)
			{//cancel
				return;
			}
			OnReceiveLogChat(chats.ToArray());
		}

		/// <summary>
		/// 非同期で過去ログイベントを発生させます。
		/// </summary>
		/// <remarks>派生クラスで別スレッドでイベントを発生させたいときはオーバーライドします。もしくは処理場所をよく確認してください。</remarks>
		/// <param name="chats">受信したコメント。</param>
		protected virtual void OnReceiveLogChat(Chat[] chats)
		{
			// Raised on the thread that ran ReceiveLog, and only while the comment connection is
			// Running.
			if (ReceiveLogChat != null && _asyncState == AsyncState.Running)
			{
				ReceiveLogChat(this, new ChatLogReceiveEventArgs(chats));
			}
		}

		/// <summary>
		/// デバッグ用の非同期モードに入ります。
		/// </summary>
		public void StartDebugMode()
		{
			// Goes to Running without opening a socket, so debug posts can raise events;
			// OnConnectServer(0) runs on the thread pool.
			this._connectedTime = DateTime.Now;
			_lastCommentNo = 1;
			_asyncState = AsyncState.Running;
		
			System.Threading.ThreadPool.QueueUserWorkItem(
				new WaitCallback(
					delegate(object obj)
					{
						this.OnConnectServer(0);
					}
				)
			);
			
		}

		/// <summary>
		/// デバッグ用のコメント送信です。
		/// 注：WayBackモードでサーバーに投げたコメントを、この関数で送ってはいけません。
		/// </summary>
		public void PostDebugComment(string comment, string command, string userId, bool isPremium)
		{
			// vpos counts hundredths of a second since StartDebugMode, and each debug comment
			// takes the next number after _lastCommentNo.
			int vpos = this.getCurrentVpos(_connectedTime);
			bool is184 = false;
			if (!string.IsNullOrEmpty(command))
			{
				is184 = command.Contains("184");
			}
			// 184 is inferred from the command text; premium is 1 or 0.
			Chat chat = new NicoApi.Chat(is184, isPremium ? 1 : 0, DateTime.Now, command, comment, ++_lastCommentNo, "0", userId, vpos);
			ChatResult result = new ChatResult();
			result.Comment = comment;
			result.Command = command;
			result.No = chat.No;
			result.Status = 0;
			result.Thread = 0;

			// ReceiveChat and then ReceiveChatResult (status 0) fire in that order on a pool
			// thread; ReceiveChat fires only while Running.
			System.Threading.ThreadPool.QueueUserWorkItem(
				new WaitCallback(
					delegate(object obj)
					{
						this.OnReceiveChat(chat);
						this.OnReceiveChatResult(result);
					}
				)
			);
		}

		/// <summary>
		/// デバッグ用のコメント送信です。
		/// 注：WayBackモードでサーバーに投げたコメントを、この関数で送ってはいけません。
		/// </summary>
		public void PostDebugOwnerComment(string comment, string command, string userId)
		{
			int vpos = this.getCurrentVpos(_connectedTime);
			bool is184 = false;
			if (!string.IsNullOrEmpty(command))
			{
				is184 = command.Contains("184");
			}
			// Uses 3 where PostDebugComment passes the premium flag, and raises no chat result.
			Chat chat = new NicoApi.Chat(is184, 3, DateTime.Now, command, comment, ++_lastCommentNo, "0", userId, vpos);

			System.Threading.ThreadPool.QueueUserWorkItem(
				new WaitCallback(
					delegate(object obj)
					{
						this.OnReceiveChat(chat);
					}
				)
			);
		}
		
		#endregion

		/// <summary>
		/// 非同期のサーバー受信コメント。
		/// </summary>
		public event EventHandler<ChatReceiveEventArgs> ReceiveChat;

		/// <summary>
		/// サーバー接続時に呼ばれるイベント。
		/// </summary>
		public event EventHandler<ConnectServerEventArgs> ConnectServer;

		/// <summary>
		/// 非同期エラー。
		/// </summary>
		public event EventHandler<ConnectionErrorEventArgs> ConnectionError;

		/// <summary>
		/// コメント送信結果が返ってきた時に呼ばれるメソッド。
		/// </summary>
		public event EventHandler<ChatResultReceiveEventArgs> ReceiveChatResult;


		/// <summary>
		/// Results of posted comments waiting for a chat_result, in send order; PostComment
		/// enqueues and ReadCallback dequeues.
		/// </summary>
		private System.Collections.Generic.Queue<ChatResult> _sendingQueue = new System.Collections.Generic.Queue<ChatResult>();

		/// <summary>
		/// 受信開始。
		/// </summary>
		/// <param name="liveInfo">生放送情報。</param>
		/// <param name="from">何番目のコメントからか。</param>
		/// <returns>成功したかどうか。</returns>
		public bool ReceiveChatAsync(LiveInfo liveInfo, int from)
		{
			// Works only from Idle with a valid LiveInfo, so StopStream must run before a second
			// connection.
			if (_asyncState != AsyncState.Idle || liveInfo == null || liveInfo.HasError)
			{
				return false;
			}

			// Resets all per-connection state, so a post key, ticket or partial message from an
			// earlier session is not reused.
			_blockNo = 0;
			_postkey = null;
			_liveInfo = liveInfo;
			_sendComment = null;
			_sendCommand = null;
			_leftByte = 0;

			_sendingQueue.Clear();

			_connectedTime = DateTime.Now;
			_asyncState = AsyncState.Running;

			_ticket = null;

			string requestXml
									= "<thread thread=\"{0}\" res_from=\"{1}\" version=\"20061206\" />\0";
			// The thread request asks for comments starting at res_from and, like the other
			// messages, ends with a null byte.
			string request
						= string.Format(requestXml, liveInfo.ThreadId, from);
			byte[] postDataBytes =
						Encoding.UTF8.GetBytes(request);

			try
			{
				// Connects synchronously; any failure here or while starting I/O runs StopStream
				// and raises ConnectionError, and the method returns false.
				_tcpClient = new TcpClient(liveInfo.MessageServerAddress
																		, liveInfo.MessageServerPort);
				_tcpClient.SendTimeout = 3000;
				_networkStream = _tcpClient.GetStream();

				_buffer = new byte[_bufferSize];
				// The write and the first read start together; replies come into ReadCallback,
				// which keeps re-arming the read.
				_networkStream.BeginWrite(postDataBytes, 0, postDataBytes.Length
														, new AsyncCallback(WriteRequestCallBack), _networkStream);
				_networkStream.BeginRead(_buffer, 0, _bufferSize
														, new AsyncCallback(ReadCallback), _networkStream);
				return true;
			}
			catch (Exception ex)
			{
				StopStream();
				OnConnectionError(ex);
				return false;
			}
		}

		/// <summary>
		/// 放送主コメント送信用の情報を設定します。
		/// </summary>
		/// <param name="pubInfo">放送IDから取れるデータ</param>
		public void SetPubInfo(PubInfo pubInfo)
		{
			this._pubInfo = pubInfo;
		}

		/// <summary>
		/// ストリームの停止
		/// </summary>
		public void StopStream()
		{
			// Does nothing unless Running; otherwise it closes the socket, drops the live and
			// publisher info and goes back to Idle, after which pending callbacks find a null
			// stream or a non-Running state.
			if (_asyncState == AsyncState.Running)
			{
				if (_networkStream != null)
				{
					_networkStream.Close();
					_networkStream = null;
				}
				if (_tcpClient != null)
				{
					_tcpClient.Close();
					_tcpClient = null;
				}
				_liveInfo = null;
				_pubInfo = null;
				_asyncState = AsyncState.Idle;
			}
		}

		/// <summary>
		/// コメントを書き込みます。
		/// </summary>
		/// <remarks>
		/// 送信が終わった際、OnReceiveChatResult()に送信結果が返ってきます。
		/// </remarks>
		/// <param name="comment">コメント。</param>
		/// <param name="command">コマンド。</param>
		public void PostComment(string comment, string command)
		{
			// Comments longer than 60 characters are dropped silently with no result event, as is
			// any call made while disconnected.
			if (_asyncState != AsyncState.Running || _liveInfo == null
				|| comment.Length > 60
				)
			{
				return;
			}

			// The result keeps the unsanitized text, so a resend after a post-key error sanitizes
			// it again from the original.
			ChatResult result = new ChatResult();
			result.Comment = comment;
			result.Command = command;

			comment = _liveInfo.Sanitizing(comment);
			command = _liveInfo.Sanitizing(command);

			_sendComment = comment;
			_sendCommand = command;

			// Nothing is sent until the thread reply has supplied a ticket.
			if (_ticket != null)
			{
				// Each post key covers 100 comment numbers: with last comment 198 the block is
				// 199/100 = 1, and with 199 it becomes 200/100 = 2, which fetches a new key.
				int blockno = (_lastCommentNo + 1) / 100;
				if (_postkey == null || blockno != _blockNo)
				{
					_blockNo = blockno;
					_postkey = getPostKey(_liveInfo.ThreadId, _blockNo.ToString());
				}
				// Without a usable post key the comment is dropped, and nothing is queued.
				if (!string.IsNullOrEmpty(this._postkey))
				{
					//送ったコメントだけ結果を待つ
					lock (_sendingQueue)
					{
						// Queued before writing so that a fast chat_result always finds a matching
						// entry.
						_sendingQueue.Enqueue(result);
					}
					this.sendComment(_networkStream, comment, command,
																_ticket, _postkey, _liveInfo);
				}
			}
		}

		/// <summary>
		/// ポストキーを取ってきます。
		/// </summary>
		/// <param name="threadId"></param>
		/// <param name="blockno"></param>
		/// <returns></returns>
		private string getPostKey(string threadId, string blockno)
		{
			string par = string.Format("thread={0}&block_no={1}",
																	threadId,
																	blockno);
			string url = GETLIVEPOSTKEY_URL + par;
			string result;
			try
			{
				result = this.getResponseText(url);
			}
			catch
			{
				return null;
			}
			if (result != null
				&& result.StartsWith("postkey=")
				)
			{
				// Returns everything after the first '=' of a response beginning with "postkey=";
				// any other response or a failed request gives null.
				return result.Substring(result.IndexOf('=') + 1);
			}
			return null;
		}

		/// <summary>
		/// サーバーにコメントを送信します。
		/// </summary>
		/// <param name="networkStream"></param>
		/// <param name="comment"></param>
		/// <param name="command"></param>
		/// <param name="ticket"></param>
		/// <param name="postKey"></param>
		/// <param name="info"></param>
		private void sendComment(NetworkStream networkStream,
															string comment, string command,
															string ticket, string postKey,
															LiveInfo info)
		{
			byte[] request
								= this.makeSendCommandXML(comment, command, ticket, postKey, info);
			// A stream that cannot write drops the comment, and its queued result then stays
			// unmatched.
			if (networkStream.CanWrite)
			{
				try
				{
					networkStream.BeginWrite(request, 0, request.Length, new AsyncCallback(WriteRequestCallBack), networkStream);
				}
				catch (Exception ex)
				{
					this.StopStream();
					this.OnConnectionError(ex);
				}
			}
		}

		/// <summary>
		/// コメント送信用XMLを作ります。
		/// </summary>
		/// <param name="comment">コメント。</param>
		/// <param name="command">コマンド。</param>
		/// <param name="ticket">チケット。</param>
		/// <param name="postKey">ポストキー。</param>
		/// <param name="info">生放送情報。</param>
		/// <returns>コメント送信用XML</returns>
		private byte[] makeSendCommandXML(string comment,
																		string command,
																		string ticket,
																		string postKey,
																		LiveInfo info)
		{
			// The mail attribute always starts with a space before the command, and the message
			// ends with a null byte.
			string requestXml
									= "<chat thread=\"{0}\" ticket=\"{1}\" vpos=\"{2}\" postkey=\"{3}\" mail=\" {4}\" user_id=\"{5}\" premium=\"{6}\">{7}</chat>\0";
			string request
						= string.Format(requestXml, info.ThreadId, ticket,
									this.getCurrentVpos(info.LocalStartTime).ToString(),
									postKey,
									command, info.UserId, info.IsPremium,
									comment.Replace("\r\n", "\n")
									);
			byte[] postDataBytes =
						Encoding.UTF8.GetBytes(request);
			return postDataBytes;
		}

		/// <summary>
		/// VPOSを計算します。
		/// </summary>
		/// <param name="startTime">放送開始時間。</param>
		/// <returns></returns>
		private int getCurrentVpos(DateTime startTime)
		{
			// vpos is in hundredths of a second: 12.34 seconds after startTime gives 12340 / 10 =
			// 1234.
			int result = (int)((DateTime.Now - startTime).TotalMilliseconds / 10d);
			return result;
		}

		/// <summary>
		/// 接続を維持するための短いメッセージを送信します。
		/// </summary>
		/// <returns>送信結果。</returns>
		public bool PostKeepAliveMessage()
		{
			byte[] keepAlive = Encoding.UTF8.GetBytes("<keepAlive />\0");
			if (_networkStream != null && _networkStream.CanWrite)
			{
				try
				{
					// Writes synchronously, unlike comment posts; any exception or a missing
					// stream returns false.
					_networkStream.Write(keepAlive, 0, keepAlive.Length);
					return true;
				}
				catch (Exception)
				{
				}
			}
			return false;
		}

		/// <summary>
		/// 送信直後のコールバックメソッド。
		/// </summary>
		protected virtual void WriteRequestCallBack(IAsyncResult ar)
		{
			try
			{
				// Ends the write on the current _networkStream field; if StopStream has already
				// cleared it, the resulting exception calls StopStream again, which then does
				// nothing.
				_networkStream.EndWrite(ar);
			}
			catch (Exception ex)
			{
				StopStream();
				OnConnectionError(ex);
			}
		}

		/// <summary>
		/// 読み込みコールバック。
		/// </summary>
		/// <param name="ar">非同期操作の結果。</param>
		protected virtual void ReadCallback(IAsyncResult ar)
		{
			try
			{
				if (_networkStream != null && _networkStream.CanRead
					&& _asyncState == AsyncState.Running)
				{
					// Start of the next unparsed message within _buffer.
					int partLen = 0; //語句ごとの長さ（配列終端性のために必要）
					int received = _networkStream.EndRead(ar);
					if (received == 0)
					{ //サーバーが接続を閉じた(放送終了など)
						throw new IOException("コメントサーバーとの接続が切れました。");
					}
					// Scans the leftover bytes plus the new ones. For example, 10 leftover bytes
					// and 100 received give 110 bytes to split on null bytes.
					int readLength = Math.Min(received + _leftByte, _bufferSize);

					for (int i = 0; i < readLength; i++)
					{
						if (_buffer[i] == 0)
						{
							string tmp = Encoding.UTF8.GetString(_buffer, partLen,
																									i - partLen);
							partLen = i + 1;

							if (tmp.StartsWith("<chat") && tmp.EndsWith("</chat>"))
							{
								try
								{
									Chat chat = new Chat(tmp);
									//最後に送られたコメント数を調べる
									_lastCommentNo = chat.No;
									this.OnReceiveChat(chat);
								}
								catch
								{
								}
								continue;
							}

							if (tmp.StartsWith("<thread") && tmp.EndsWith("/>"))
							{
								// The thread reply supplies the ticket that PostComment requires
								// and the starting comment number.
								this._ticket = this.getMessageTicket(tmp);
								int lastRes = this.getLastRes(tmp);
								//最後に送られたコメント数を調べる。これは初期化処理
								_lastCommentNo = lastRes;
								this.OnConnectServer(lastRes); //コネクションサーバーに対する流れるコメントの返事
								continue;
							}

							if (tmp.StartsWith("<chat_result") && tmp.EndsWith("/>"))
							{ //<chat_result thread="65567932" status="0" no="152"/>
								// Results are matched to queued posts by order alone, not by
								// comment number.
								if (_sendingQueue.Count > 0)
								{
									ChatResult result;
									lock (_sendingQueue)
									{
										result = _sendingQueue.Dequeue();
									}
									result.Parse(tmp);

									// Status 4 discards the cached post key and reposts through
									// PostComment, which queues a new entry and fetches a fresh
									// key.
									if (result.Status == 4)
									{ //ポストキーエラーなので取り直して再送信
										_postkey = null;
										this.PostComment(result.Comment, result.Command);
									}
									else
									{
										this.OnReceiveChatResult(result);
									}
								}
							}
						}
					}
					// Continuing the example, if the last null byte is at index 89, partLen is 90
					// and the 20 trailing bytes move to the front, where the next read appends
					// after them.
					if (partLen != readLength)
					{//全部読み込みきってたらいいけど
						_leftByte = readLength - partLen;
						Array.Copy(_buffer, partLen, _buffer, 0, _leftByte);
					}
					else
					{
						_leftByte = 0;
					}
					if (_networkStream != null && _networkStream.CanRead)
					{
						// The next read fills _buffer after the carried bytes, so a message split
						// across reads is joined before parsing.
						_networkStream.BeginRead(_buffer, _leftByte,
												_bufferSize - _leftByte,
												new AsyncCallback(ReadCallback),
												ar);
					}
				}
			}
			catch (Exception ex)
			{
				StopStream();
				OnConnectionError(ex);
			}
		}
	
		/// <summary>
		/// 最後に送られたコメント数を調べるメソッド。
		/// 初期化処理。
		/// </summary>
		/// <param name="threadXml">接続コメント。</param>
		/// <returns>最後に送られたコメント数。</returns>
		private int getLastRes(string threadXml)
		{
			string pattern = "last_res=\"(?<last>\\d+)\"";
			Match match = Regex.Match(threadXml, pattern);
			if (match.Success)
			{
				// A thread reply without last_res counts as 0 comments.
				return int.Parse(match.Groups["last"].Value);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// コメント送信結果を返します。
		/// </summary>
		/// <param name="result">サーバーから送られてくるコメント送信結果。</param>
		/// <returns>ステータスコード。送信に成功したらゼロ。</returns>
		private int getSendMessageStatus(string result)
		{
			string pattern = "status=\"(?<status>\\d+)\"";
			Match match = Regex.Match(result, pattern);
			if (match.Success)
			{
				try
				{
					return int.Parse(match.Groups["status"].Value);
				}
				catch (ArgumentException)
				{
				}
			}
			//取得できなかったのでその他エラーとする
			return 5;
		}

		/// <summary>
		/// 送信チケットを取ってくるメソッド。
		/// </summary>
		/// <param name="threadXml">接続時のレスポンス。</param>
		/// <returns>送信チケット。</returns>
		private string getMessageTicket(string threadXml)
		{
			string pattern = "ticket=\"(?<ticket>[^\"]+)\"";
			Match match = Regex.Match(threadXml, pattern);
			if (match.Success)
			{
				return match.Groups["ticket"].Value;
			}
			else
			{
				// Without a ticket match the field stays null, and PostComment will not send.
				return null;
			}
		}

		/// <summary>
		/// ReceiveChatイベントを発生させます。
		/// </summary>
		/// <param name="chat">受信コメント。</param>
		protected virtual void OnReceiveChat(Chat chat)
		{
			// Chat events are dropped once the state leaves Running; connect, error and result
			// events are raised whatever the state.
			if (ReceiveChat != null && _asyncState == AsyncState.Running)
			{
				ReceiveChat(this, new ChatReceiveEventArgs(chat));
			}
		}

		/// <summary>
		/// サーバー接続完了時に呼ばれる関数です。
		/// </summary>
		/// <param name="lastRes">最後に投下されたレス番。</param>
		protected virtual void OnConnectServer(int lastRes)
		{
			if (ConnectServer != null)
			{
				ConnectServer(this, new ConnectServerEventArgs(lastRes));
			}
		}

		/// <summary>
		/// ストリームエラー
		/// </summary>
		/// <param name="ex">例外。</param>
		protected virtual void OnConnectionError(Exception ex)
		{
			if (ConnectionError != null)
			{
				ConnectionError(this, new ConnectionErrorEventArgs(ex));
			}
		}

		/// <summary>
		/// コメント送信結果を返すメソッド。
		/// </summary>
		/// <param name="result">コメント送信結果。</param>
		protected virtual void OnReceiveChatResult(ChatResult result)
		{
			if (ReceiveChatResult != null)
			{
				ReceiveChatResult(this, new ChatResultReceiveEventArgs(result));
			}
		}

		
		/// <summary>
		/// リソースを解放します。
		/// </summary>
		public void Dispose()
		{
			// Only closes the comment connection through StopStream; it does not stop a ReceiveLog
			// already in progress.
			this.StopStream();
		}


	}
}
