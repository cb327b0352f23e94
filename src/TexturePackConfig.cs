using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// One sprite of a sheet: its rectangle in the sheet (x, y from the top left; w, h as the sprite
/// stands, so a rotated one takes h by w in the sheet), its offset inside the untrimmed image
/// (source_x, source_y) and that image's size (source_w, source_h), all in pixels.
/// </summary>
public class Frame
{
	public bool rotated;
	public int x;
	public int y;
	public int w;
	public int h;
	public int source_x;
	public int source_y;
	public int source_w;
	public int source_h;
}

/// <summary>
/// A TexturePacker sheet in the JSON-hash format: the sheet's size from meta.size, and each frame
/// by its name from frames (frame, rotated, spriteSourceSize, sourceSize).
/// </summary>
public class TexturePackConfig
{
	public int TextureWidth;
	public int TextureHeight;
	private Dictionary<string, Frame> frames = new Dictionary<string, Frame>();

	public TexturePackConfig(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			JsonElement root = document.RootElement;
			JsonElement size = root.GetProperty("meta").GetProperty("size");
			TextureWidth = size.GetProperty("w").GetInt32();
			TextureHeight = size.GetProperty("h").GetInt32();
			foreach (JsonProperty entry in root.GetProperty("frames").EnumerateObject())
			{
				JsonElement rect = entry.Value.GetProperty("frame");
				JsonElement trim = entry.Value.GetProperty("spriteSourceSize");
				JsonElement source = entry.Value.GetProperty("sourceSize");
				Frame frame = new Frame();
				frame.rotated = entry.Value.GetProperty("rotated").GetBoolean();
				frame.x = rect.GetProperty("x").GetInt32();
				frame.y = rect.GetProperty("y").GetInt32();
				frame.w = rect.GetProperty("w").GetInt32();
				frame.h = rect.GetProperty("h").GetInt32();
				frame.source_x = trim.GetProperty("x").GetInt32();
				frame.source_y = trim.GetProperty("y").GetInt32();
				frame.source_w = source.GetProperty("w").GetInt32();
				frame.source_h = source.GetProperty("h").GetInt32();
				frames[entry.Name] = frame;
			}
		}
	}

	/// <summary>
	/// The frame of that name, or null when the sheet has none.
	/// </summary>
	public Frame GetFrameInfoByName(string name)
	{
		Frame frame;
		frames.TryGetValue(name, out frame);
		return frame;
	}
}
