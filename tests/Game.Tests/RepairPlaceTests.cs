/*
 * Plays full repair and furnishing sessions on the House1 prefab. Before each Start the prefab is
 * edited in place: a broken wall, step meshes and colliders, furniture slots, and the colour
 * toggles on the progress panel. Each test enters the house, clicks its GameSelectPoint and sweeps
 * or picks buttons. It then checks HandleType, gold, FurnitureAddition, the textures on the wall
 * materials and the scene objects through small helpers. Veteran gives a player past the tutorial,
 * while a plain GameRun gives a beginner.
 */
using System.Collections.Generic;
using System.Linq;
using braneLia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Repairing a broken wall, placing furniture and the paid and ad colours, run from the start
// with a furnished House1 prefab, and the rules they rest on.
public class RepairPlaceTests
{
    // Furnishes the blank House1 prefab: wall 1 (or 2) broken with three step meshes whose box
    // colliders are tagged BreakWallShape, the ground done, and the given furniture slots.
    static GameObject House(int brokenWall, int slots = 0)
    {
        // The loaded prefab asset itself is edited, so the instances the game spawns after Start
        // carry these changes. Each call must therefore come before run.Start.
        GameObject house = Resources.Load("House/House1") as GameObject;
        house.transform.Find("Ground").tag = "Finish";
        for (int w = 1; w <= 2; w++)
        {
            // Both walls get 8×8 original and hole textures. Only the wall numbered brokenWall is
            // marked broken, and 0 leaves both walls whole.
            SaveWallTex data = house.transform.Find("Wall" + w).GetComponent<SaveWallTex>();
            data.IsBreakWall = w == brokenWall;
            data.m_texOriginal = new Texture2D(8, 8);
            data.m_texDong = new Texture2D(8, 8);
        }
        if (brokenWall > 0)
        {
            // The camera looks at the wall from the pose CameraHandle gives it; the steps sit 5 units
            // ahead of it, axis-aligned in the world, with a vertex grid over the box.
            Vector3 cam = brokenWall == 1 ? new Vector3(1.35f, -0.05f, -2.8f) : new Vector3(-3.94f, -0.05f, -2.98f);
            // Rotating (0,0,5) by a yaw of −45° gives about (−3.54, 0, 3.54). For wall 1 the point
            // is then about (−2.19, −0.05, 0.74).
            Vector3 world = cam + Quaternion.Euler(new Vector3(0, brokenWall == 1 ? -45f : 45f, 0)) * new Vector3(0, 0, 5);
            // The same −135° yaw is applied to both the local position and the local rotation of
            // each step.
            Quaternion back = Quaternion.Euler(new Vector3(0, -135, 0));
            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            // Gives a 9×9×9 grid of 729 vertices from −1 to 1 in steps of 0.25, which matches the
            // 2-unit box below. For u, x + z wraps at 9: x = 5, z = 6 gives 11 % 9 = 2, so u =
            // 0.25.
            for (int x = 0; x <= 8; x++)
                for (int y = 0; y <= 8; y++)
                    for (int z = 0; z <= 8; z++)
                    {
                        verts.Add(new Vector3(x / 4f - 1, y / 4f - 1, z / 4f - 1));
                        uvs.Add(new Vector2(((x + z) % 9) / 8f, y / 8f));
                    }
            // Only vertices and UVs are set, and all three steps share this one mesh.
            Mesh mesh = new Mesh { vertices = verts.ToArray(), uv = uvs.ToArray() };
            for (int s = 1; s <= 3; s++)
            {
                Transform step = house.transform.Find("Wall" + brokenWall + "/BreakWall/BreakWallStep" + s);
                step.localPosition = back * world;
                step.localRotation = back;
                step.gameObject.GetComponent<MeshFilter>().mesh = mesh;
                step.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
                step.tag = "BreakWallShape";
            }
        }
        // Sofa and Bed get a MeshRenderer so their placed materials can be read. Lamp has none.
        for (int i = 1; i <= slots; i++)
        {
            SvaePlaceObjInfo info = house.transform.Find("PlaceObj/Slot" + i).GetComponent<SvaePlaceObjInfo>();
            info.obj1 = new GameObject("Sofa" + i);
            info.obj1.AddComponent<MeshRenderer>();
            info.obj2 = new GameObject("Bed" + i);
            info.obj2.AddComponent<MeshRenderer>();
            info.obj3 = new GameObject("Lamp" + i);
            info.tex1 = new Texture2D(4, 4);
        }
        return house;
    }

    // A player who finished the tutorial (no free ads for beginners), with the given gold.
    static GameRun Veteran(int gold = 5000)
    {
        // The lambda runs on the run's setup before Start, so the saves are in place when the menu
        // loads.
        return new GameRun(_ =>
        {
            PlayerPrefs.SetString("Beginner", "true");
            PlayerPrefs.SetInt("MyMoney", gold);
        });
    }

    static int Points()
    {
        // Counts only the active point clones; points hidden while a bar is open are not counted.
        return Player.SceneObjects().Count(o => o.name == "GameSelectPoint(Clone)" && o.activeInHierarchy);
    }

    // The pieces under a slot (Find would fill in a missing child on the blank-prefab house).
    static string Pieces(Transform slot)
    {
        return string.Join(",", slot.Cast<Transform>().Select(c => c.name));
    }

    static int Gold()
    {
        return UIManager.Instance.GetGold();
    }

    // Enters the house, starts the repair from its point and brings it through fill and trim to the
    // paint stage, checking each stage's progress and Complete.
    static void RepairToPaint(GameRun run)
    {
        // The waits let each stage settle before its sweep. Each stage needs its Complete press to
        // reach the next HandleType.
        run.EnterHouse();
        run.Click("GameSelectPoint(Clone)/Button");
        run.Wait(1.5f);
        Assert.Equal(HandleType.RepairStep1, MainManager.Instance.GetCurHandleType());
        run.Sweep(380, 700, 880, 1040, 12, 2.5f);
        run.Click("PanelProgress(Clone)/BtnComplete");
        Assert.Equal(HandleType.RepairStep2, MainManager.Instance.GetCurHandleType());
        run.Wait(2);
        run.Sweep(380, 700, 880, 1040, 12, 2.5f);
        run.Click("PanelProgress(Clone)/BtnComplete");
        Assert.Equal(HandleType.RepairStep3, MainManager.Instance.GetCurHandleType());
        run.Wait(2);
    }

    static Material Mat(string name)
    {
        return Resources.Load("Material/Wall/" + name) as Material;
    }

    static int WhitePixels(Texture tex)
    {
        // The texture must be a RenderTexture or the cast throws. ReadPixels copies from the
        // active one, and only pixels with r and a exactly 1 are counted.
        RenderTexture.active = (RenderTexture)tex;
        Texture2D read = new Texture2D(tex.width, tex.height);
        read.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        return read.GetPixels().Count(c => c.r == 1f && c.a == 1f);
    }

    [Fact]
    public void BrokenWallIsFilledTrimmedAndPainted()
    {
        using (GameRun run = Veteran())
        {
            House(1);
            run.Start();
            run.EnterHouse();
            Transform wall = MainManager.Instance.GetHouse().Find("Wall1");
            // A broken wall shows BreakWall with WallDefault off, and offers one repair point.
            Assert.True(wall.Find("BreakWall").gameObject.activeSelf);
            Assert.False(wall.Find("WallDefault").gameObject.activeSelf);
            Assert.Equal(1, Points());
            run.Click("GameSelectPoint(Clone)/Button");
            run.Wait(1.5f);
            run.Sweep(380, 700, 880, 1040, 12, 2.5f);
            // The sweep throws more than 10 filler balls, whitens textRaw and passes 0.8 on the
            // slider before Complete.
            Assert.True(Player.SceneObjects().Count(o => o.name == "FillWallBall(Clone)") > 10);
            Assert.True(WhitePixels(run.Com.textRaw.texture) > 0);
            Assert.True(run.Find<Slider>("PanelProgress(Clone)/Slider").value > 0.8f);
            run.Click("PanelProgress(Clone)/BtnComplete");
            Assert.True(wall.Find("BreakWall/BreakWallStep2").gameObject.activeSelf);
            run.Wait(2);
            run.Sweep(380, 700, 880, 1040, 12, 2.5f);
            run.Click("PanelProgress(Clone)/BtnComplete");
            Assert.True(wall.Find("BreakWall/BreakWallStep3").gameObject.activeSelf);
            Assert.NotNull(run.Find<Toggle>("Bottom/Group/Toggle1"));
            run.Wait(2);
            // The paint stage sweeps a smaller region with fewer throws.
            run.Sweep(288, 1008, 384, 1152, 10, 2.5f);
            run.Click("PanelProgress(Clone)/BtnComplete");
            run.Wait(1);
            Assert.Equal(HandleType.Nont, MainManager.Instance.GetCurHandleType());
            Transform broken = wall.Find("BreakWall");
            Assert.Equal("Finish", broken.tag);
            Material onWall = broken.GetComponent<MeshRenderer>().materials[0];
            // StartsWith allows for a suffix on the instanced material's name.
            Assert.StartsWith("Wall1Default", onWall.name);
            // More than half of 512 × 512 is more than 131072 white pixels.
            Assert.True(WhitePixels(onWall.GetTexture("_MainTex")) > 512 * 512 / 2);
            Assert.Equal(0, Player.SceneObjects().Count(o => o.name == "FillWallBall(Clone)"));
            Assert.Null(run.Find<Slider>("PanelProgress(Clone)/Slider"));
        }
    }

    // Filler thrown where no vertex of the wall is within reach paints nothing.
    [Fact]
    public void FillOutOfReachOfEveryVertexPaintsNothing()
    {
        using (GameRun run = Veteran())
        {
            // Making step 1's box 6 units wide puts the hits up to 3 units from the centre, beyond
            // the vertex grid's reach of 1.
            House(1).transform.Find("Wall1/BreakWall/BreakWallStep1").GetComponent<BoxCollider>().size = new Vector3(6, 6, 6);
            run.Start();
            run.EnterHouse();
            run.Click("GameSelectPoint(Clone)/Button");
            run.Wait(1.5f);
            run.Sweep(380, 700, 880, 1040, 6, 1.5f);
            Assert.True(Player.SceneObjects().Count(o => o.name == "FillWallBall(Clone)") > 10);
            // The balls are thrown, yet textRaw stays without any white pixel.
            Assert.Equal(0, WhitePixels(run.Com.textRaw.texture));
        }
    }

    [Fact]
    public void FurnitureIsPreviewedBoughtAndPlaced()
    {
        using (GameRun run = Veteran(3250))
        {
            House(0, 2);
            run.Start();
            run.EnterHouse();
            // Two slots give two points, and all are hidden while the bar is open.
            Assert.Equal(2, Points());
            int gold = Gold();
            run.Click("GameSelectPoint(Clone)/Button");
            Assert.Equal(0, Points());
            // The additions are 1.2 × 140 = 168, 1.5 × 280 = 420 and 6 × 140 = 840.
            Assert.Equal("140", run.Text("Bottom/Button1/Text"));
            Assert.Equal("280", run.Text("Bottom/Button2/Text"));
            Assert.Equal(new[] { "+168", "+420", "+840" }, new[] { 1, 2, 3 }.Select(i => run.Text("Bottom/Button" + i + "R/Addition")));
            Assert.Null(run.Find<Button>("Bottom/BtnComplete"));
            // The preview clone is half transparent and drawn at queue 3002.
            run.Click("Bottom/Button1R");
            Transform slot = MainManager.Instance.GetHouse().Find("PlaceObj/Slot1");
            Material preview = slot.Find("Sofa1(Clone)").GetComponent<MeshRenderer>().material;
            Assert.Equal(0.5f, preview.GetColor("_Color").a);
            Assert.Equal(3002, preview.renderQueue);
            // Buying removes the preview and leaves only Bed1 at the opaque queue 2000. It adds
            // 420, plays the sound, spawns the yan effect, tags the slot Finish and closes the
            // bar.
            run.Click("Bottom/Button2");
            Assert.Equal(gold - 280, Gold());
            Assert.Equal(420, UIManager.Instance.FurnitureAddition);
            Assert.Equal("Bed1(Clone)", Pieces(slot));
            Assert.Equal(2000, slot.Find("Bed1(Clone)").GetComponent<MeshRenderer>().material.renderQueue);
            Assert.True(run.Logged("Play put_furniture"));
            Assert.Contains(Player.SceneObjects(), o => o.name == "yan(Clone)");
            Assert.Equal("Finish", slot.tag);
            Assert.Null(run.Find<Transform>("Bottom/Button1"));
            run.Wait(1);
            // Only slot 2's point remains.
            Assert.Equal(1, Points());

            // With too little gold left the first piece comes through the ad, free.
            gold = Gold();
            // 3250 minus the 2914 house price leaves 336, and 336 − 280 = 56, which is below 140.
            Assert.True(gold < 140);
            run.Click("GameSelectPoint(Clone)/Button");
            // When gold is short, the Free badge replaces the price text on Button1.
            Assert.True(run.Find<Transform>("Bottom/Button1/Free") != null);
            Assert.Null(run.Find<Text>("Bottom/Button1/Text"));
            run.Click("Bottom/Button1");
            Assert.True(run.Logged("Rewarded ad"));
            Assert.Equal(gold, Gold());
            // 420 + 168 = 588, with no gold taken for the ad piece.
            Assert.Equal(588, UIManager.Instance.FurnitureAddition);
            Assert.Equal("Sofa2(Clone)", Pieces(MainManager.Instance.GetHouse().Find("PlaceObj/Slot2")));
        }
    }

    // A restart from the pause menu while the furniture bar is open leaves the house playable.
    [Fact]
    public void ARestartWhileFurnishingLeavesTheHousePlayable()
    {
        using (GameRun run = Veteran())
        {
            House(0, 1);
            run.Start();
            run.EnterHouse();
            run.Click("GameSelectPoint(Clone)/Button");
            run.Click("PanelGameSelect(Clone)/Break");
            // Page/Button2 with its confirm is the restart path; after one second the slot's point
            // opens the bar again.
            run.Click("PanelBreak(Clone)/Page/Button2");
            run.Click("PanelBreak(Clone)/Comfirm/Button1");
            run.Wait(1);
            run.Click("GameSelectPoint(Clone)/Button");
            Assert.NotNull(run.Find<Button>("Bottom/Button1"));
        }
    }

    // Furnishes the progress panel's colour toggles: MyIndex i and a wall texture named Wall i.
    static void ColourToggles()
    {
        // Edits the PanelProgress prefab before Start, like House. Toggle i gets index i and a
        // texture named "Wall" + i, so Target can report which one was applied.
        GameObject panel = Resources.Load("Panel/PanelProgress") as GameObject;
        for (int i = 1; i <= 8; i++)
        {
            SaveSelectColorBtn btn = panel.transform.Find("Bottom/Group/Toggle" + i).GetComponent<SaveSelectColorBtn>();
            btn.MyIndex = i;
            btn.texRealWall = new Texture2D(2, 2) { name = "Wall" + i };
        }
    }

    static bool Pick(GameRun run, int i)
    {
        // Set's result is kept, then a frame is run so the pick takes effect before the caller
        // checks.
        bool reached = run.Find<Toggle>("Group/Toggle" + i).Set(true);
        run.Frames(1);
        return reached;
    }

    static string Target(int wall)
    {
        // The brush material of the wall's paint stage holds the chosen colour in _AATex; an unset
        // _AATex gives null.
        Texture t = Mat("Wall" + wall + "RepairStep3Brush").GetTexture("_AATex");
        return t == null ? null : t.name;
    }

    [Fact]
    public void PaidAndAdColoursPaintTheWall()
    {
        using (GameRun run = Veteran(3100))
        {
            House(1);
            ColourToggles();
            run.Start();
            RepairToPaint(run);
            int tile = NumericalValue.Instance.GetTileNum(1);
            int gold = Gold();
            // Toggle 5's price label is GetTileNum(1), which is taken once it is picked, and its
            // button then goes away.
            Assert.Equal(tile.ToString(), run.Text("Toggle5/Button/Text"));
            Assert.True(Pick(run, 5));
            Assert.Equal(gold - tile, Gold());
            Assert.Equal("Wall5", Target(1));
            Assert.Null(run.Find<Button>("Toggle5/Button"));
            // Gold is now short: the Free badge shows and toggle 6 comes through the ad.
            Assert.True(Gold() < tile);
            Assert.NotNull(run.Find<Transform>("Toggle6/Button/Free"));
            Assert.True(Pick(run, 6));
            Assert.Equal(gold - tile, Gold());
            Assert.Equal("Wall6", Target(1));
            // Only toggle 6 went through the ad log at this point.
            Assert.Equal(1, Player.Log.Count(l => l.Contains("Rewarded ad")));
            Assert.True(Pick(run, 7));
            Assert.Equal("Wall7", Target(1));
            // The counter stands at 2 after toggles 6 and 7.
            Assert.Equal(2, UIManager.Instance.TileSeeVedio);
            Assert.Null(run.Find<Button>("Toggle7/Button"));
            // A beginner gets 7 and 8 without the ad.
        }
        // Without the Beginner save this player is a beginner, so toggle 8 has no button.
        using (GameRun run = new GameRun())
        {
            House(1);
            ColourToggles();
            run.Start();
            RepairToPaint(run);
            Assert.Null(run.Find<Button>("Toggle8/Button"));
            Assert.True(Pick(run, 8));
            Assert.Equal("Wall8", Target(1));
            Assert.False(run.Logged("Rewarded ad"));
        }
    }

    // Wall 2's repair runs on the Wall2 materials only; a paid colour is charged once, however often
    // it is picked again.
    [Fact]
    public void SecondWallUsesItsOwnMaterialsAndAPaidColourIsChargedOnce()
    {
        using (GameRun run = Veteran())
        {
            House(2);
            ColourToggles();
            run.Start();
            RepairToPaint(run);
            // Both brush stages of wall 2 share m_tex2 as _AATex, and stages 2 and 3 paint onto
            // RenderTextures.
            Assert.Same(run.Com.m_tex2, Mat("Wall2RepairStep1Brush").GetTexture("_AATex"));
            Assert.Same(run.Com.m_tex2, Mat("Wall2RepairStep2Brush").GetTexture("_AATex"));
            Assert.IsType<RenderTexture>(Mat("Wall2RepairStep2").GetTexture("_MainTex"));
            Assert.IsType<RenderTexture>(Mat("Wall2RepairStep3").GetTexture("_MainTex"));
            // The Wall1 materials keep no texture in these slots.
            foreach (string m in new[] { "Wall1RepairStep1Brush", "Wall1RepairStep2Brush", "Wall1RepairStep3" })
            {
                Assert.Null(Mat(m).GetTexture(m.EndsWith("Brush") ? "_AATex" : "_MainTex"));
            }
            int gold = Gold();
            Assert.True(Pick(run, 5));
            // Toggle 1 costs nothing, and going back to the already paid toggle 5 charges nothing
            // again, so GetTileNum(1) is taken once.
            Assert.True(run.Find<Toggle>("Group/Toggle1").Set(false) && Pick(run, 1));
            Assert.Equal("Wall1", Target(2));
            Assert.True(run.Find<Toggle>("Group/Toggle5").Set(false) && Pick(run, 5));
            Assert.Equal("Wall5", Target(2));
            Assert.Equal(gold - NumericalValue.Instance.GetTileNum(1), Gold());
        }
    }

    // "Place it myself" (slot index 0) places nothing and costs nothing but finishes the slot; the
    // ad piece adds 3 times double the furniture price.
    [Fact]
    public void PlacingItMyselfCostsNothingAndTheAdPieceAddsSixFold()
    {
        using (GameRun run = Veteran(3000))
        {
            House(0, 2);
            run.Start();
            run.EnterHouse();
            int gold = Gold();
            run.Click("GameSelectPoint(Clone)/Button");
            // BtnComplete finishes slot 1 with no children, no gold and no addition. After a
            // second, slot 2's point is the one left.
            run.Click("Bottom/BtnComplete");
            Transform slot = MainManager.Instance.GetHouse().Find("PlaceObj/Slot1");
            Assert.Equal("", Pieces(slot));
            Assert.Equal("Finish", slot.tag);
            Assert.Equal(gold, Gold());
            Assert.Equal(0, UIManager.Instance.FurnitureAddition);
            run.Wait(1);
            Assert.Equal(1, Points());
            run.Click("GameSelectPoint(Clone)/Button");
            // Button3's lamp comes through the ad: 6 × 140 = 840 is added and gold is unchanged.
            run.Click("Bottom/Button3");
            Assert.True(run.Logged("Rewarded ad"));
            Assert.Equal("Lamp2(Clone)", Pieces(MainManager.Instance.GetHouse().Find("PlaceObj/Slot2")));
            Assert.Equal(840, UIManager.Instance.FurnitureAddition);
            Assert.Equal(gold, Gold());
        }
    }
}
