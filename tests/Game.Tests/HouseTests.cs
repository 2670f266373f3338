using System;
using System.IO;
using System.Linq;
using braneLia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The house's cleaning tasks, pause and win from the start: buy house 1 on the menu, click a task
// point, brush with the pointer until Complete shows, click it. Then the rules they rest on.
public class HouseTests
{
    // ---- helpers ----

    // Furnishes the House1 prefab as the game's asset would be: a window on Wall1, an item in BrushObj.
    static GameRun Furnished(bool window, bool item, Action<Transform> more = null)
    {
        GameRun run = new GameRun(data =>
        {
            Transform house = (Resources.Load("House/House1") as GameObject).transform;
            if (window)
            {
                house.Find("Wall1").GetComponent<SaveWallTex>().HasWindow = true;
                SaveWinTexMono win = house.Find("Wall1/Window").GetComponent<SaveWinTexMono>();
                win.m_texOriginal = Solid(data, "winOrig", 120, 80, 40);
                win.m_texPaoPao = Solid(data, "winPao", 200, 200, 255);
                win.m_texTarget = Solid(data, "winTarget", 150, 220, 255);
                house.Find("Wall1/Window/BrushTarget").GetComponent<MeshFilter>().mesh = Grid(0.5f, 4f, 6f, false);
            }
            if (item)
            {
                Transform obj = house.Find("BrushObj/Item1");
                SaveClearObjTexMono tex = obj.GetComponent<SaveClearObjTexMono>();
                tex.m_texOriginal = Solid(data, "itemOrig", 90, 60, 30);
                tex.m_texTarget = Solid(data, "itemTarget", 240, 200, 160);
                obj.GetComponent<MeshFilter>().mesh = Grid(4f, 4f, 4f, true);
                obj.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
            }
            if (more != null)
            {
                more(house);
            }
        });
        return run.Start();
    }

    // An opaque one-colour texture, loaded the way the game loads pictures (WWW of a PNG file).
    static Texture Solid(string dir, string name, byte r, byte g, byte b)
    {
        byte[] px = Enumerable.Range(0, 16 * 16).SelectMany(i => new byte[] { r, g, b, 255 }).ToArray();
        string path = Path.Combine(dir, name + ".png");
        using (FileStream fs = File.Create(path))
        {
            new StbImageWriteSharp.ImageWriter().WritePng(px, 16, 16, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, fs);
        }
        return new WWW("file://" + path).texture;
    }

    // A grid of vertices filling a box (x, y, z sizes); uv runs round the y axis (an item that turns)
    // or over z and y (a window seen from its side).
    static Mesh Grid(float sx, float sy, float sz, bool round)
    {
        var verts = new System.Collections.Generic.List<Vector3>();
        var uvs = new System.Collections.Generic.List<Vector2>();
        for (float x = -sx / 2; x <= sx / 2 + 1e-3f; x += 0.4f)
            for (float y = -sy / 2; y <= sy / 2 + 1e-3f; y += 0.4f)
                for (float z = -sz / 2; z <= sz / 2 + 1e-3f; z += 0.4f)
                {
                    verts.Add(new Vector3(x, y, z));
                    float u = round ? (float)(Math.Atan2(z, x) / (2 * Math.PI) + 0.5) : z / sz + 0.5f;
                    uvs.Add(new Vector2(u, y / sy + 0.5f));
                }
        return new Mesh { vertices = verts.ToArray(), uv = uvs.ToArray() };
    }

    // Clicks the task point whose icon is GamePoint/<icon>.
    static void ClickPoint(GameRun run, string icon)
    {
        Button b = run.Find<Transform>("GameGround").GetComponentsInChildren<Button>().FirstOrDefault(p => p.GetComponent<RawImage>().texture.name == icon);
        Assert.True(b != null, "no point " + icon);
        Assert.True(b.Click());
        run.Wait(1.5f);
    }

    static string[] Points(GameRun run)
    {
        Transform g = run.Find<Transform>("GameGround");
        return g == null ? new string[0] : g.GetComponentsInChildren<Button>().Select(p => p.GetComponent<RawImage>().texture.name).ToArray();
    }

    // Holds the pointer down and sweeps it over the screen (a grid of 1080 x 1920 fractions mapped by
    // where), a frame a position, until Complete shows; then releases and clicks Complete.
    static void BrushToComplete(GameRun run, Func<float, float, Vector2> where)
    {
        Player.PressPointer(0);
        for (int sweep = 0; sweep < 12 && run.Find<Button>("PanelProgress(Clone)/BtnComplete") == null; sweep++)
        {
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    Vector2 p = where(((sweep & 1) == 0 ? i : 10 - i) / 10f, j / 10f);
                    Player.MovePointer(p.x, p.y);
                    run.Frames(1);
                }
            run.Wait(1.2f);
        }
        Player.ReleasePointer(0);
        run.Frames(1);
        // The bar shows the checked share (printed on Tex1) times 1.02.
        float share = float.Parse(run.Text("Canvas/Tex1").TrimEnd('%')) / 100f;
        Assert.Equal(Math.Min(1f, share * 1.02f), run.Slider(), 3);
        Assert.True(run.Slider() > 0.8f, "bar at " + run.Slider());
        run.Click("PanelProgress(Clone)/BtnComplete");
    }

    // Ground and window: the pointer maps to brush uv through GetClearGroundPos (x * 1.5 - 0.4, y * 3 - 0.6).
    static Vector2 Uv(float u, float v) => new Vector2((u + 0.4f) / 1.5f * 1080, (v + 0.6f) / 3f * 1920);
    // Item: the ray from the camera's offset meets the item's collider in front of the camera.
    static Vector2 OnItem(float u, float v) => new Vector2(300 + u * 480, 40 + v * 640);

    static HandleType Cur => MainManager.Instance.GetCurHandleType();
    static Transform Part(string path) => MainManager.Instance.GetHouse().Find(path);

    // ---- jobs ----

    [Fact]
    public void ScrubTheGroundInTwoStagesThenTheNextPointsShow()
    {
        using (GameRun run = Furnished(false, true))
        {
            run.EnterHouse();
            Assert.Equal(new[] { "BrushObj", "Ground" }, Points(run).OrderBy(n => n).ToArray());
            ClickPoint(run, "Ground");
            Assert.Equal(HandleType.ClearGround, Cur);
            Assert.Null(run.Find<Button>("BtnComplete"));
            BrushToComplete(run, Uv);
            Assert.Equal(HandleType.ClearGround2, Cur);
            Assert.Equal(0f, run.Slider());
            Assert.True(run.Find<Toggle>("Bottom/Group/Toggle1").isOn);
            Assert.Contains(Player.SceneComponents<Transform>(), t => t.name.StartsWith("damoji"));
            run.Wait(2.5f);
            BrushToComplete(run, Uv);
            Assert.Equal("Finish", Part("Ground").tag);
            Assert.Equal(HandleType.Nont, Cur);
            Assert.Null(run.Find<Slider>("PanelProgress(Clone)/Slider"));
            run.Wait(1);
            // The camera's tween back calls the count: only the item is left.
            Assert.Equal(new[] { "BrushObj" }, Points(run));
            Assert.True(run.Logged("Play wipe_floor"));
        }
    }

    [Fact]
    public void WipeAnItemInFrontOfTheCameraThenPutItBack()
    {
        using (GameRun run = Furnished(false, true))
        {
            run.EnterHouse();
            Transform item = Part("BrushObj/Item1");
            Vector3 home = item.position;
            ClickPoint(run, "BrushObj");
            Assert.Equal(HandleType.ClearObj, Cur);
            Assert.True(Vector3.Distance(item.position, new Vector3(-0.43f, 10f, -23.8f)) < 0.01f);
            Assert.True(Part("Wall1").position.x < -19f);
            BrushToComplete(run, OnItem);
            Assert.True(run.Logged("Play wipe_goods"));
            Assert.Equal("Finish", item.tag);
            Assert.True(Vector3.Distance(item.position, home) < 0.01f);
            Assert.Equal(HandleType.Nont, Cur);
            run.Wait(1.5f);
            Assert.True(Part("Wall1").position.x > -0.01f);
            Assert.Equal(new[] { "Ground" }, Points(run));
        }
    }

    // The second stage needs its own brushing.
    [Fact]
    public void CleanAWindowInTwoStagesEachBrushed()
    {
        using (GameRun run = Furnished(true, false))
        {
            run.EnterHouse();
            Transform window = Part("Wall1/Window");
            Assert.True(window.gameObject.activeSelf);
            ClickPoint(run, "Window");
            Assert.Equal(HandleType.Window, Cur);
            BrushToComplete(run, Uv);
            Assert.Equal(HandleType.Window2, Cur);
            // Without brushing the second stage stays at zero, however long it waits.
            run.Wait(3);
            Assert.True(run.Slider() < 0.05f);
            Assert.Null(run.Find<Button>("PanelProgress(Clone)/BtnComplete"));
            BrushToComplete(run, Uv);
            Assert.Equal("Finish", window.tag);
            Assert.Equal(HandleType.Nont, Cur);
            run.Wait(1);
            Assert.Equal(new[] { "Ground" }, Points(run));
        }
    }

    [Fact]
    public void PauseContinuesExitsAndQuitsToTheMenu()
    {
        using (GameRun run = Furnished(false, false))
        {
            run.EnterHouse();
            int gold = PlayerPrefs.GetInt("MyMoney");
            foreach (string close in new[] { "Page/Button3", "Page/Exit" })
            {
                run.Click("PanelGameSelect(Clone)/Break");
                Assert.NotNull(run.Find<Transform>("PanelBreak(Clone)/Page"));
                Assert.Null(run.Find<Transform>("PanelBreak(Clone)/Comfirm"));
                run.Click("PanelBreak(Clone)/" + close);
                Assert.Null(run.Find<Transform>("PanelBreak(Clone)"));
                Assert.NotNull(run.Find<Transform>("PanelGameSelect(Clone)/Break"));
            }
            run.Click("PanelGameSelect(Clone)/Break");
            run.Click("PanelBreak(Clone)/Page/Button1");
            run.Click("PanelBreak(Clone)/Comfirm/Button2");
            Assert.Null(run.Find<Transform>("PanelBreak(Clone)/Comfirm"));
            run.Click("PanelBreak(Clone)/Page/Button1");
            run.Click("PanelBreak(Clone)/Comfirm/Button1");
            Assert.Null(run.Find<Transform>("PanelBreak(Clone)"));
            Assert.Null(run.Find<Transform>("PanelGameSelect(Clone)"));
            Assert.Equal("已购买", run.Text("Customs1/Button/Text"));
            Assert.Equal(HandleType.Nont, Cur);
            Assert.Null(MainManager.Instance.GetHouse());
            Assert.DoesNotContain(Player.SceneObjects(), o => o.name.StartsWith("House1"));
            // Entering again is free and starts with the task points.
            run.EnterHouse();
            Assert.Equal(gold, PlayerPrefs.GetInt("MyMoney"));
            Assert.Equal(new[] { "Ground" }, Points(run));
        }
    }

    // A blank house has only the ground; once it is done the win is staged.
    [Fact]
    public void TheLastTaskDoneStagesTheWinThenTheBuyers()
    {
        using (GameRun run = Furnished(false, false))
        {
            run.EnterHouse();
            ClickPoint(run, "Ground");
            BrushToComplete(run, Uv);
            run.Wait(2.5f);
            BrushToComplete(run, Uv);
            string win = Path.Combine(run.DataPath, "Win.jpg");
            run.Wait(0.5f);
            Assert.Empty(Points(run));
            Assert.False(Part("WinObj").gameObject.activeSelf);
            run.Wait(1);
            Assert.True(Part("WinObj").gameObject.activeSelf);
            Assert.False(File.Exists(win));
            run.Wait(1);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(win).Take(2).ToArray());
            Assert.True(run.Logged("Play settlement"));
            Assert.True(run.Find<Transform>("Pingjia/Image4") != null || run.Find<Transform>("Pingjia/Image5") != null);
            Assert.Null(run.Find<Transform>("PanelWin(Clone)"));
            run.Wait(3);
            Assert.NotNull(run.Find<Button>("PanelWin(Clone)/SelectBuyer/Bottom/Button1"));
        }
    }

    // ---- rules ----

    // A task tagged Finish is no point; a house with every task Finish goes straight to the win.
    [Fact]
    public void FinishedTasksAreNotCountedAgain()
    {
        using (GameRun run = Furnished(true, true, house => { house.Find("Ground").tag = "Finish"; house.Find("BrushObj/Item1").tag = "Finish"; }))
        {
            run.EnterHouse();
            Assert.Equal(new[] { "Window" }, Points(run));
            Part("Wall1/Window").tag = "Finish";
            MainManager.Instance.CountGamePoint();
            run.Wait(1.5f);
            Assert.True(Part("WinObj").gameObject.activeSelf);
        }
    }

    // While a task runs, another BeginGame is logged and dropped.
    [Fact]
    public void BeginGameIsRefusedWhileATaskRuns()
    {
        using (GameRun run = Furnished(false, true))
        {
            run.EnterHouse();
            Transform item = Part("BrushObj/Item1");
            Vector3 home = item.position;
            ClickPoint(run, "Ground");
            BeginGame other = new BeginGame { tranTarget = item, handleType = HandleType.ClearObj };
            MainManager.Instance.BeginGame(other);
            run.Wait(1.5f);
            Assert.True(run.Logged("LevelManagement GameType not Nont"));
            Assert.Equal(HandleType.ClearGround, Cur);
            Assert.Equal(home, item.position);
        }
    }

    // Progress is the share of sampled pixels (from start * length, every (length - min) / points)
    // that differ from the snapshot taken 0.1 s after BeginCheck.
    [Fact]
    public void ProgressIsTheShareOfChangedSamples()
    {
        using (GameRun run = new GameRun().Start())
        {
            RenderTexture rt = new RenderTexture(512, 512, 24);
            CheckClearProgress ccp = new GameObject("Checked").AddComponent<CheckClearProgress>();
            ccp.BeginCheck(rt, 0.5f, 1000);
            run.Wait(0.3f);
            Material brush = new Material("Brush");
            brush.SetVector("_UV", new Vector4(0.5f, 0.1f, 0, 0));
            Graphics.Blit(rt, rt, brush);
            run.Wait(1.2f);
            Assert.Equal(0f, ccp.GetProgress());
            brush.SetVector("_UV", new Vector4(0.5f, 0.75f, 0, 0));
            Graphics.Blit(rt, rt, brush);
            run.Wait(1.2f);
            RenderTexture.active = rt;
            Texture2D read = new Texture2D(512, 512);
            read.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
            Color[] px = read.GetPixels();
            int min = px.Length / 2, step = (px.Length - min) / 1000, all = 0, changed = 0;
            for (int i = min; i < px.Length; i += step, all++)
            {
                changed += px[i].a > 0 ? 1 : 0;
            }
            Assert.Equal((float)changed / all, ccp.GetProgress(), 4);
            Assert.InRange(ccp.GetProgress(), 0.02f, 0.05f);
        }
    }

    // Restarting the house from the pause menu loads it fresh without charging its price again.
    [Fact]
    public void ARestartKeepsTheHousePricePaid()
    {
        using (GameRun run = Furnished(false, true))
        {
            run.EnterHouse();
            int gold = PlayerPrefs.GetInt("MyMoney");
            Assert.Equal(5000 - NumericalValue.Instance.GetCustoms(1), gold);
            ClickPoint(run, "BrushObj");
            BrushToComplete(run, OnItem);
            run.Wait(1.5f);
            run.Click("PanelGameSelect(Clone)/Break");
            run.Click("PanelBreak(Clone)/Page/Button2");
            run.Click("PanelBreak(Clone)/Comfirm/Button1");
            run.Wait(1);
            Assert.Equal(gold, PlayerPrefs.GetInt("MyMoney"));
            Assert.NotEqual("Finish", Part("BrushObj/Item1").tag);
            Assert.Equal(new[] { "BrushObj", "Ground" }, Points(run).OrderBy(n => n).ToArray());
            Assert.Single(Player.SceneObjects(), o => o.name.StartsWith("House1"));
        }
    }
}

static class GameRunSlider
{
    public static float Slider(this GameRun run)
    {
        // Found through the panel: the slider hides while a rating shows.
        Transform panel = run.Find<Transform>("Normal/PanelProgress(Clone)");
        return panel == null ? -1f : panel.Find("Slider").GetComponent<Slider>().value;
    }
}
