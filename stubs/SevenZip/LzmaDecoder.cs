// Stand-in for the LZMA SDK's C# decoder (SevenZip.Compression.LZMA.Decoder, SevenZip.ICodeProgress),
// handing on to the LZMA decoder of the NuGet package SharpCompress.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    /// <summary>Told how far a coder has got.</summary>
    public interface ICodeProgress
    {
        /// <summary>inSize: bytes read so far; outSize: bytes written so far.</summary>
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private byte[] _properties;

        /// <summary>The 5 property bytes that head an LZMA-alone file.</summary>
        public void SetDecoderProperties(byte[] properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// Decodes from inStream's current position into outStream, outSize bytes or, when outSize
        /// is -1, up to the stream's end marker; inSize is not needed. Progress goes out after each
        /// block written. Corrupt or cut data throws DataErrorException.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long start = inStream.Position;
            LzmaStream lzma = new LzmaStream(_properties, inStream, -1, outSize);
            byte[] buffer = new byte[1 << 16];
            long written = 0;
            int read;
            while ((read = lzma.Read(buffer, 0, buffer.Length)) > 0)
            {
                outStream.Write(buffer, 0, read);
                written += read;
                if (progress != null)
                {
                    progress.SetProgress(inStream.Position - start, written);
                }
            }
        }
    }
}
