using UnityEngine;

/// <summary>
/// Grid mesh on the XZ plane whose heights ripple outward from a point that sweeps back and forth
/// along X.
/// </summary>
public class FogGroundMesh : MonoBehaviour
{
	private MeshFilter mf;
	private Mesh mesh;
	
	private Vector2 currPt = new Vector2(0,0);//circleCenter 
	private int apDir = 1; //1 | -1
	
	float wavePhase; //use as interval of sin
	bool meshInitialized;

	//* Difine the ground seems like water surface
	public int cellSize = 1;
	public int rowCount = 5;
	public int colCount = 5;

	public float apSpeed = 0.03f; //Apearance travel speed
	public float waveStep = 0.02f;//interval of wave
	public float waveHeight = 0.25f; // wave height
	public float waveMulti = 2; //make wave more ape
	
	// Use this for initialization
	void Start ()
	{
		mf = GetComponent<MeshFilter>();
		if (mf)
		{
			mesh = mf.mesh;
			if (mesh)
			{
				CreateMesh();
			}
		}
	}
	private int[] triList; 

    // Update is called once per frame
	void Update ()
	{
	    if (meshInitialized == false)
	        return;
		// Heights are recomputed from the original X and Z each frame, so the Y written last frame
		// never adds up.
		Vector3[] vList = mf.mesh.vertices;
		for (int i = 0; i < vList.Length; i ++)
		{
			float x = vList[i].x;
			float y = vList[i].z;
			
			//caculate height by distance from circle center
			float distanceToCurrPt = Mathf.Sqrt((x-currPt.x)*(x-currPt.x) + (y-currPt.y)*(y-currPt.y));
			
			//use sin to caculate wave
			float height = (Mathf.Sin(distanceToCurrPt*waveMulti -wavePhase)+1)/2 * waveHeight;
			
			vList[i].Set(x, height, y);
		}
		
		mf.mesh.vertices = vList;
		
		wavePhase+=waveStep;
		
		// The centre bounces between 0 and the grid width, cellSize*colCount; with the defaults
		// that is 0 to 5.
		if (currPt.x <= 0)
		{
			apDir = 1;
		}
		else if (currPt.x > cellSize * colCount)
		{
			apDir = -1;
		}
		
		currPt.x += apDir*apSpeed;
	}

	void CreateMesh()
	{
		int cellCount = rowCount * colCount;
		// A 5x5 grid of cells needs 6x6 = 36 vertices.
		int ptCount = (rowCount + 1) * (colCount + 1);
		Vector3[] vList = new Vector3[ptCount];
		Vector2[] uvList = new Vector2[ptCount];
		Color[] cList = new Color[ptCount];
		float uvOffsetX = 1/(float)colCount;
		float uvOffsetY = 1/(float)rowCount;
		
		//fill vertices
		for (int i = 0; i < ptCount; i ++)
		{
			int currCol = i % (colCount + 1);
			// This is already integer division, so the floor does nothing; the vertex index is
			// row*(colCount+1)+col.
			int currRow = Mathf.FloorToInt(i / (colCount + 1));
	
			float x = currCol * cellSize;
			float y = currRow * cellSize;
			
			vList[i].Set(x, 0, y);
			uvList[i].Set(uvOffsetX * currCol, uvOffsetY * currRow);
			
			//caculate color , equal to v
			if (currRow == 0)
			{
				cList[i].r = 0;
			}
			else if (currRow == 1)
			{
				cList[i].r = 0.5f;
			}
			else
			{
				cList[i].r = 1;
			}
		}
		
		//fill triangles
		int triPointCount = cellCount * 6;
		triList = new int[triPointCount];
		for (int i = 0; i < cellCount; i ++)
		{
			int row = Mathf.FloorToInt(i/ colCount);
			int col = i % colCount;
			// The bottom-left vertex of a cell skips one extra vertex per row, because rows hold
			// colCount+1 points.
			int index = (row)*(colCount + 1) + col ;
			
			int currIndex = i * 6;
			triList[currIndex] = index;
			triList[currIndex+1] = index + (colCount+1);
			triList[currIndex+2] = index + 1;
			
			triList[currIndex+3] = index + (colCount+1); 
			triList[currIndex+4] = index + (colCount+2); 
			triList[currIndex+5] = index + 1; 
		}
		
		Mesh newmesh = mf.mesh;//oper properties will have chance to produce WARN(Mesh duplicate)
		// A mesh the filter already holds is emptied, so its triangles cannot refuse a smaller grid.
		newmesh.Clear();
		
		mf.mesh.vertices = vList;
		mf.mesh.triangles = triList;
		mf.mesh.uv = uvList;
		mf.mesh.colors = cList;
		meshInitialized = true;
	}
}
