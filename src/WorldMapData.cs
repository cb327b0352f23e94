/*
 * Loads world map tile configuration through a shared singleton: LoadTileConfigData reads a fixed
 * compressed byte file and the tile texture text, returning a two-item list of the decompressed
 * bytes followed by the parsed JSON object.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using GameFrameWork;
using SLua;
using zlib;

public class WorldMapData {

    ArrayList tileDataList = new ArrayList();

    public static readonly WorldMapData instance = new WorldMapData();

    public WorldMapData () {

    }

    public void InitData () {

    }

    public ArrayList LoadTileConfigData (string tileFileUrl, string tileTexFileUrl) {
        ArrayList returnData = new ArrayList();

        byte[] bytes = AssetManager.LoadTextFileByteSync("Scenes/WorldMap/config/client_slg1.txt");
        byte[] decompressBytes = LZCompresser.DecompressForByte(bytes);
        returnData.Add(decompressBytes);
        string tileConfig =  AssetManager.LoadTextFileStringSync(tileTexFileUrl);
        object tileTexConfig = LuaManager.GetJsonData(tileConfig);
        returnData.Add(tileTexConfig);
        return returnData;
    }


    /// <summary>
    /// The returned MemoryStream is positioned at its end after writing, so a reader must seek to 0
    /// first.
    /// </summary>
    private static Stream deCompressStream (Stream sourceStream) {
        MemoryStream tmp = new MemoryStream();
        ZOutputStream inflater = new ZOutputStream(tmp);
        CopyStream(sourceStream, inflater);
        inflater.finish();
        return tmp;
    }

    /// <summary>
    /// Copies in 2000-byte chunks until Read returns 0, then flushes so buffered output reaches the
    /// target.
    /// </summary>
    public static void CopyStream (Stream input, Stream output) {
        byte[] buffer = new byte[2000];
        int len;
        while ((len = input.Read(buffer, 0, 2000)) > 0) {
            output.Write(buffer, 0, len);
        }
        output.Flush();
    }
}
