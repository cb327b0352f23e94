/*
 * These tests cover the world map: sprite sheets filed by frame name, and tile placement from Lua
 * tables. They also check quad pools built from template objects, the packed move message sent to
 * the server, the zlib-compressed tile config, and when the city camera asks for a depth texture.
 * Map() builds the controller with small pool steps and the three templates that each pool clones.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using GameFrameWork;
using SLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class WorldMapTests : LuaScripts
    {
        /// <summary>
        /// Pool steps of 3 and 2 keep the pool sizes small enough to check by count; the building
        /// template's QuadSprite is disabled.
        /// </summary>
        private static WorldMapController Map()
        {
            WorldMapController map = new GameObject("map").AddComponent<WorldMapController>();
            map.PoolAddStep = 3;
            map.PoolSpecialAddStep = 2;
            map.TileQuad = new GameObject("tile");
            map.TileQuad.AddComponent<QuadTile>();
            map.TileQuadDec = new GameObject("dec");
            map.TileQuadDec.AddComponent<QuadSprite>();
            map.TileBuilding = new GameObject("building");
            map.TileBuilding.AddComponent<QuadSprite>().enabled = false;
            return map;
        }

        [Fact]
        public void SpriteAtlasesAreFiledByNameAndEveryWaitingCallbackGetsThePath()
        {
            WriteResource("WorldMap/icons/rock.png", "");
            WriteResource("WorldMap/icons/tree.png", "");
            WorldMapController map = Map();
            // AllSpites is static and shared across tests, so it is cleared before and after.
            map.Clear();
            List<string> calls = new List<string>();
            map.LoadSprite("WorldMap/icons.png", (path, parm) => calls.Add(path + " " + parm), "first", true);
            // The second request for the same sheet is queued behind the first, and both callbacks
            // receive the sheet path with their own parameter.
            map.LoadSprite("WorldMap/icons.png", (path, parm) => calls.Add(path + " " + parm), "second");

            Assert.Equal(new[] { "WorldMap/icons.png first", "WorldMap/icons.png second" }, calls);
            // Frames are filed under their file name with extension, so "tree.png" finds the tree
            // sprite.
            Assert.Equal("tree", WorldMapController.AllSpites["tree.png"].name);
            Assert.Equal(2, WorldMapController.AllSpites.Count);
            map.Clear();
            Assert.Empty(WorldMapController.AllSpites);
        }

        [Fact]
        public void TilesArePlacedFromLuaTablesWithDepthByRowThenColumn()
        {
            Run("function main() end");
            Transform first = new GameObject("first").transform;
            Transform second = new GameObject("second").transform;
            // The positions table is flat, pairs of x and y in tile order: (10, 5) for the first
            // tile and (-4, 20) for the second.
            LuaTable tiles = LuaManager.CreatLuaTable();
            tiles[1] = first;
            tiles[2] = second;
            LuaTable positions = LuaManager.CreatLuaTable();
            positions[1] = 10.0;
            positions[2] = 5.0;
            positions[3] = -4.0;
            positions[4] = 20.0;

            Map().SetTilesPosition(tiles, positions);
            // z = y / 10 - x / 1000000.
            Assert.Equal(new[] { 10f, 5f, -4f, 20f }, new[] { first.position.x, first.position.y, second.position.x, second.position.y });
            // 5 / 10 - 10 / 1000000 = 0.49999, and 20 / 10 - (-4) / 1000000 = 2.000004, so a
            // higher row goes further back and, within a row, a larger x comes slightly forward.
            Assert.Equal(0.49999f, first.position.z, 6);
            Assert.Equal(2.000004f, second.position.z, 6);
        }

        [Fact]
        public void QuadPoolsAreInactiveClonesOfTheirTemplates()
        {
            WorldMapController map = Map();
            GameObject pack = QuadSpriteTests.Pack("map", QuadSpriteTests.Sheet);
            GameObject[] tiles = map.CreateBackQuad("a.png", pack, 16);
            // A plain tile name makes PoolAddStep clones, three here; the grass_1-1 name gives
            // two, the value set for PoolSpecialAddStep.
            Assert.Equal(3, tiles.Length);
            Assert.Equal(2, map.CreateBackQuad("grass_1-1", pack, 16).Length);
            QuadTile tile = tiles[2].GetComponent<QuadTile>();
            Assert.Equal(new object[] { "a.png", pack, 16, false }, new object[] { tile.TileResName, tile.TexturePackPrefab, tile.PixelsPreUnit, tiles[2].activeSelf });
            // Frame "a" from the origin (0,0) at 16 pixels a unit: x 4 .. 68, y -6 .. -38.
            Near(new[] { 0.25f, -0.375f, 0.25f, -2.375f, 4.25f, -0.375f, 4.25f, -2.375f }, tiles[2].GetComponent<MeshFilter>().mesh.vertices);

            string[] names = { "a.png", "b.png" };
            GameObject[] decs = map.CreateDecQuad(names, pack, false, 8, 8, 16);
            GameObject[] buildings = map.CreateBuildingQuad(names, pack, 16);
            GameObject[] monsters = map.CreateMonsterQuad(names, 16, 8, 8, pack);
            GameObject[] wonders = map.CreateWonderQuad(names, 8, 8, pack, 16, 2);
            Assert.Equal(new[] { 3, 3, 3, 3 }, new[] { decs.Length, buildings.Length, monsters.Length, wonders.Length });
            Assert.Null(wonders[2]);
            foreach (GameObject quad in new[] { decs[0], monsters[0], wonders[1] })
            {
                Assert.False(quad.activeSelf);
                // The 8 and 8 passed in move the frame by 8 / 16 = 0.5 units: 0.25 - 0.5 = -0.25
                // in x and -0.375 + 0.5 = 0.125 in y.
                Near(new[] { -0.25f, 0.125f, -0.25f, -1.875f, 3.75f, 0.125f, 3.75f, -1.875f }, quad.GetComponent<MeshFilter>().mesh.vertices);
            }
            Assert.True(monsters[0].GetComponent<QuadSprite>().enabled);
            // Buildings are built later, once shown.
            Assert.Null(buildings[0].GetComponent<MeshFilter>());
            Assert.Same(names, buildings[0].GetComponent<QuadSprite>().SpriteNames);
        }

        [Fact]
        public void AMapMoveSendsTheCoordinatesPackedXHighYLow()
        {
            Instruction sent = null;
            AppFrame.instance.InitGame();
            AppFrame.instance.RegisterSender(3, 7, instruction => sent = instruction);
            // Each coordinate packs x into the high 16 bits and y into the low ones: (3, 5) gives
            // 3 × 65536 + 5 = 196613, and (1, 65535) gives 65536 + 65535 = 131071.
            Map().MapMoveSend(3, 7, 2, 100, 200, new[] { 3, 1 }, new[] { 5, 65535 }, true, 5);
            AppFrame.instance.InitGame();

            Hashtable data = (Hashtable)sent.serverData;
            Assert.Equal(new object[] { 2, 100, 200 }, new[] { data["k"], data["x"], data["y"] });
            Assert.Equal(new ArrayList { 196613, 131071 }, data["coordIds"]);
            Assert.True(sent.socketClientVO.isShowLoading);
            Assert.Equal(5, sent.socketClientVO.duration);
        }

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

            // The first argument does not choose the file; the map data comes from
            // client_slg1.txt, inflated, and the texture list comes from the named JSON file.
            ArrayList data = WorldMapData.instance.LoadTileConfigData("ignored", "tileTex.txt");
            Assert.Equal(new byte[] { 3, 1, 4, 1, 5, 9, 2, 6 }, data[0]);
            // JSON numbers come back as doubles, and a missing texture file leaves a null in the
            // second slot.
            Assert.Equal(new ArrayList { 1.0, 2.0 }, ((Hashtable)data[1])["grass"]);
            Assert.Null(WorldMapData.instance.LoadTileConfigData("ignored", "missing.txt")[1]);
        }

        [Theory]
        [InlineData(false, 3.0, 0, false)]
        [InlineData(true, 3.0, 0, true)]
        [InlineData(true, 2.0, 0, false)]
        [InlineData(true, 2.0, 1, true)]
        public void TheCityCameraDrawsDepthWithGpuSkinningUnlessALowMemoryDeviceLogsInPlainly(bool gpuSkin, double memoryLevel, int loginType, bool depth)
        {
            // The depth flag appears with GPU skinning, unless the memory level is 2 and the login
            // type is 0; a level of 3 or a login type of 1 keeps it.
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
                // The login type lives on a shared singleton, so it is put back even when an
                // assertion fails.
                PlatformManager.instance.loginType = 0;
            }
        }
    }
}
