/*
 * Builds BirdEffectQuadSprite meshes from a texture-pack JSON sheet and checks their vertices,
 * UVs, triangles, animation and the shared update list. Pack makes a prefab whose
 * TexturePackMaterial carries a material and the sheet text. Quad points a sprite at that prefab
 * with 16 pixels a unit and a source origin of (8,8), and ReInit parses the sheet and builds the
 * mesh that MeshOf reads back. Parsed sheets are kept in the static WorldMapBaseQuad.configTable
 * under the material's name, and quads are ticked through the static WorldMapUpdateManager, so the
 * constructor empties both before every test.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Counts the central updates it gets.</summary>
    public class CountingQuad : WorldMapBaseQuad
    {
        public int updates;

        public override void UpdateHandler()
        {
            updates++;
        }
    }

    public class QuadSpriteTests : EngineState
    {
        // A 256x128 sheet: "a" trimmed (offset 4,6 in a 72x40 image), "b" stored rotated in a 33x64 image.
        internal const string Sheet = """
            {"frames": {
              "a.png": {"frame": {"x": 10, "y": 20, "w": 64, "h": 32}, "rotated": false,
                        "spriteSourceSize": {"x": 4, "y": 6, "w": 64, "h": 32}, "sourceSize": {"w": 72, "h": 40}},
              "b.png": {"frame": {"x": 100, "y": 0, "w": 32, "h": 64}, "rotated": true,
                        "spriteSourceSize": {"x": 0, "y": 0, "w": 32, "h": 64}, "sourceSize": {"w": 33, "h": 64}}},
             "meta": {"size": {"w": 256, "h": 128}}}
            """;

        public QuadSpriteTests()
        {
            WorldMapBaseQuad.configTable.Clear();
            WorldMapUpdateManager.RemoveAll();
        }

        internal static GameObject Pack(string materialName, string sheet)
        {
            GameObject pack = new GameObject("pack");
            TexturePackMaterial tpm = pack.AddComponent<TexturePackMaterial>();
            // The material name is the key for the parsed sheet, so two packs with the same name
            // share one parse until the table is cleared.
            tpm.material = new Material(Shader.Find("Sprite")) { name = materialName };
            tpm.textureJsonConfig = sheet;
            return pack;
        }

        private static BirdEffectQuadSprite Quad(GameObject pack, params string[] names)
        {
            BirdEffectQuadSprite quad = new GameObject("bird").AddComponent<BirdEffectQuadSprite>();
            quad.TexturePackPrefab = pack;
            quad.PixelsPreUnit = 16;
            quad.SourceOrigin = new Vector2(8, 8);
            quad.SpriteNames = names;
            return quad;
        }

        private static Mesh MeshOf(Component quad)
        {
            return quad.GetComponent<MeshFilter>().mesh;
        }

        [Fact]
        public void ReInitBuildsTheQuadOfATrimmedFrame()
        {
            BirdEffectQuadSprite quad = Quad(Pack("birds", Sheet), "a.png");
            quad.ReInit();

            // Vertices run left-top, left-bottom, right-top, right-bottom; the triangles (1,2,3)
            // and (2,1,0) cover the quad with those four corners.
            Mesh mesh = MeshOf(quad);
            // Pixels from the origin (8,8): x 4-8 .. 68-8, y 8-6 .. 2-32, over 16 pixels a unit.
            Near(new[] { -0.25f, 0.125f, -0.25f, -1.875f, 3.75f, 0.125f, 3.75f, -1.875f }, mesh.vertices);
            // u 10/256 .. 74/256; v (128-20)/128 .. (128-52)/128.
            Near(new[] { 0.0390625f, 0.84375f, 0.0390625f, 0.59375f, 0.2890625f, 0.84375f, 0.2890625f, 0.59375f }, mesh.uv);
            Assert.Equal(new[] { 1, 2, 3, 2, 1, 0 }, mesh.triangles);
            // The renderer is given the sprite's own material object, not a copy of it.
            Assert.Same(quad.mat, quad.GetComponent<MeshRenderer>().sharedMaterial);
        }

        [Fact]
        public void ReInitAfterClearBuildsTheQuadAndItsColoursAgain()
        {
            GameObject pack = Pack("birds", Sheet);
            BirdEffectQuadSprite quad = Quad(pack, "a.png");
            // The colour set before the first build must come back on all four vertices after
            // Clear and a second ReInit; the prefab is assigned again before that rebuild.
            quad.color = new Color(1f, 0f, 0f);
            quad.ReInit();
            quad.Clear();
            quad.TexturePackPrefab = pack;
            quad.ReInit();

            Assert.Equal(new[] { 1, 2, 3, 2, 1, 0 }, MeshOf(quad).triangles);
            Assert.Equal(new[] { quad.color, quad.color, quad.color, quad.color }, MeshOf(quad).colors);
        }

        [Fact]
        public void ReInitMirrorsAndCentresFrames()
        {
            BirdEffectQuadSprite mirrored = Quad(Pack("birds", Sheet), "a.png");
            // IsResve mirrors about the origin: x runs from -(68-8)/16 = -3.75 to -(4-8)/16 =
            // 0.25, and the u values swap ends so the image is flipped too.
            mirrored.IsResve = true;
            mirrored.ReInit();
            Near(new[] { -3.75f, 0.125f, -3.75f, -1.875f, 0.25f, 0.125f, 0.25f, -1.875f }, MeshOf(mirrored).vertices);
            Near(new[] { 0.2890625f, 0.84375f, 0.2890625f, 0.59375f, 0.0390625f, 0.84375f, 0.0390625f, 0.59375f }, MeshOf(mirrored).uv);

            // The rotated frame takes 64 by 32 pixels of the sheet; its centre is (33/2, 64/2) = (16, 32).
            BirdEffectQuadSprite centred = Quad(Pack("birds", Sheet), "b.png");
            centred.IsCenterSourceOrigin = true;
            centred.ReInit();
            // With the centre as origin, x runs from (0-16)/16 = -1 to (32-16)/16 = 1 and y from
            // 32/16 = 2 to (32-64)/16 = -2; the UVs cover sheet x 100..164 (0.390625..0.640625)
            // and y 0..32 (v 1..0.75), with the corners turned a quarter turn against the
            // vertices.
            Near(new[] { -1f, 2f, -1f, -2f, 1f, 2f, 1f, -2f }, MeshOf(centred).vertices);
            Near(new[] { 0.640625f, 1f, 0.390625f, 1f, 0.640625f, 0.75f, 0.390625f, 0.75f }, MeshOf(centred).uv);
        }

        private static string Shown(Component quad)
        {
            // The first vertex's u tells the frames apart: 10/256 for a, 164/256 for b.
            return MeshOf(quad).uv[0].x < 0.1f ? "a" : "b";
        }

        private static string Play(BirdEffectQuadSprite quad, int frames)
        {
            // The string holds the frame shown before the loop and after each step, so it is
            // frames + 1 letters long.
            string shown = Shown(quad);
            for (int i = 0; i < frames; i++)
            {
                // Each step advances engine time by 0.1 s and then ticks every registered quad
                // once.
                EngineLoop.RunFrame(0.1f);
                WorldMapUpdateManager.Update();
                shown += Shown(quad);
            }
            return shown;
        }

        [Fact]
        public void AnimationStepsAFrameEachTenthOfASecondAndLoopsOrStops()
        {
            BirdEffectQuadSprite looping = Quad(Pack("birds", Sheet), "a.png", "b.png");
            looping.ReInit();
            // The first tick leaves a in place, and each later tick switches to the other frame.
            Assert.Equal("aababab", Play(looping, 6));

            BirdEffectQuadSprite once = Quad(Pack("birds", Sheet), "a.png", "b.png");
            once.IsLoop = false;
            once.ReInit();
            // Without IsLoop the quad stops on its last frame, b, and stays there.
            Assert.Equal("aabbbb", Play(once, 5));

            // A single frame stays still; Clear empties a playing quad for good.
            looping.SpriteNames = new[] { "a.png" };
            looping.ReInit();
            once.ReInit();
            once.Clear();
            Assert.Equal("aaa", Play(looping, 2));
            // The cleared quad still has no UVs after the two update ticks that ran since Clear.
            Assert.Empty(MeshOf(once).uv);
        }

        [Fact]
        public void ARestartDropsTheParsedSheets()
        {
            BirdEffectQuadSprite quad = Quad(Pack("birds", Sheet), "a.png");
            quad.ReInit();
            Assert.Equal("a", Shown(quad));

            // The same material name with a new sheet: the parsed one is kept until GameManager clears the table.
            quad.TexturePackPrefab = Pack("birds", Sheet.Replace("\"x\": 10,", "\"x\": 200,"));
            quad.ReInit();
            // Same material name: the cached parse of the old sheet still gives u 10/256.
            Assert.Equal("a", Shown(quad));
            WorldMapBaseQuad.configTable.Clear();
            quad.ReInit();
            // Once the table is cleared, the new sheet is parsed: u = 200/256 = 0.78125.
            Assert.Equal(0.78125f, MeshOf(quad).uv[0].x);
        }

        [Fact]
        public void TheUpdateManagerUpdatesLiveActiveQuadsOnceAndDropsDestroyedOnes()
        {
            CountingQuad live = new GameObject("live").AddComponent<CountingQuad>();
            CountingQuad hidden = new GameObject("hidden").AddComponent<CountingQuad>();
            CountingQuad destroyed = new GameObject("destroyed").AddComponent<CountingQuad>();
            WorldMapUpdateManager.AddItem(live);
            // live is added twice but is expected to get only one update per tick.
            WorldMapUpdateManager.AddItem(live);
            WorldMapUpdateManager.AddItem(hidden);
            WorldMapUpdateManager.AddItem(destroyed);
            hidden.gameObject.SetActive(false);
            Object.DestroyImmediate(destroyed.gameObject);

            WorldMapUpdateManager.Update();
            // The inactive quad is skipped, and the destroyed one gets nothing.
            Assert.Equal(new[] { 1, 0, 0 }, new[] { live.updates, hidden.updates, destroyed.updates });

            // The destroyed quad is gone from the list; the hidden one comes back when shown.
            hidden.gameObject.SetActive(true);
            WorldMapUpdateManager.Update();
            WorldMapUpdateManager.RemoveItem(live);
            WorldMapUpdateManager.Update();
            // Trace: the second tick gives live 2 and hidden 1; after RemoveItem(live) the third
            // gives hidden 2 while live stays at 2.
            Assert.Equal(new[] { 2, 2, 0 }, new[] { live.updates, hidden.updates, destroyed.updates });

            WorldMapUpdateManager.RemoveAll();
            WorldMapUpdateManager.Update();
            // RemoveAll empties the list, so the last tick changes no counter.
            Assert.Equal(2, hidden.updates);
        }
    }
}
