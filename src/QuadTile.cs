/// <summary>
/// World-map ground tile: the single frame TileResName from a texture-pack sheet.
/// </summary>
public class QuadTile : BirdEffectQuadSprite
{
	public string TileResName;

	public new void ReInit()
	{
		SpriteNames = new string[] { TileResName };
		base.ReInit();
	}
}
