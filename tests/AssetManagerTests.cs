using System.IO;
using System.Text;
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>AssetManager as the start and the windows call it, in the Resources mode and on bundles the tests write.</summary>
    public class AssetManagerTests : EngineState, System.IDisposable
    {
        public new void Dispose()
        {
            AssetManager.DestroyAll();
            PredefineUtil.IS_RESOURCES = PredefineUtil.IS_RELEASE = PredefineUtil.IS_SCRIPT_RESOURCE = true;
            base.Dispose();
        }

        [Fact]
        public void ResourcesModeAnswersAtOnceAndScriptsComeFromDisk()
        {
            WriteResource("UI/ResPanel.prefab", "{\"name\":\"ResPanel\"}");
            object loaded = null;
            object back = null;
            AssetManager.LoadAsset("UI/ResPanel.prefab", (go, parm) => { loaded = go; back = parm; }, "win");
            GameObject panel = Assert.IsType<GameObject>(loaded);
            Assert.Equal("win", back);
            Assert.Same(panel, AssetManager.LoadAssetSync("UI/ResPanel.prefab"));
            AssetManager.LoadAllManifest(manifest => back = manifest);
            Assert.Null(back);

            Directory.CreateDirectory(Application.streamingAssetsPath + "/LuaScript");
            File.WriteAllText(Application.streamingAssetsPath + "/LuaScript/Main.txt", "return 1");
            Assert.Equal("return 1", Encoding.UTF8.GetString(AssetManager.LoadTextFileByteSync("LuaScript/Main.lua")));
            Assert.Equal("return 1", AssetManager.LoadTextFileStringSync("LuaScript/Main.lua"));
            Assert.True(AssetManager.HasAsset("LuaScript/Main.lua"));
            Assert.Null(AssetManager.LoadTextFileByteSync("LuaScript/None.lua"));
        }
    }
}
