/*
 * Checks the command layer's text and reply handling. It covers error-text lookup by destination,
 * module and result, language switches and their event, and fly text for failed results. It also
 * covers waiting panels closed by a socket event, handler delivery for logged replies, and the
 * one-module rule for log texts. Each test writes its own localization files and reads results
 * back from the Lua state through Lua(...).
 */
using System;
using System.Collections;
using GameFrameWork;
using GameFrameWork.MelneVel;
using Xunit;

namespace Program.Tests
{
    public class CommandTests : NetState
    {
        [Fact]
        public void ErrorCodeTextIsLookedUpByDestAndResult()
        {
            // Keys are dest_result, and lines may end in \r\n or \n.
            WriteResource("Localization/en/ErrorCode.txt", "-1_-5=Not enough gold\r\n2001_-5=No such city\n12_-10005=Banned\n");
            XLocalizationManager.instance.ChangeLg("en");
            ErrorCodeManager codes = ErrorCodeManager.instance;
            // Old modules below 2000 share the codes under -1 for results under 10000.
            Assert.Equal("Not enough gold", codes.GetErrorCodeTxt(0, 12, -5));
            // Module 2001 uses its own key, and a non-zero first argument, 2001, replaces module
            // 12. A result of -10005 keeps module 12's key, and a missing key, 2001_-6, is
            // returned as the text itself.
            Assert.Equal("No such city", codes.GetErrorCodeTxt(0, 2001, -5));
            Assert.Equal("No such city", codes.GetErrorCodeTxt(2001, 12, -5));
            Assert.Equal("Banned", codes.GetErrorCodeTxt(0, 12, -10005));
            Assert.Equal("2001_-6", codes.GetErrorCodeTxt(2001, 12, -6));
        }

        [Fact]
        public void TextsFollowTheChosenLanguage()
        {
            WriteResource("Localization/en/ResourcesLanguage.txt", "loading5=OK\n");
            WriteResource("Localization/cn/ResourcesLanguage.txt", "loading5=确定\n");
            int changes = 0;
            // Each ChangeLg raises CHANGE_LANGUAGE once, two in all; the handler is removed so
            // later changes elsewhere don't reach this counter.
            EventData handler = EventManager.instance.AddHandler(GameEventType.CHANGE_LANGUAGE, (self, type, parms) => changes++);
            XLocalizationManager.instance.ChangeLg("en");
            Assert.Equal("OK", XLocalizationManager.instance.GetResourcesLanguage("loading5"));
            XLocalizationManager.instance.ChangeLg("cn");
            Assert.Equal("确定", XLocalizationManager.instance.GetResourcesLanguage("loading5"));
            EventManager.instance.DelHandler(GameEventType.CHANGE_LANGUAGE, handler);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ANegativeResultFliesItsErrorText()
        {
            WriteResource("Localization/en/ErrorCode.txt", "-1_-5=Not enough gold\n2001_-5=No such city\n");
            XLocalizationManager.instance.ChangeLg("en");
            GameLuaCommand module = new GameLuaCommand(12);
            // 0 is success and returns true; -5 returns false, and with the second argument false
            // no text is flown, so lastText stays null.
            Assert.True(module.FlyErrorCode(0));
            Assert.False(module.FlyErrorCode(-5, false));
            Assert.Null(Lua("FlyWordManager.lastText"));
            Assert.False(module.FlyErrorCode(-5));
            Assert.Equal("Not enough gold", Lua("FlyWordManager.lastText"));
            // The custom mid 2001 is looked up instead of module 12, giving No such city.
            Assert.False(module.FlyErrorCodeByCustomMid(-5, true, 2001));
            Assert.Equal("No such city", Lua("FlyWordManager.lastText"));
        }

        [Fact]
        public void ASocketEventClosesEveryWaitingPanel()
        {
            GameLuaCommand module = new GameLuaCommand(21);
            module.LuaRegisterHandler(3, null, null, null);
            module.LuaRegisterHandler(4, null, null, null);
            // The send with false opens the waiting panel CommandWait_21_4. Connecting to a closed
            // port then makes the socket raise an event, after which neither waiting panel is
            // open.
            AppFrame.instance.SimpleInstrSend(21, 3, null, null, true, 0);
            AppFrame.instance.SimpleInstrSend(21, 4, null, null, false, 0);
            Assert.NotNull(Lua("WaitingPanelManager.open.CommandWait_21_4"));

            SocketConnection.instance.Connect("127.0.0.1", ClosedPort());
            NextSocketEvent();
            Assert.Null(Lua("WaitingPanelManager.open.CommandWait_21_3"));
            Assert.Null(Lua("WaitingPanelManager.open.CommandWait_21_4"));
        }

        [Fact]
        public void ALoggedReplyWhoseResultIsNoIntStillReachesItsHandler()
        {
            LogManager.instance.OpenAllLog = true;
            int handled = 0;
            new GameLuaCommand(7).LuaRegisterHandler(2, ins => handled++, null, null);
            // With all logging on, both a string result and a long result inside an anonymous
            // object still reach the handler.
            AppFrame.instance.SendSocketInstruction(new Instruction(7, 2, new Hashtable { { "result", "ok" } }, "1", 0, null, false, -1, ""));
            AppFrame.instance.SendSocketInstruction(new Instruction(7, 2, new { result = -3L }, "1", 0, null, false, -1, ""));
            Assert.Equal(2, handled);
        }

        [Fact]
        public void ALogTextIsRegisteredOnceUntilTheModulesAreDestroyed()
        {
            new GameLuaCommand(5).LuaRegisterHandler(1, null, "建造", null);
            GameLuaCommand other = new GameLuaCommand(6);
            // The same log text under a second module throws; GameCommandBase.Destroy clears the
            // registrations so it is accepted again.
            Assert.Throws<Exception>(() => other.LuaRegisterHandler(1, null, "建造", null));
            GameCommandBase.Destroy();
            other.LuaRegisterHandler(2, null, "建造", null);
        }
    }
}
