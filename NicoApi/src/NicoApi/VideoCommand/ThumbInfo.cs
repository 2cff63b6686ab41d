/*
 * Reads a nicovideo_thumb_response XML reply into read-only video details: id, title, description,
 * URLs, last comment, length, counters, tags and first retrieval date. The string Parse rejects
 * null, loads the XML and passes the root element to the node Parse. That overload checks the
 * element name and status before reading the fields of the root's first child. Failures record
 * ErrorType.ParseError through SetError before throwing, while a status other than ok only records
 * the error code.
 */
using System;
using System.Text;
using System.Xml;

namespace NicoApi
{
	public class ThumbInfo : NicoData
	{
		private string videoId;
		private string title;
		private string description;
		private string thumbUrl;
		private string watchUrl;
		private string lastRes;
		private int length;
		private int view;
		private int comment;
		private int mylist;
		private string[] tags;
		private DateTime retrievedDate;

		#region プロパティ
		public string VideoId
		{
			get { return videoId; }
		}
		public string Title
		{
			get { return title; }
		}
		public string Description
		{
			get { return description; }
		}
		public string ThumbUrl
		{
			get { return thumbUrl; }
		}
		public string WatchUrl
		{
			get { return watchUrl; }
		}
		public string LastRes
		{
			get { return lastRes; }
		}
		public int Length
		{
			get { return length; }
		}
		public string StrLength
		{
			get
			{
				// Length is in seconds and is split into two-digit minutes and seconds, so 125
				// gives 02:05. From 6000 seconds up the minute part grows past two digits, so 6000
				// gives 100:00.
				int min = length / 60;
				int sec = length % 60;
				return min.ToString("00") + ":" + sec.ToString("00");
			}
		}
		public int View
		{
			get { return view; }
		}
		public int Comment
		{
			get { return comment; }
		}
		public int Mylist
		{
			get { return mylist; }
		}
		public string[] Tags
		{
			get { return tags; }
		}
		public DateTime RetrievedDate
		{
			get { return retrievedDate; }
		}
		#endregion

		internal ThumbInfo()
		{
		}
		internal ThumbInfo(string msg)
		{
			Parse(msg);
		}

		internal override void Parse(string str)
		{
			if (str == null)
			{
				throw new NicoParseException("解析に失敗しました。解析対象がnullです。");
			}

			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(str);
			}
			catch (XmlException e)
			{
				SetError(ErrorType.ParseError);
				throw new NicoParseException("解析に失敗しました。XMLに問題があります。", e);
			}

			Parse(xmlDoc["nicovideo_thumb_response"]);
		}

		internal void Parse(XmlNode root)
		{
			if (root == null)
			{
				SetError(ErrorType.ParseError);
				throw new ArgumentNullException("XmlNodeがNullです。");
			}

			if (!root.Name.Equals("nicovideo_thumb_response"))
			{
				SetError(ErrorType.ParseError);
				throw new NicoParseException("解析に失敗しました。nicovideo_thumb_response以外のXMLノードが選択されました。");
			}

			try
			{
				if (root.Attributes["status"].Value == "ok")
				{
					// Only the root's first child is read, so every detail element must sit under
					// it rather than directly under the root.
					XmlNode tnode = root.FirstChild;
					videoId = tnode["video_id"].InnerText;
					title = tnode["title"].InnerText;
					description = tnode["description"].InnerText;
					thumbUrl = tnode["thumbnail_url"].InnerText;
					watchUrl = tnode["watch_url"].InnerText;
					lastRes = tnode["last_res_body"].InnerText;
					length = ParseTime(tnode["length"].InnerText);
					view = int.Parse(tnode["view_counter"].InnerText);
					comment = int.Parse(tnode["comment_num"].InnerText);
					mylist = int.Parse(tnode["mylist_counter"].InnerText);
					tags = ParseTags(tnode["tags"]);
					retrievedDate = DateTime.Parse(tnode["first_retrieve"].InnerText);
				}
				else
				{
					SetError(root["error"]["code"].InnerText);
				}

			}
			catch (NullReferenceException ex)
			{
				// A missing element makes its indexer return null and lands here; the message is
				// taken from ErrorMessage after SetError has run.
				SetError(ErrorType.ParseError);
				throw new NicoParseException(ErrorMessage, ex);
			}


		}

		internal override void BuildString(StringBuilder sb)
		{
		}

		#region 補助メソッド
		private string[] ParseTags(XmlNode tags)
		{
			// Each child node of tags becomes one entry, in document order, so an empty tags
			// element gives an empty array.
			string[] Tags = new string[tags.ChildNodes.Count];
			for (int i = 0; i < Tags.Length; ++i)
			{
				Tags[i] = tags.ChildNodes[i].InnerText;
			}
			return Tags;
		}
		#endregion
	}
}
