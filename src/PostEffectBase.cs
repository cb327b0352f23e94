using UnityEngine;

/// <summary>
/// Base of an image effect on a camera: the shader it draws with, and the material made from that
/// shader the first time it is asked for.
/// </summary>
public class PostEffectBase : MonoBehaviour
{
    public Shader shader;
    private Material _material;

    /// <summary>The material on shader, or null while there is no shader.</summary>
    public Material material
    {
        get
        {
            if (_material == null && shader != null)
            {
                _material = new Material(shader);
            }
            return _material;
        }
    }
}
