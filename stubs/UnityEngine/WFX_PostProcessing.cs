// Stand-in for the WFX post-processing package (UnityEngine.WFX_PostProcessing): the behaviour's
// switches, sizes and materials, the profile and its models, and the vignette settings with the
// engine's defaults, as a script sets them. It renders nothing.
using System;

namespace UnityEngine.WFX_PostProcessing
{
    public class WFX_PostProcessingBehaviour : MonoBehaviour
    {
        public static bool isOpenProcess;
        public static float customScale = 1f;
        public WFX_PostProcessingProfile profile;
        public bool isBoomEnable;
        public bool isColorGradingEndable;
        public bool isVignetteEndable;
        public int customWidth;
        public int customHeight;
        /// <summary>Called when the render target is made anew.</summary>
        public Action OnRenderTextureChange;
        public RenderTexture destRenderTextrue;
        public Material matRender;
        public Material matAdditive;

        /// <summary>A material on the shader, or null without one.</summary>
        public static Material CheckShaderAndCreateMaterial(Shader shader)
        {
            return shader == null ? null : new Material(shader);
        }

        public void DestroyRenderTarget()
        {
            if (destRenderTextrue != null)
            {
                destRenderTextrue.Release();
                destRenderTextrue = null;
            }
        }
    }

    public class WFX_PostProcessingProfile : ScriptableObject
    {
        public WFX_BloomModel bloom = new WFX_BloomModel();
        public WFX_ColorGradingModel colorGrading = new WFX_ColorGradingModel();
        public WFX_VignetteModel vignette = new WFX_VignetteModel();
    }

    public abstract class WFX_PostProcessingModel
    {
        /// <summary>Puts the model's settings back to their defaults.</summary>
        public abstract void Reset();
    }

    public class WFX_BloomModel : WFX_PostProcessingModel
    {
        public override void Reset()
        {
        }
    }

    public class WFX_ColorGradingModel : WFX_PostProcessingModel
    {
        public override void Reset()
        {
        }
    }

    public class WFX_VignetteModel : WFX_PostProcessingModel
    {
        public enum Mode
        {
            Classic,
            Masked,
        }

        public Settings settings = Settings.defaultSettings;

        public override void Reset()
        {
            settings = Settings.defaultSettings;
        }

        public struct Settings
        {
            public Mode mode;
            public Color color;
            public Vector2 center;
            public float intensity;
            public float smoothness;
            public float roundness;
            public Texture mask;
            public float opacity;
            public bool rounded;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        mode = Mode.Classic,
                        color = new Color(0f, 0f, 0f, 1f),
                        center = new Vector2(0.5f, 0.5f),
                        intensity = 0.45f,
                        smoothness = 0.2f,
                        roundness = 1f,
                        opacity = 1f,
                    };
                }
            }
        }
    }
}
