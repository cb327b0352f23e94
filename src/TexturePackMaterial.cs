using UnityEngine;

/// <summary>
/// Sits on a texture-pack prefab: the material that draws the sheet, and the sheet's TexturePacker
/// JSON that TexturePackConfig reads.
/// </summary>
public class TexturePackMaterial : MonoBehaviour
{
	public Material material;
	public string textureJsonConfig;
}
