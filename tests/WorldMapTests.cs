using System.Collections;
using System.IO;
using System.IO.Compression;
using SLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class WorldMapTests : LuaScripts
    {
        [Fact]
        public void TileConfigIsTheInflatedMapFileAndTheTextureSheetsJson()
        {
            string config = Application.streamingAssetsPath + "/Scenes/WorldMap/config/client_slg1.txt";
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            using (FileStream file = File.Create(config))
            using (ZLibStream deflater = new ZLibStream(file, CompressionLevel.Optimal))
            {
                deflater.Write(new byte[] { 3, 1, 4, 1, 5, 9, 2, 6 }, 0, 8);
            }
            File.WriteAllText(Application.streamingAssetsPath + "/tileTex.txt", "{\"grass\": [1, 2]}");

            ArrayList data = WorldMapData.instance.LoadTileConfigData("ignored", "tileTex.txt");
            Assert.Equal(new byte[] { 3, 1, 4, 1, 5, 9, 2, 6 }, data[0]);
            Assert.Equal(new ArrayList { 1.0, 2.0 }, ((Hashtable)data[1])["grass"]);
        }

        [Theory]
        [InlineData(false, 3.0, 0, false)]
        [InlineData(true, 3.0, 0, true)]
        [InlineData(true, 2.0, 0, false)]
        [InlineData(true, 2.0, 1, true)]
        public void TheCityCameraDrawsDepthWithGpuSkinningUnlessALowMemoryDeviceLogsInPlainly(bool gpuSkin, double memoryLevel, int loginType, bool depth)
        {
            Run("UserDeviceInfo = {} function main() end");
            GameGlobalData.instance.initLuaData();
            LuaTable info = (LuaTable)GameGlobalData.instance.getLuaData("UserDeviceInfo");
            info["isGpuSkin"] = gpuSkin;
            info["memoryLevel"] = memoryLevel;
            PlatformManager.instance.loginType = loginType;
            try
            {
                GameObject city = new GameObject("city");
                Camera camera = city.AddComponent<Camera>();
                camera.depthTextureMode = DepthTextureMode.MotionVectors;
                city.AddComponent<MainCityCameraDepth>();
                EngineLoop.RunFrame(0.1f);
                Assert.Equal(depth ? DepthTextureMode.MotionVectors | DepthTextureMode.Depth : DepthTextureMode.MotionVectors, camera.depthTextureMode);
            }
            finally
            {
                PlatformManager.instance.loginType = 0;
            }
        }
    }
}
