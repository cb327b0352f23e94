using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ReplyDataTests
    {
        [Fact]
        public void AReplyWithoutItsContentReadsWithZeroedNestedClasses()
        {
            PlayerResultDto dto = JsonUtility.FromJson<PlayerResultDto>("{\"result\":3}");
            Assert.Equal(3, dto.result);
            Assert.Equal(0L, dto.content.kingInfo.kingExpireTime);
            Assert.NotNull(dto.GetUnSerializable());
        }
    }
}
