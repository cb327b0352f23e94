/*
 * These tests cover world-view components driven by engine frames on a 2000 by 1000 screen. The
 * fog quad is sized to the orthographic camera, and the ground mesh is built as a grid and rippled
 * each frame. A billboard re-aims at the main camera every two seconds, and a screenshot component
 * keeps one blurred shot per backdrop window, driven by window events. The event manager is reset
 * before and after each test, so handlers registered by components never reach another test.
 */
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class WorldViewTests : EngineState, System.IDisposable
    {
        public WorldViewTests()
        {
            // Gives an aspect of 2, which the fog quad's width depends on.
            Screen.width = 2000;
            Screen.height = 1000;
            EventManager.instance.Init();
        }

        public new void Dispose()
        {
            EventManager.instance.Init();
            base.Dispose();
        }

        [Fact]
        public void TheFogQuadCoversTheOrthographicView()
        {
            Camera world = new GameObject("world").AddComponent<Camera>();
            world.orthographic = true;
            world.orthographicSize = 5f;
            GameObject fog = new GameObject("fog");
            fog.SetActive(false);
            fog.AddComponent<MeshFilter>();
            fog.AddComponent<MeshRenderer>();
            fog.AddComponent<WorldMapFogController>().worldCamera = world;
            // The camera is set while the object is inactive, so it is already in place when the
            // component sets itself up on activation.
            fog.SetActive(true);

            // Height 2 x 5 = 10, width 10 x 2000/1000 = 20.
            Mesh mesh = fog.GetComponent<MeshFilter>().mesh;
            Near(new[] { -10f, 5f, -10f, -5f, 10f, 5f, 10f, -5f }, mesh.vertices);
            Near(new[] { 0f, 1f, 0f, 0f, 1f, 1f, 1f, 0f }, mesh.uv);
            // The two triangles share the diagonal between vertices 1 and 2.
            Assert.Equal(new[] { 1, 2, 3, 2, 1, 0 }, mesh.triangles);
        }

        [Fact]
        public void TheGroundBuildsItsGridOnStartAndRipplesEachFrame()
        {
            GameObject ground = new GameObject("ground");
            ground.AddComponent<MeshFilter>();
            FogGroundMesh fog = ground.AddComponent<FogGroundMesh>();
            // One row and two columns of cells give 2 × 3 = 6 vertices and 2 × 2 = 4 triangles.
            fog.rowCount = 1;
            fog.colCount = 2;

            EngineLoop.RunFrame(0.1f);
            Mesh mesh = ground.GetComponent<MeshFilter>().mesh;
            Assert.Equal(new[] { 0, 3, 1, 3, 4, 1, 1, 4, 2, 4, 5, 2 }, mesh.triangles);
            Near(new[] { 0f, 0f, 0.5f, 0f, 1f, 0f, 0f, 1f, 0.5f, 1f, 1f, 1f }, mesh.uv);
            // The red channel is 0 along the first row of vertices and 0.5 along the second.
            Assert.Equal(new[] { 0f, 0f, 0f, 0.5f, 0.5f, 0.5f }, System.Array.ConvertAll(mesh.colors, c => c.r));
            // Height (sin(2d - k) + 1) / 2 x 0.25 at distance d from the wave's centre, first at (0,0) with k = 0:
            // 0.125 at (0,0), (sin 2 + 1) / 8 = 0.238662 at (1,0), (sin 2.828427 + 1) / 8 = 0.163509 at (1,1).
            Vector3[] v = mesh.vertices;
            Assert.Equal(new[] { 0f, 1f, 2f, 0f, 1f, 2f }, System.Array.ConvertAll(v, p => p.x));
            Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f }, System.Array.ConvertAll(v, p => p.z));
            Assert.Equal(0.125f, v[0].y, 5);
            Assert.Equal(0.2386622f, v[1].y, 5);
            Assert.Equal(0.1635090f, v[4].y, 5);

            // Then the centre is at (0.03,0) and k = 0.02: (sin 0.04 + 1) / 8 = 0.129999 at (0,0).
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(0.1299987f, ground.GetComponent<MeshFilter>().mesh.vertices[0].y, 5);
        }

        [Fact]
        public void TheGroundReplacesALargerMeshItsFilterHolds()
        {
            GameObject ground = new GameObject("ground");
            Mesh plane = ground.AddComponent<MeshFilter>().mesh;
            // The filter starts with a 9-vertex mesh, more than the grid needs; after the first
            // frame, vertices and uvs both match the 6-vertex grid.
            plane.vertices = new Vector3[9];
            plane.triangles = new[] { 0, 4, 8 };
            FogGroundMesh fog = ground.AddComponent<FogGroundMesh>();
            fog.rowCount = 1;
            fog.colCount = 2;

            EngineLoop.RunFrame(0.1f);
            Mesh mesh = ground.GetComponent<MeshFilter>().mesh;
            Assert.Equal(6, mesh.vertices.Length);
            Assert.Equal(6, mesh.uv.Length);
        }

        [Fact]
        public void TheBillboardTurnsToTheMainCameraEveryTwoSeconds()
        {
            GameObject eye = new GameObject("eye");
            eye.AddComponent<Camera>();
            eye.tag = "MainCamera";
            eye.transform.position = new Vector3(0f, 10f, -10f);
            eye.transform.LookAt(Vector3.zero);
            Transform board = new GameObject("board").transform;
            board.position = new Vector3(5f, 0f, 3f);
            board.gameObject.AddComponent<FaceToCamera>();
            Transform reversed = new GameObject("reversed").transform;
            reversed.gameObject.SetActive(false);
            // The reverse flag is set before activation, so the reversed billboard's first
            // alignment already faces back at the camera.
            reversed.gameObject.AddComponent<FaceToCamera>().isReverse = true;
            reversed.gameObject.SetActive(true);

            // The camera looks 45 degrees down: the board faces the same way, the reversed one back at it.
            Vector3 forward = new Vector3(0f, 0f, 1f);
            Near(new Vector3(0f, -0.707107f, 0.707107f), board.rotation * forward);
            Near(new Vector3(0f, 0.707107f, -0.707107f), reversed.rotation * forward);

            eye.transform.LookAt(new Vector3(10f, 10f, -10f));
            // 1.5 s is short of the two-second interval, so the board keeps its old facing; the
            // next 0.5 s reaches it and the board turns to the new view direction.
            EngineLoop.RunFrame(1.5f);
            Near(new Vector3(0f, -0.707107f, 0.707107f), board.rotation * forward);
            EngineLoop.RunFrame(0.5f);
            Near(new Vector3(1f, 0f, 0f), board.rotation * forward);
        }

        [Fact]
        public void WindowsThatNeedABackdropGetABlurredShotKeptUntilTheyClose()
        {
            GameObject eye = new GameObject("ui camera");
            Camera camera = eye.AddComponent<Camera>();
            ScreenshotsToRT shots = eye.AddComponent<ScreenshotsToRT>();
            // Two blur passes are set on the material, and the output is a 4 by 8 texture; any of
            // its pixels shows the shot's colour.
            shots.BlurMaterial = new Material(Shader.Find("Blur")) { passCount = 2 };
            shots.OutputRT = new RenderTexture(4, 8, 0);
            Color red = new Color(1f, 0f, 0f);
            Color green = new Color(0f, 1f, 0f);

            camera.backgroundColor = red;
            EventManager.instance.SendEvent("WINDOW_LIFE_READY_OPEN", null, "bag", true);
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(red, shots.OutputRT.GetPixel(3, 7));
            camera.backgroundColor = green;
            EventManager.instance.SendEvent("WINDOW_LIFE_READY_OPEN", null, "hero", true);
            // A ready-open with a false flag takes no shot, so only the bag and the hero are
            // counted.
            EventManager.instance.SendEvent("WINDOW_LIFE_READY_OPEN", null, "tips", false);
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(green, shots.OutputRT.GetPixel(0, 0));
            Assert.Equal(2, shots.ShowCount);

            // Showing the bag again puts its shot back at once and drops the hero's above it.
            camera.backgroundColor = new Color(0f, 0f, 1f);
            EventManager.instance.SendEvent("WINDOW_SHOW", null, "hero", false);
            EventManager.instance.SendEvent("WINDOW_SHOW", null, "bag", true);
            Assert.Equal(red, shots.OutputRT.GetPixel(0, 0));
            Assert.Equal(1, shots.ShowCount);
            EngineLoop.RunFrame(0.1f);
            Assert.Equal(red, shots.OutputRT.GetPixel(0, 0));

            EventManager.instance.SendEvent("WINDOW_CLOSE", null, "bag");
            // Closing the bag, the last shot kept, brings the count to 0.
            Assert.Equal(0, shots.ShowCount);
        }
    }
}
