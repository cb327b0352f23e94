using UnityEngine;

/// <summary>
/// A ripple over the camera's image: Wave starts one at a screen position (0 to 1 across and up)
/// that spreads waveSpeed a second and ends after waveLifeTime seconds, counted in scaled time or,
/// with isIgnoreTimeScale, in unscaled time. Each frame hands the ripple to the material's shader.
/// </summary>
public class WaterWaveEffect : PostEffectBase
{
    public float distanceFactor = 60f;
    public float timeFactor = -30f;
    public float totalFactor = 1f;
    public float waveWidth = 0.3f;
    public float waveSpeed = 0.3f;
    public float waveLifeTime = 2f;
    public bool isIgnoreTimeScale;
    private Vector4 _startPos;
    private float _waveStartTime = float.NegativeInfinity;

    private float now
    {
        get { return isIgnoreTimeScale ? Time.unscaledTime : Time.time; }
    }

    /// <summary>Starts a ripple at position, in unscaled time when ignoreTimeScale is set.</summary>
    public void Wave(Vector3 position, bool ignoreTimeScale)
    {
        isIgnoreTimeScale = ignoreTimeScale;
        _startPos = new Vector4(position.x, position.y, position.z, 0f);
        _waveStartTime = now;
        enabled = true;
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        float age = now - _waveStartTime;
        if (age > waveLifeTime || material == null)
        {
            enabled = false;
            Graphics.Blit(source, destination);
            return;
        }
        material.SetFloat("_distanceFactor", distanceFactor);
        material.SetFloat("_timeFactor", timeFactor);
        material.SetFloat("_totalFactor", totalFactor);
        material.SetFloat("_waveWidth", waveWidth);
        material.SetFloat("_curWaveDis", age * waveSpeed);
        material.SetVector("_startPos", _startPos);
        Graphics.Blit(source, destination, material);
    }
}
