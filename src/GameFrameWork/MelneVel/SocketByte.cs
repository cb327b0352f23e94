/*
 * Byte buffer with one read/write cursor that stores numbers in big-endian order, used to build
 * and slice socket packets. Writes go in at _pos and raise _realLength, the end of valid data;
 * reads are checked against _realLength and move _pos forward. CopyIn is the only member that
 * replaces the backing array with a larger one. Short numeric reads share one scratch array, so
 * their bytes are only good until the next read.
 */
using System;


namespace GameFrameWork.MelneVel
{
	public class SocketByte
	{
		/// <summary>
		/// Made on first use; GetData hands out this 10-byte array for every non-string read
		/// shorter than 10 bytes instead of allocating.
		/// </summary>
		public byte[] tempByte{
			get{ 
				if(_tempByte == null){
					_tempByte = new byte[10];
				}
				return _tempByte;
			}
		}
		private byte[] _tempByte;
		private byte[] _buf;
		private int _pos;
		private int _maxSize;
		/// <summary>
		/// Count of valid bytes from index 0; reads may not pass it, while _maxSize is the array
		/// capacity.
		/// </summary>
		private int _realLength;
		public SocketByte(int size = 4096)
		{
			_maxSize = size;
			_buf = new byte[_maxSize];
			_pos = 0;
			_realLength = 0;
		}
		public byte[] srcBuf
		{
			get {return _buf;}
		}

		/// <summary>
		/// The setter does no checks, so callers can rewind or skip; later reads still check
		/// against realLength.
		/// </summary>
		public int position
		{
			get{return _pos;}
			set{_pos = value;}
		}

		public int maxSize
		{
			get{return _maxSize;}
		}
		
		public int realLength
		{
			get{return _realLength;}
		}

		/// <summary>
		/// Swaps pairs from both ends toward the middle and stops when the indices meet, e.g.
		/// length 4 swaps 0 with 3 and 1 with 2. Because it reverses the whole array, the Read
		/// methods find their bytes at the end of the 10-byte scratch array.
		/// </summary>
		public void ArrayReverse (byte[] bytes) {
			int length = bytes.Length;
			byte tempByte;
			for (int i = 0; i < length; ++i) {
				if (i >= length - i - 1) {
					break;
				}
				tempByte = bytes[i];
				bytes[i] = bytes[length - i - 1];
				bytes[length - i - 1] = tempByte;
			}
		}

		/**
		 * 增加实际长度
		 */
		private void AddRealLength (int length) {
			// The check runs after the bytes are already stored in _buf. Past _buf's end the array
			// write itself throws first, so this exception fires only when _maxSize was raised
			// without growing the real data. The written bytes end at _pos, so a write over data
			// already counted does not add to it.
			length = Math.Max(_realLength, _pos);
			if (length > _maxSize) {
				throw (new Exception("SetRealLength 设置长度超过最大上限"));
			}
			_realLength = length;
		}

		/// <summary>
		/// Only the cursor and length are reset; old bytes stay in _buf until overwritten.
		/// </summary>
		public void Clear () {
			_pos = 0;
			_realLength = 0;
		}

		/// <summary>
		/// Copies bytesLength bytes from dataBytes at dataPos into this buffer at startIndex and
		/// leaves the cursor just past them; a null source is ignored.
		/// </summary>
		public void CopyIn (byte[] dataBytes, int startIndex, int bytesLength, int dataPos) {
			if (dataBytes == null) { 
				return;
			}
			// Growth happens only when the copy would run past the array; the first _realLength
			// bytes are carried over. For example a 4096-byte buffer given 100 bytes at index 4050
			// grows to 4150.
			int needLen = Math.Max(startIndex + bytesLength, _maxSize);
			if(needLen > _maxSize){
				_maxSize = needLen;
				byte[] newBuf = new byte[_maxSize];
				System.Buffer.BlockCopy(_buf, 0, newBuf, 0, _realLength);
				_buf = newBuf;
				_realLength = needLen;
			}

			System.Buffer.BlockCopy(dataBytes, dataPos, _buf, startIndex, bytesLength);
			_pos = startIndex + bytesLength;
			if (_realLength < _pos) {
				_realLength = _pos;
			}
		}

		/// <summary>
		/// Non-string reads under 10 bytes get the shared tempByte, so the result is overwritten by
		/// the next such read; strings get a fresh array of exactly len bytes, because UTF-8
		/// decoding reads the whole array.
		/// </summary>
		private byte[] GetData (int pos, int len, bool isString = false) {
			if (pos + len > _realLength) {
				throw (new Exception("GetData 读取越界"));
			}
			byte[] tmpByte;
			
			if (len < 10 && isString == false) {
				tmpByte = tempByte;
			} else {
				tmpByte = new byte[len];
			}
			System.Buffer.BlockCopy(_buf, pos, tmpByte, 0, len);
			return tmpByte;
		}

		public short ReadShort () {
			int len = 2;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadShort 读取越界"));
			}
			byte[] temp_byte = GetData(_pos, len);

			_pos += len;
			
			// Wire data is big-endian. On a little-endian host the whole 10-byte scratch array is
			// reversed, so the 2 read bytes land swapped at indices 8 and 9, which is why the
			// value is read at Length - len.
			if (BitConverter.IsLittleEndian) {
				ArrayReverse(temp_byte);
				return BitConverter.ToInt16(temp_byte, temp_byte.Length - len);
			}
			return BitConverter.ToInt16(temp_byte, 0);
		}

		public float ReadFloat () {
			int len = 4;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadFloat 读取越界"));
			}
			byte[] temp_byte = GetData(_pos, len);

			_pos += len;

			if (BitConverter.IsLittleEndian) {
				ArrayReverse(temp_byte);
				return BitConverter.ToSingle(temp_byte, temp_byte.Length - len);
			}
			return BitConverter.ToSingle(temp_byte, 0);
		}

		public int ReadInt () {
			int len = 4;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadInt 读取越界"));
			}
			byte[] temp_byte = GetData(_pos, len);

			_pos += len;
			
			if (BitConverter.IsLittleEndian) {
				ArrayReverse(temp_byte);
				return BitConverter.ToInt32(temp_byte, temp_byte.Length - len);
			}
			return BitConverter.ToInt32(temp_byte, 0);
		}

		public long ReadLong () {
			int len = 8;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadLong 读取越界"));
			}
			byte[] temp_byte = GetData(_pos, len);
			_pos += len;
			
			// Same reversal as ReadShort; the 8 bytes end up at indices 2 to 9.
			if (BitConverter.IsLittleEndian) {
				ArrayReverse(temp_byte);
				return BitConverter.ToInt64(temp_byte, temp_byte.Length - len);
			}
			return BitConverter.ToInt64(temp_byte, 0);
		}

		public double ReadDouble () {
			int len = 8;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadDouble 读取越界"));
			}
			byte[] temp_byte = GetData(_pos, len);

			_pos += len;
			
			if (BitConverter.IsLittleEndian) {
				ArrayReverse(temp_byte);
				return BitConverter.ToDouble(temp_byte, temp_byte.Length - len);
			}
			return BitConverter.ToDouble(temp_byte, 0);
		}

		public sbyte ReadSByte () {
			
			// The byte is reinterpreted as signed, so 255 reads as -1.
			return (sbyte)ReadByte();
		}

		public byte ReadByte () {
			int len = 1;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadSByte 读取越界"));
			}
			byte value = _buf[_pos];

			_pos += len;
			
			return value;
		}

		public bool ReadBoolean () {
			int len = 1;
			if (_pos + len > _realLength) {
				throw (new Exception("ReadBoolean 读取越界"));
			}

			byte[] temp_byte = GetData(_pos, len);
			_pos += len;
			
			// Any nonzero byte reads as true.
			return BitConverter.ToBoolean(temp_byte, 0);
		}

		/// <summary>
		/// len is a byte count, not a character count; no length prefix is read here.
		/// </summary>
		public string ReadString (int len) {
			if (_pos + len > _realLength) {
				throw (new Exception("ReadString 读取越界"));
			}

			byte[] temp_byte = GetData(_pos, len, true);

			_pos += len;

			return System.Text.Encoding.UTF8.GetString(temp_byte);
		}

		public void WriteShort (short shortValue) {
			byte[] temp_byte = BitConverter.GetBytes(shortValue);
			// Reversed on little-endian hosts so the buffer holds big-endian order, as the Read
			// methods expect.
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(temp_byte);
			}
			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}
		
		public void WriteFloat (float floatValue) {
			byte[] temp_byte = BitConverter.GetBytes(floatValue);
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(temp_byte);
			}
			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}

		
		public void WriteInt (int intValue) {
			byte[] temp_byte = BitConverter.GetBytes(intValue);
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(temp_byte);
			}
			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}

		public void WriteLong (long longValue) {
			byte[] temp_byte = BitConverter.GetBytes(longValue);
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(temp_byte);
			}
			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}

		public void WriteDouble (double doubleValue) {
			byte[] temp_byte = BitConverter.GetBytes(doubleValue);
			if (BitConverter.IsLittleEndian) {
				Array.Reverse(temp_byte);
			}
			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}

		public void WriteByte (byte byteValue) {

			_buf[_pos] = byteValue;

			_pos ++;

			//设置实际大小
			AddRealLength(1);
		}

		public void WriteBoolean (bool boolValue) {
			// BitConverter gives a single byte here, so no byte-order swap is needed.
			byte[] temp_byte = BitConverter.GetBytes(boolValue);

			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}

		public void WriteString (string stringValue) {
			// Only the raw UTF-8 bytes are written, with no length prefix, so the reader needs the
			// byte count from elsewhere.
			byte[] temp_byte = System.Text.Encoding.UTF8.GetBytes(stringValue);
			
			int index = 0;
			for (int i = _pos; i < _pos + temp_byte.Length; i++) {
				_buf[i] = temp_byte[index];
				index++;
			}
			_pos += temp_byte.Length;

			//设置实际大小
			AddRealLength(temp_byte.Length);
		}
	}
}
