namespace GameFrameWork.MelneVel
{
	/// <summary>
	/// A byte buffer of exactly the length InitStream asks for, written and read big-endian through
	/// a SocketByte: a frame being built, or the bytes of one read from the socket.
	/// </summary>
	public class SocketStream
	{
		private SocketByte _bytes;

		public void InitStream(int length)
		{
			_bytes = new SocketByte(length);
		}

		public byte[] srcBuf
		{
			get { return _bytes.srcBuf; }
		}

		/// <summary>Where the next write or read goes; after a read from the socket, the bytes read.</summary>
		public int position
		{
			get { return _bytes.position; }
			set { _bytes.position = value; }
		}

		/// <summary>The bytes written.</summary>
		public int Length
		{
			get { return _bytes.realLength; }
		}

		public void WriteInt(int value)
		{
			_bytes.WriteInt(value);
		}

		public void WriteByte(byte value)
		{
			_bytes.WriteByte(value);
		}

		/// <summary>Copies data from dataPos to its end in at startIndex.</summary>
		public void CopyIn(byte[] data, int startIndex, int dataPos)
		{
			_bytes.CopyIn(data, startIndex, data.Length - dataPos, dataPos);
		}

		public string ReadString(int length)
		{
			return _bytes.ReadString(length);
		}
	}
}
