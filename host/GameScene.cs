// Builds what the game's first scene holds, as the Unity player loads it: the objects that
// MainMono's fields point at, and MainMono itself, which the first frame starts.
using braneLia;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Each call makes every object anew, so a second call would leave two cameras and two MainMono
    /// components; the returned MainMono has all its fields set but has not yet started.
    /// </summary>
    public static MainMono Build()
    {
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        // Camera.main finds a camera by the MainCamera tag, so code that reads Camera.main gets
        // this one.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(-1.94f, 13.39f, -38.25f);
        cam.transform.rotation = Quaternion.Euler(new Vector3(21.203f, 1.596f, 0.154f));

        Transform canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;
        // Normal and Tips sit directly under Canvas, the level whose children Program lists as
        // panels (Canvas/Normal/X).
        Child("Normal", canvas);
        Child("Tips", canvas);
        // BrushPos is a root object outside the canvas, and Brush is its only child.
        Transform brushPos = new GameObject("BrushPos").transform;
        Child("Brush", brushPos);

        MainMono com = new GameObject("MainMono").AddComponent<MainMono>();
        com.m_tranCanvas = canvas;
        com.m_brushPos = brushPos;
        com.m_camGo = cam;
        com.m_auBG = Child("AudioBG", com.transform).gameObject.AddComponent<AudioSource>();
        com.m_auFront = Child("AudioFront", com.transform).gameObject.AddComponent<AudioSource>();
        com.m_NullObj = Child("NullObj", com.transform);
        com.textRaw = Child("TextRaw", canvas).gameObject.AddComponent<RawImage>();
        com.tex1 = Child("Tex1", canvas).gameObject.AddComponent<Text>();
        // The render textures below carry a 24-bit depth buffer.
        com.m_tetragonum = new Texture2D(64, 64);
        com.m_circle = new Texture2D(64, 64);
        com.m_tex1 = new Texture2D(512, 512);
        com.m_tex2 = new Texture2D(512, 512);
        com.m_texBleak = new Texture2D(512, 512);
        com.m_renGet = new RenderTexture(256, 256, 24);
        com.m_renWin = new RenderTexture(256, 256, 24);
        com.matCameraBg = new Material("CameraBg");
        com.defaultHouseBgColor = new Color[] { new Color(0.8f, 0.9f, 1f), new Color(1f, 0.9f, 0.8f), new Color(0.9f, 1f, 0.8f) };
        return com;
    }

    /// <summary>
    /// Build passes only new, unmoved parents at the origin, so SetParent keeping the world pose
    /// still leaves each child at local zero.
    /// </summary>
    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent);
        return child;
    }
}
