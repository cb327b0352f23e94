/*
 * Checks WaterWaveEffect on a camera: Wave starts a ripple whose distance grows by waveSpeed times
 * elapsed time, scaled by Time.timeScale unless its second argument is true, and the component
 * turns itself off once waveLifeTime has passed.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class WaterWaveEffectTests : EngineState
    {
        [Fact]
        public void ARippleSpreadsInScaledOrUnscaledTimeAndEndsAfterItsLifeTime()
        {
            Screen.width = Screen.height = 4;
            GameObject go = new GameObject("camera");
            go.AddComponent<Camera>();
            WaterWaveEffect wave = go.AddComponent<WaterWaveEffect>();
            wave.shader = Shader.Find("WaterWave");
            wave.waveSpeed = 2f;
            wave.waveLifeTime = 1f;
            Time.timeScale = 0.5f;

            // 2 × 0.2 s × timeScale 0.5 gives 0.2, and the start position is the given point.
            wave.Wave(new Vector3(0.25f, 0.75f, 0f), false);
            EngineLoop.RunFrame(0.2f);
            Assert.Equal(0.2f, wave.material.GetFloat("_curWaveDis"), 4);
            Assert.Equal(new Vector4(0.25f, 0.75f, 0f, 0f), wave.material.GetVector("_startPos"));
            Assert.Equal(60f, wave.material.GetFloat("_distanceFactor"));

            // In unscaled time, 2 × 0.2 gives 0.4. One more second exceeds the 1 s life.
            wave.Wave(new Vector3(0.5f, 0.5f, 0f), true);
            EngineLoop.RunFrame(0.2f);
            Assert.Equal(0.4f, wave.material.GetFloat("_curWaveDis"), 4);
            EngineLoop.RunFrame(1f);
            Assert.False(wave.enabled);
        }
    }
}
