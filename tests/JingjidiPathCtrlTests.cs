using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class JingjidiPathCtrlTests : EngineState
    {
        [Fact]
        public void MarkersShrinkInTurnAndThePathDestroysItself()
        {
            GameObject path = new GameObject("path");
            Transform first = new GameObject("dian1").transform;
            Transform second = new GameObject("dian2").transform;
            new GameObject("dian4").transform.SetParent(path.transform);
            first.SetParent(path.transform);
            second.SetParent(path.transform);
            JingjidiPathCtrl ctrl = path.AddComponent<JingjidiPathCtrl>();
            ctrl.interval = 0.5f;
            ctrl.duration = 1f;

            EngineLoop.RunFrame(0.3f);
            Assert.Equal(1f, first.localScale.x);
            ctrl.PlayHide();
            EngineLoop.RunFrame(0.3f);
            EngineLoop.RunFrame(0.3f);
            EngineLoop.RunFrame(0.3f);
            Assert.True(first.localScale.x < 0.15f && first.localScale.x > 0.01f);
            Assert.Equal(1f, second.localScale.x);
            for (int i = 0; i < 10; i++)
            {
                EngineLoop.RunFrame(0.3f);
            }
            Assert.True(first == null && second == null);
            Assert.NotNull(path.transform.Find("dian4"));
            Assert.True(path != null);
        }

        [Fact]
        public void ThePathDestroysItselfOnceItsMarkersAreGone()
        {
            GameObject path = new GameObject("path");
            new GameObject("dian1").transform.SetParent(path.transform);
            JingjidiPathCtrl ctrl = path.AddComponent<JingjidiPathCtrl>();
            ctrl.PlayHide();
            for (int i = 0; i < 20; i++)
            {
                EngineLoop.RunFrame(0.3f);
            }
            Assert.True(path == null);
        }
    }
}
