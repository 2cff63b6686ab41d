/*
 * Holds the reply to a posted chat, with no, status and thread parsed from the chat_result XML.
 */
using System.Xml;

namespace NicoApi
{
	public class ChatResult
	{
		private int _no;
		private int _status;
		private int _thread;
		private string _comment;
		private string _command;

		public int No
		{
			get { return _no; }
			internal set { _no = value; }
		}
		public int Status
		{
			get { return _status; }
			internal set { _status = value; }
		}
		public int Thread
		{
			get { return _thread; }
			internal set { _thread = value; }
		}
		public string Comment
		{
			get { return _comment; }
			internal set { _comment = value; }
		}
		public string Command
		{
			get { return _command; }
			internal set { _command = value; }
		}

		internal void Parse(string xml)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				_no = Utility.SelectInt(doc, "chat_result/@no", 0);
				// A missing status attribute and any load failure both give 5.
				_status = Utility.SelectInt(doc, "chat_result/@status", 5);
				_thread = Utility.SelectInt(doc, "chat_result/@thread", 0);
			}
			catch
			{
				_status = 5;
			}

		}


	}
}
