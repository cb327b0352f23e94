/*
 * Draws one quad textured with a named frame of a packed sprite atlas and, given more than one
 * frame name, steps through the frames at FPS. ReInit takes the material and JSON text from the
 * prefab's TexturePackMaterial, makes sure a MeshFilter and MeshRenderer exist, gets the atlas
 * config shared per material name, and writes the first frame through UpdateMesh. Animated
 * instances are registered with WorldMapUpdateManager, whose UpdateHandler calls advance the
 * frames; Clear and OnDestroy unregister. The four-slot vertex, uv and colour arrays are buffers
 * that are rewritten on every frame change.
 */
using System.Collections;
using UnityEngine;

public class BirdEffectQuadSprite : WorldMapBaseQuad
{
	public GameObject TexturePackPrefab;
	public int PixelsPreUnit = 128;
	public Vector2 SourceOrigin = Vector2.zero;
	/// <summary>
	/// When set, UpdateMesh overwrites SourceOrigin with half of each frame's source size, so the
	/// quad is centred on the untrimmed sprite.
	/// </summary>
	public bool IsCenterSourceOrigin = false;
	public string[] SpriteNames;
	public int FPS = 10;
	public Color color = new Color(1,1,1,1);
	public bool IsResve = false;
	public bool IsLoop = true;
	
	private TexturePackConfig TextureConfig;
	public Material mat;
	
	protected string spriteConfig = string.Empty;
	
	private bool isAnimation;
	private float frameTime = 0.1f;
	private float waitTime;
	private int frameIndex;
	private string currFrameName;
	
	private MeshFilter mf;
	protected MeshRenderer mr;
	
	private Vector3[] vList = new Vector3[4];
	private Vector2[] uvList = new Vector2[4];
	/// <summary>
	/// Vertex slots are 0 top-left, 1 bottom-left, 2 top-right and 3 bottom-right, as UpdateMesh
	/// fills them; these indices split the quad into two triangles.
	/// </summary>
	private int[] triList = new int[]{1,2,3,2,1,0};
	private Color[] cList = new Color[4];
	
	/// <summary>
	/// Does nothing without a prefab or with no frame names. The steps must run in this order: the
	/// renderer must exist before the material is assigned to it, and InitConfig keys on mat.name
	/// and parses spriteConfig, which InitTexturePackMaterial sets.
	/// </summary>
	public void ReInit()
	{
		if (TexturePackPrefab == null)
		{
			return;
		}
		
		if (SpriteNames.Length <= 0)
		{
			return;
		}
		
		if (SpriteNames.Length > 1)
		{
			isAnimation = true;
		}
		else
		{
			isAnimation = false;
		}
		
		currFrameName = SpriteNames[0];
		
		// An FPS of 0 gives an infinite frame time, so the frames never advance.
		frameTime = 1.0f/FPS;
		waitTime = 0;
		frameIndex = 0;
		TextureConfig = null;
		
		CheckMeshComponent ();
		InitTexturePackMaterial ();
		InitConfig();
		
		UpdateMesh ();
		
		if (isAnimation)
		{
			WorldMapUpdateManager.AddItem(this);
		}
		else
		{
			// Single-frame sprites are removed, so an instance that was animated before stops
			// ticking.
			WorldMapUpdateManager.RemoveItem(this);
		}
	}

	public void Clear()
	{
		if (mf != null && mf.mesh != null)
		{
			mf.mesh.Clear();
		}
        TexturePackPrefab = null;
		isAnimation = false;
		WorldMapUpdateManager.RemoveItem(this);
	}

	void Start()
	{
		if (TexturePackPrefab == null)
		{
			isAnimation = false;
			return;
		}
	}
	
	//called by update manager
	public override void UpdateHandler()
	{
		if (!isAnimation)
		{
			return;
		}
		
		waitTime += Time.deltaTime;
		// Example with three names: frames 0, 1 and 2 show in turn. When frameIndex reaches 3 it
		// wraps to 0, and a non-looping sprite stops there, still showing the last frame.
		if (waitTime >= frameTime)
		{
			if (frameIndex == SpriteNames.Length)
			{
				frameIndex = 0;

				if (!IsLoop)
				{
					isAnimation = false;
					return;
				}
			}
			
			currFrameName = SpriteNames[frameIndex++];
			waitTime = 0;
			UpdateMesh();
		}
		
	}
	
	public virtual void InitTexturePackMaterial()
	{
		TexturePackMaterial tpm = TexturePackPrefab.GetComponent<TexturePackMaterial>();
		mat = tpm.material;
		spriteConfig = tpm.textureJsonConfig;
		if (mr!=null)
			mr.sharedMaterial = mat;
	}
	
	private void InitConfig()
	{
		if (TextureConfig == null)
		{
			// Parsed configs are shared through configTable by material name, so sprites on the
			// same atlas material parse the JSON only once.
			TexturePackConfig tpc = (TexturePackConfig)configTable[mat.name];
			
			if (tpc == null)
			{
				tpc = new TexturePackConfig(spriteConfig);
				configTable.Add(mat.name, tpc);
			}
			
			TextureConfig = tpc;
		}
	}
	
	private void CheckMeshComponent()
	{
		//It need 2 components, one for Mesh or MeshFilter maintain vertices, color, uv informations , and one MeshRenderer to maintain Material.
		
		mf = gameObject.GetComponent<MeshFilter>();
		if (mf == null)
		{
			mf = gameObject.AddComponent<MeshFilter>();
		}
		
		Mesh mesh = mf.mesh;
		if (mesh == null)
		{
			mesh = new Mesh();
			mf.mesh = mesh;
		}

	    // The four vertices are set first, so that a fresh or cleared mesh takes the triangles and
	    // colours that refer to them.
		mesh.vertices = vList;
	    mesh.triangles = triList;

		// Vertex colour is written only here, so a changed color takes effect on the next ReInit.
		cList[0] = color;
		cList[1] = color;
		cList[2] = color;
		cList[3] = color;
		mesh.colors = cList;
		mesh.uv = uvList;
		
		mr = gameObject.GetComponent<MeshRenderer>();
		if (mr == null)
		{
			mr = gameObject.AddComponent<MeshRenderer>();
		}
		
		if (mr != null)
		{
			mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			mr.receiveShadows = false;
			mr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
			mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		}
	}
	
	
	private void UpdateMesh()
	{
	    //set uv
	    //set pixel position
	    Frame currFrame = TextureConfig.GetFrameInfoByName(currFrameName);
	    // An unknown frame name leaves the previous geometry in place.
	    if (currFrame == null)
	        return;
	    
		int TextureWidth = TextureConfig.TextureWidth;
	    int TextureHeight = TextureConfig.TextureHeight;

	    // Atlas y counts down from the top while v counts up, hence TextureHeight minus y. For
	    // example, a frame at y 0 with h 64 in a 256-high atlas spans v 1 to 0.75. A rotated frame
	    // occupies h by w pixels in the atlas.
	    if (currFrame.rotated) //is rotated
	    {
	        uvList[0].Set((float)(currFrame.x + currFrame.h) / TextureWidth, (float)(TextureHeight - currFrame.y) / TextureHeight);
	        uvList[1].Set((float)currFrame.x / TextureWidth, uvList[0].y);
	        uvList[2].Set(uvList[0].x, (float)(TextureHeight - currFrame.y - currFrame.w) / TextureHeight);
	        uvList[3].Set(uvList[1].x, uvList[2].y);
	    }
	    else
		{
	        uvList[0].Set((float)currFrame.x / TextureWidth, (float)(TextureHeight - currFrame.y) / TextureHeight);
	        uvList[1].Set(uvList[0].x, (float)(TextureHeight - currFrame.y - currFrame.h) / TextureHeight);
	        uvList[2].Set((float)(currFrame.x + currFrame.w) / TextureWidth, uvList[0].y);
	        uvList[3].Set(uvList[2].x, uvList[1].y);
		}
	    if (IsCenterSourceOrigin)
	    {
	        SourceOrigin.x = currFrame.source_w / 2;
	        SourceOrigin.y = currFrame.source_h / 2;
	    }
	    // Vertex 0 is the frame's top-left corner: the trim offset relative to SourceOrigin, with
	    // y flipped to point up. The other corners add w and h in pixels, then all four are
	    // divided by PixelsPreUnit.
	    vList[0].Set(currFrame.source_x - SourceOrigin.x, SourceOrigin.y - currFrame.source_y , 0);
	    vList[1].Set(vList[0].x , vList[0].y - currFrame.h , 0);
	    vList[2].Set(vList[0].x + currFrame.w, vList[0].y , 0);
	    vList[3].Set(vList[2].x, vList[1].y, 0);
		
		vList[0] = vList[0]/PixelsPreUnit;
        vList[1] = vList[1]/PixelsPreUnit;
        vList[2] = vList[2]/PixelsPreUnit;
        vList[3] = vList[3]/PixelsPreUnit;
		
		if (IsResve)
	    {
	        Vector3 tempPos = new Vector3(vList[0].x, vList[0].y, vList[0].z);
            vList[0].Set(-vList[2].x, vList[2].y, vList[2].z);
            vList[2].Set(-tempPos.x, tempPos.y, tempPos.z);
            tempPos.Set(vList[1].x, vList[1].y, vList[1].z);
            vList[1].Set(-vList[3].x, vList[3].y, vList[3].z);
            vList[3].Set(-tempPos.x, tempPos.y, tempPos.z);

            Vector2 tempuv = new Vector2(uvList[0].x, uvList[0].y);
            uvList[0].Set(uvList[2].x, uvList[2].y);
            uvList[2].Set(tempuv.x, tempuv.y);
            tempuv.Set(uvList[1].x, uvList[1].y);
            uvList[1].Set(uvList[3].x, uvList[3].y);
            uvList[3].Set(tempuv.x, tempuv.y);
	    }
	    

	    if (mf != null)
	    {
	        Mesh mesh = mf.mesh;
	        mesh.vertices = vList;
	        mesh.uv = uvList;
	    }
	

	}
	
	
    protected virtual void OnDestroy()
    {
        WorldMapUpdateManager.RemoveItem(this);
    }

}
