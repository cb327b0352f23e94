/// <summary>
/// World-map decoration, building, monster and wonder quad: one frame, or an animation of frames,
/// from a texture-pack sheet, as BirdEffectQuadSprite draws it.
/// </summary>
public class QuadSprite : BirdEffectQuadSprite
{
}
