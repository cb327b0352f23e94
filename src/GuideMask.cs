/*
 * Builds a flat mask mesh: a fixed 3000 by 3000 square with a centred rectangular hole of width by
 * height, covered by eight triangles around the hole and none inside it. Start creates the mesh
 * and marks it ready. SetPosAndSize moves the object and rebuilds the mesh only when the size
 * changes.
 */
using UnityEngine;

public class GuideMask : MonoBehaviour
{
    public float width = 1500.0f;
    public float height = 1500.0f;

    const float MAX_WIDTH = 3000.0f;
    const float MAX_HEIGHT = 3000.0f;

    Mesh mesh;
    MeshFilter mf;
    MeshRenderer mr;
    private bool initialized;
    private int[] triList = new int[] { 0, 1, 4, 4, 1, 5, 5, 1, 7, 7, 1, 3, 7, 3, 2, 7, 2, 6, 6, 2, 4, 4, 2, 0 };

    void Start()
    {
        //Create Mesh 
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        mf = gameObject.GetComponent<MeshFilter>();
        mr = gameObject.GetComponent<MeshRenderer>();
        initialized = true;

        UpdateMesh();
    }
    
    void Update()
    {
    }

    void OnDestroy()
    {
        Destroy(mesh);
    }

    /// <summary>
    /// Before Start, a size change is only stored, because UpdateMesh returns until initialized is
    /// set; Start then builds with the stored size.
    /// </summary>
    public void SetPosAndSize(float x, float y, float w, float h)
    {
        this.transform.localPosition = new Vector3(x, y, 0);
        if (w == width && h == height)
            return;
        width = w;
        height = h;
        UpdateMesh();
    }

	void UpdateMesh()
	{
        if (!initialized)
            return;
        float mW = MAX_WIDTH / 2;
        float mH = MAX_HEIGHT / 2;

        // Example: width 1500 puts the hole's corners at x ±750, inside an outer edge at ±1500.
        float holeW = width / 2;
        float holeH = height / 2;

        Vector3[] vlist = new Vector3[8];

        vlist[0] = new Vector3(-mW, mH, 0);
        vlist[1] = new Vector3(mW, mH, 0);
        vlist[2] = new Vector3(-mW, -mH, 0);
        vlist[3] = new Vector3(mW, -mH, 0);

        vlist[4] = new Vector3(-holeW, holeH, 0);
        vlist[5] = new Vector3(holeW, holeH, 0);
        vlist[6] = new Vector3(-holeW, -holeH, 0);
        vlist[7] = new Vector3(holeW, -holeH, 0);

        if (mesh != null)
        {
            mesh.Clear();
            mesh.vertices = vlist;
            mesh.triangles = triList;

            if (mf != null)
            {
                mf.mesh = mesh;
            }
        }
	}
}
