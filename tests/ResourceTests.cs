using System.Collections;
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ResourceTests : EngineState
    {
        [Fact]
        public void UnCompressFileReadsItsListAndMatchesBySubstring()
        {
            UnCompressFile list = new UnCompressFile();
            Assert.False(list.IsNoCompressFile("build/ui_main"));
            WriteResource("DeCompress.txt", " ui;\r\nsound ;\n; ");
            list.InitData();
            Assert.True(list.IsNoCompressFile("build/ui_main"));
            Assert.True(list.IsNoCompressFile("sound/click"));
            Assert.False(list.IsNoCompressFile("music"));
        }

        [Fact]
        public void LoadResourcesLoadsAPrefabOnceAndCallsBack()
        {
            WriteResource("UI/Panel.prefab", "{\"name\":\"Panel\",\"children\":[{\"name\":\"Title\"}]}");
            LoadResources loader = new LoadResources();
            object back = null;
            object loaded = loader.LoadResource(PathData.PC_URL_RESOURCES + "/UI/Panel.prefab", (go, parm) => back = parm, "p");
            GameObject panel = Assert.IsType<GameObject>(loaded);
            Assert.Equal("p", back);
            Assert.NotNull(panel.transform.Find("Title"));
            Assert.Same(panel, loader.LoadResource("Assets/Resources/UI/Panel.prefab"));

            back = "none";
            Assert.Null(loader.LoadResource("Assets/Resources/UI/Missing.prefab", (go, parm) => back = go));
            Assert.Equal("none", back);
            Assert.Null(loader.LoadResource("Assets/Resources/Scene.unity", (go, parm) => back = go));
            Assert.Null(back);
        }

        [Fact]
        public void LoadResourcesLoadsTextAndSpritesOnlyFromPng()
        {
            WriteResource("Data/table.txt", "a=1");
            LoadResources loader = new LoadResources();
            TextAsset text = Assert.IsType<TextAsset>(loader.LoadResource("Assets/Resources/Data/table.txt"));
            Assert.Equal("a=1", text.text);

            object back = "none";
            Assert.Null(loader.LoadSpriteResource("Assets/Resources/Data/table.txt", (go, parm) => back = go));
            Assert.Null(back);
            Assert.IsType<Object[]>(loader.LoadSpriteResource("Assets/Resources/Data/icons.png"));
        }

        [Fact]
        public void PlayerResultReadFromJsonGivesItsMap()
        {
            string json = "{\"result\":1,\"content\":{\"playerId\":9007199254740993,\"playerName\":\"Ann\",\"food\":5," +
                "\"cidSet\":[\"a\"],\"kingInfo\":{\"kingTitle\":2,\"kingExpireTime\":77}}}";
            PlayerResultDto dto = JsonUtility.FromJson<PlayerResultDto>(json);
            Hashtable map = (Hashtable)dto.GetUnSerializable();
            Assert.Equal(1, map["result"]);
            Hashtable content = (Hashtable)map["content"];
            Assert.Equal(9007199254740993L, content["playerId"]);
            Assert.Equal("Ann", content["playerName"]);
            Assert.Equal(5L, content["food"]);
            Assert.Equal(77L, ((Hashtable)content["kingInfo"])["kingExpireTime"]);
            Assert.Equal(new[] { "a" }, dto.content.cidSet);

            PlayerResultDto again = JsonUtility.FromJson<PlayerResultDto>(JsonUtility.ToJson(dto));
            Assert.Equal(2, again.content.kingInfo.kingTitle);
            Assert.Equal("Ann", again.content.playerName);
        }
    }
}
