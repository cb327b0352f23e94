/*
 * Writes values into a SocketByte buffer and reads them back. The tests check the big-endian byte
 * order, a realLength that marks the furthest byte written apart from position, and the buffer
 * growth done by CopyIn.
 */
using System;
using GameFrameWork.MelneVel;
using Xunit;

namespace Program.Tests
{
    public class SocketByteTests
    {
        [Fact]
        public void WritesAndReadsBackBigEndianValues()
        {
            SocketByte bytes = new SocketByte(64);
            bytes.WriteInt(0x01020304);
            bytes.WriteShort(-2);
            bytes.WriteLong(1234567890123L);
            bytes.WriteFloat(1.5f);
            bytes.WriteDouble(-2.25);
            bytes.WriteBoolean(true);
            bytes.WriteByte(0xFF);
            bytes.WriteString("名字");
            // Big-endian: 0x01020304 is stored as 1,2,3,4 and the short -2 as 0xFF,0xFE.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF, 0xFE }, bytes.srcBuf[..6]);
            // The string goes in as its 6 UTF-8 bytes with no length before it, so ReadString must
            // be told the count: 4+2+8+4+8+1+1+6 = 34.
            Assert.Equal(4 + 2 + 8 + 4 + 8 + 1 + 1 + 6, bytes.realLength);

            bytes.position = 0;
            Assert.Equal(0x01020304, bytes.ReadInt());
            Assert.Equal(-2, bytes.ReadShort());
            Assert.Equal(1234567890123L, bytes.ReadLong());
            Assert.Equal(1.5f, bytes.ReadFloat());
            Assert.Equal(-2.25, bytes.ReadDouble());
            Assert.True(bytes.ReadBoolean());
            // The byte 0xFF read as signed is -1; the next read, past realLength, throws.
            Assert.Equal(-1, bytes.ReadSByte());
            Assert.Equal("名字", bytes.ReadString(6));
            Assert.Throws<Exception>(() => bytes.ReadByte());
        }

        [Fact]
        public void AHeaderFilledInAfterTheBodyKeepsTheLength()
        {
            SocketByte bytes = new SocketByte(16);
            bytes.WriteInt(0);
            bytes.WriteInt(7);
            bytes.position = 0;
            bytes.WriteInt(4);
            // Going back to fill the header does not shrink realLength, which stays at the
            // furthest byte written, 8.
            Assert.Equal(8, bytes.realLength);
        }

        [Fact]
        public void CopyInGrowsTheBufferAndKeepsTheDataBefore()
        {
            SocketByte bytes = new SocketByte(4);
            bytes.WriteShort(7);
            // The four source bytes from index 1 (0,0,0,5) land after the short at index 2; the
            // 4-byte buffer grows to exactly 6, and position ends after the copy.
            bytes.CopyIn(new byte[] { 9, 0, 0, 0, 5 }, 2, 4, 1);
            Assert.Equal(6, bytes.maxSize);
            Assert.Equal(6, bytes.position);
            bytes.position = 0;
            Assert.Equal(7, bytes.ReadShort());
            Assert.Equal(5, bytes.ReadInt());

            bytes.Clear();
            // After Clear there is nothing left to read.
            Assert.Throws<Exception>(() => bytes.ReadShort());
        }
    }
}
