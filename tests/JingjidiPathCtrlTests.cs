/*
 * Builds a path whose markers are dian1, dian2 and dian4. It checks that PlayHide shrinks the
 * markers one after another and stops before the gap left by the missing dian3. It also checks
 * that the path object is destroyed once its last remaining child is gone.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class JingjidiPathCtrlTests : EngineState
    {
        [Fact]
        public void MarkersShrinkInTurnUpToTheFirstGapAndThePathGoesWithItsLastChild()
        {
            GameObject path = new GameObject("path");
            Transform first = new GameObject("dian1").transform;
            Transform second = new GameObject("dian2").transform;
            Transform fourth = new GameObject("dian4").transform;
            // dian4 is parented first, so sibling order differs from the number order; the asserts
            // still expect dian1 to shrink first and dian4 never to.
            fourth.SetParent(path.transform);
            first.SetParent(path.transform);
            second.SetParent(path.transform);
            JingjidiPathCtrl ctrl = path.AddComponent<JingjidiPathCtrl>();
            ctrl.interval = 0.5f;
            ctrl.duration = 1f;

            EngineLoop.RunFrame(0.3f);
            Assert.Equal(1f, first.localScale.x);
            ctrl.PlayHide();
            Frames(3, 0.3f);
            Assert.True(first.localScale.x < 0.15f && first.localScale.x > 0.01f);
            Assert.Equal(1f, second.localScale.x);
            Frames(10, 0.3f);
            Assert.True(first == null && second == null);
            Assert.True(fourth != null && path != null);

            Object.Destroy(fourth.gameObject);
            Frames(2, 0.3f);
            Assert.True(path == null);
        }
    }
}
