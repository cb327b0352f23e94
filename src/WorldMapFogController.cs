/*
 * Gives this object a quad sized to the world camera's orthographic view and destroys that mesh
 * with the object. The size is computed once in Awake, so worldCamera must be set before then, and
 * later zoom or aspect changes are not reflected.
 */
using UnityEngine;

public class WorldMapFogController : MonoBehaviour {
    public Camera worldCamera;

    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;
    private Material fogMaterial;
    private Mesh screenMesh;

    void Awake () {
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();
        screenMesh = CreateFullScreenMesh();
        meshFilter.mesh = screenMesh;
    }

    void OnDestroy () {
        Destroy(screenMesh);
    }

    private Mesh CreateFullScreenMesh () {
        // Example: orthographicSize 5 and aspect 16/9 give h = 10 and w ≈ 17.78, corners at ±8.89,
        // ±5.
        float h = worldCamera.orthographicSize * 2f;
        float w = h * worldCamera.aspect;

        Vector3[] v = new Vector3[4];
        Vector2[] uv = new Vector2[4];
        int[] t = new int[6] { 1, 2, 3, 2, 1, 0 };
        v[0] = new Vector3(-w / 2, h / 2, 0);
        v[1] = new Vector3(-w / 2, -h / 2, 0);
        v[2] = new Vector3(w / 2, h / 2, 0);
        v[3] = new Vector3(w / 2, -h / 2, 0);

        uv[0] = new Vector2(0, 1);
        uv[1] = new Vector2(0, 0);
        uv[2] = new Vector2(1, 1);
        uv[3] = new Vector2(1, 0);

        Mesh mesh = new Mesh();
        mesh.Clear();
        mesh.vertices = v;
        mesh.uv = uv;
        mesh.triangles = t;

        return mesh;
    }
}
