using GameFrameWork;
using GameFrameWork.MelneVel;
using Xunit;

namespace Program.Tests
{
    public class CommandTests : EngineState
    {
        [Fact]
        public void ErrorCodeTextIsLookedUpByDestAndResult()
        {
            WriteResource("Localization/en/ErrorCode.txt", "-1_-5=Not enough gold\r\n2001_-5=No such city\n12_-10005=Banned\n");
            XLocalizationManager.instance.ChangeLg("en");
            ErrorCodeManager codes = ErrorCodeManager.instance;
            // Old modules below 2000 share the codes under -1 for results under 10000.
            Assert.Equal("Not enough gold", codes.GetErrorCodeTxt(0, 12, -5));
            Assert.Equal("No such city", codes.GetErrorCodeTxt(0, 2001, -5));
            Assert.Equal("No such city", codes.GetErrorCodeTxt(2001, 12, -5));
            Assert.Equal("Banned", codes.GetErrorCodeTxt(0, 12, -10005));
            Assert.Equal("2001_-6", codes.GetErrorCodeTxt(2001, 12, -6));
        }
    }
}
