/*
 * Checks how reply data turns into plain collections. A PlayerResultDto read by JsonUtility
 * becomes nested Hashtables through GetUnSerializable. SocketConnection inflates a
 * zlib-compressed, Base64-encoded string and parses JSON text into Hashtable, ArrayList and scalar
 * values.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using GameFrameWork.MelneVel;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ReplyDataTests
    {
        [Fact]
        public void APlayerResultReadFromJsonGivesItsMapAndZeroedNestedClassesWithoutItsContent()
        {
            // 9007199254740993 is 2^53 + 1, which a double cannot hold exactly, so the map must
            // carry it as that exact long.
            string json = "{\"result\":1,\"content\":{\"playerId\":9007199254740993,\"playerName\":\"Ann\",\"food\":5," +
                "\"cidSet\":[\"a\"],\"kingInfo\":{\"kingTitle\":2,\"kingExpireTime\":77}}}";
            PlayerResultDto dto = JsonUtility.FromJson<PlayerResultDto>(json);
            Hashtable map = (Hashtable)dto.GetUnSerializable();
            Assert.Equal(1, map["result"]);
            Hashtable content = (Hashtable)map["content"];
            Assert.Equal(9007199254740993L, content["playerId"]);
            Assert.Equal("Ann", content["playerName"]);
            // result comes back as an int, while food and the nested times come back as longs.
            Assert.Equal(5L, content["food"]);
            Assert.Equal(77L, ((Hashtable)content["kingInfo"])["kingExpireTime"]);
            Assert.Equal(new[] { "a" }, dto.content.cidSet);

            dto = JsonUtility.FromJson<PlayerResultDto>("{\"result\":3}");
            Assert.Equal(3, dto.result);
            // With no content in the JSON, the nested classes still exist with zeroed fields, and
            // GetUnSerializable still returns a map.
            Assert.Equal(0L, dto.content.kingInfo.kingExpireTime);
            Assert.NotNull(dto.GetUnSerializable());
        }

        [Fact]
        public void ACompressedStringIsInflatedAndJsonParsedToCollections()
        {
            SocketConnection connection = SocketConnection.instance;
            MemoryStream compressed = new MemoryStream();
            // The last argument leaves the MemoryStream open, so its bytes can still be read after
            // disposing the zlib stream has flushed them.
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(Encoding.UTF8.GetBytes("{\"城\":1}"));
            }
            Assert.Equal("{\"城\":1}", connection.DecompressCustomObjectByString(Convert.ToBase64String(compressed.ToArray()), 1, 2));

            Hashtable table = (Hashtable)connection.ParseJsonString("{\"a\":[1,2147483648,1.5,\"s\",true,{\"b\":null}]}", 1, 2);
            ArrayList list = (ArrayList)table["a"];
            // 1 stays an int, 2147483648 (one past int.MaxValue) becomes a long, and 1.5 comes
            // back as the string "1.5".
            Assert.Equal(new object[] { 1, 2147483648L, "1.5", "s", true }, list.GetRange(0, 5).ToArray());
            Assert.True(((Hashtable)list[5]).ContainsKey("b"));
            Assert.Equal(new object[] { true, 7, 2147483648L, "x" }, new object[] { connection.ParseJsonString("true", 1, 2),
                connection.ParseJsonString("7", 1, 2), connection.ParseJsonString("2147483648", 1, 2), connection.ParseJsonString("\"x\"", 1, 2) });
            // Malformed JSON gives null instead of throwing.
            Assert.Null(connection.ParseJsonString("{", 1, 2));
        }
    }
}
