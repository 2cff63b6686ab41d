/*
 * Holds the watch count, comment count and ticket from a heartbeat XML reply, and can write them
 * back out as XML. The string Parse loads the text and hands its heartbeat element to the node
 * Parse, which both constructors with an argument reach. Every parse failure first records
 * ErrorType.ParseError through SetError and then throws. BuildString chooses, by HasError, between
 * a bare failed element and the full ok element.
 */
using System;
using System.Text;
using System.Xml;

namespace NicoApi
{
	public class HeartBeat : NicoData
	{
		private int watchCount;
		private int commentCount;
		private int freeSlotNum;
		private string ticket;
		
		public int WatchCount
		{
			get { return watchCount; }
			set { watchCount = value; }
		}

		public int CommentCount
		{
			get { return commentCount; }
			set { commentCount = value; }
		}

		public int FreeSlotNum
		{
			get { return freeSlotNum; }
			set { freeSlotNum = value; }
		}

		public string Ticket
		{
			get { return ticket; }
			set { ticket = value; }
		}

		public HeartBeat() { }
		public HeartBeat(string xml)
			: this()
		{
			Parse(xml);
		}

		public HeartBeat(XmlNode xml)
			: this()
		{
			Parse(xml);
		}

		internal override void Parse(string str)
		{
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(str);
			}
			catch (XmlException e)
			{
				SetError(ErrorType.ParseError);
				throw new NicoParseException("ハートビートの解析に失敗しました。XMLに問題があります。", e);
			}

			// The name indexer yields null when the document root is not heartbeat, and the node
			// overload then rejects that with ArgumentNullException.
			Parse(xmlDoc["heartbeat"]);			
		}

		internal void Parse(XmlNode node)
		{
			if (node == null)
			{
				SetError(ErrorType.ParseError);
				throw new ArgumentNullException("XmlNodeがNullです。");
			}

			if (!node.Name.Equals("heartbeat"))
			{
				SetError(ErrorType.ParseError);
				throw new NicoParseException("ハートビートの解析に失敗しました。heartbeat以外のXMLノードが選択されました。");
			}

			try
			{
				// A missing status attribute or child element makes its indexer return null, so
				// the NullReferenceException handler turns that into a NicoParseException.
				if (node.Attributes["status"].Value == "ok")
				{
					watchCount = int.Parse(node["watchCount"].InnerText);
					commentCount = int.Parse(node["commentCount"].InnerText);
					ticket = node["ticket"].InnerText;
				}
				else
				{
					// Any status other than ok records the error code text instead of throwing and
					// leaves the counts and ticket as they were.
					SetError(node["error"]["code"].InnerText);
				}
			}
			catch(FormatException e)
			{
				SetError(ErrorType.ParseError);
				throw new NicoParseException("ハートビートの解析中にフォーマットエラーが発生しました。",e);
			}
			catch (NullReferenceException e)
			{
				SetError(ErrorType.ParseError);
				throw new NicoParseException("ハートビートの解析中にフォーマットエラーが発生しました。",e);
			}
		}

		internal override void BuildString(StringBuilder sb)
		{
			sb.Append("<heartbeat  status=");
			// In an error state only the self-closing failed element is written, so no counts
			// appear.
			if (HasError)
			{
				sb.Append("\"failed\" />");
				return;
			}

			sb.Append("\"ok\"><watchCount>");
			sb.Append(watchCount.ToString());
			sb.Append("</watchCount><commentCount>");
			sb.Append(commentCount.ToString());
			sb.Append("</commentCount><freeSlotNum>");
			sb.Append(freeSlotNum.ToString());
			sb.Append("</freeSlotNum><ticket>");
			sb.Append(ticket);
			sb.Append("</ticket></heartbeat>");
		}
	}
}
