using System.IO;
using zlib;

namespace GameFrameWork
{
    /// <summary>
    /// Inflates the world map's zlib-compressed config files, as the socket's packets are inflated.
    /// </summary>
    public static class LZCompresser
    {
        public static byte[] DecompressForByte(byte[] bytes)
        {
            MemoryStream output = new MemoryStream();
            ZOutputStream inflater = new ZOutputStream(output);
            inflater.Write(bytes, 0, bytes.Length);
            inflater.finish();
            return output.ToArray();
        }
    }
}
