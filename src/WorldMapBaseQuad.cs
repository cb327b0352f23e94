using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the world-map quads that WorldMapUpdateManager drives from one central update.
/// </summary>
public class WorldMapBaseQuad : MonoBehaviour
{
	/// <summary>
	/// Parsed sheet configs are shared by every instance and keyed by material name, so two packs
	/// with the same material name share one config; GameManager empties it on a restart.
	/// </summary>
	public static Hashtable configTable = new Hashtable();

	/// <summary>
	/// Called by WorldMapUpdateManager.Update while the quad is live and active.
	/// </summary>
	public virtual void UpdateHandler()
	{
	}
}
