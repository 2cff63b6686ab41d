/*
 * Carries download progress as immutable event data: bytes read, total bytes and an optional file
 * name, which the two-argument constructor leaves null.
 */
using System;

namespace NicoApi
{
	public class DownloadEventArgs : EventArgs
	{
		private readonly long readByte;
		private readonly long totalByte;
		private readonly string fileName;
		public DownloadEventArgs(long readByte, long totalByte)
			:this(readByte,totalByte,null)
		{
		}
		public DownloadEventArgs(long readByte, long totalByte, string fileName)
		{
			this.readByte = readByte;
			this.totalByte = totalByte;
			this.fileName = fileName;
		}
		public long ReadByte
		{
			get { return readByte; }
		}
		public long TotalByte
		{
			get { return totalByte; }
		}
		public string FileName
		{
			get { return fileName;}
		}
		/// <summary>
		/// Only exact equality counts, so 1024 of 1024 is complete, but a read count past the total
		/// is not.
		/// </summary>
		public bool Complete
		{
			get { return (readByte == totalByte);}
		}
	}
}
