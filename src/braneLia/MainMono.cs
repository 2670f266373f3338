/*
 * Hosts the game in the Unity scene and gives the plain C# managers access to Unity:
 * scene-assigned references, coroutines and the frame loop. Start registers this object with
 * MainManager and UIManager before each runs Init, opens PanelMain, and 1.5 seconds later calls
 * its CheckIsOpenHB. Update runs MainManager's per-frame callbacks and then checks input
 * shortcuts. These shortcuts change gold or reset saved progress. Pictures load through WWW
 * coroutines, and a default texture is used when a load fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace braneLia {
    /// <summary>
    /// 组件包装
    /// </summary>
    public class MainMono : MonoBehaviour {

        /// <summary>
        /// Unity serializes these public fields, so their values come from the scene or prefab
        /// rather than from this code.
        /// </summary>
        public Transform m_tranCanvas;
        public Transform m_brushPos;
        public Texture m_tetragonum;
        public Texture m_circle;
        public Texture m_tex1;
        public Texture m_tex2;
        public Texture m_texBleak;
        public RenderTexture m_renGet;
        public RenderTexture m_renWin;
        public Camera m_camGo;
        public AudioSource m_auBG;
        public AudioSource m_auFront;
        public Transform m_NullObj;
        public RawImage textRaw;
        public Text tex1;
        public Material matCameraBg;
        public Color[] defaultHouseBgColor;

        public void ReadPictrue(int index, RawImage raw) {
            __ReadPictrue(index, raw);
        }
        public void ReadWinPictrue(RawImage raw) {
            __ReadWinPictrue(raw);
        }
        public void StartSDKCoroutine(Button promoBtn, string promoIconPath) {
            __StartSDKCoroutine(promoBtn, promoIconPath);
        }

        #region Unity methods

        void Start() {
            Application.targetFrameRate = 30;
            // Each manager gets SetComponent before its Init, because Init hands this component to
            // the handlers.
            MainManager.Instance.SetComponent(this);
            MainManager.Instance.Init();
            UIManager.Instance.SetComponent(this);
            UIManager.Instance.Init();
            PanelMain panel = UIManager.Instance.ShowPanel<PanelMain>() as PanelMain;
            // The panel is captured for the delayed check. The null test covers ShowPanel
            // returning nothing, or something that is not a PanelMain.
            MainManager.Instance.DelayCall(1.5f, () => {
                if (panel != null) {
                    panel.CheckIsOpenHB();
                }
            });
        }

        void Update() {
            // Registered per-frame callbacks run before the input checks below in the same frame.
            MainManager.Instance.InvokeUpdate();
            Input.GetMouseButtonDown(1);
            // GetKey is true on every frame the key is held. At the 30 fps cap set in Start,
            // holding W for one second requests about 30 × 500 = 15000 gold, and R requests the
            // same amount in costs.
            if (Input.GetKey(KeyCode.W)) {
                UIManager.Instance.IncomeExpenses(500);
            }
            if (Input.GetKey(KeyCode.R)) {
                UIManager.Instance.IncomeExpenses(-500);
            }
            // A middle click writes reset values for levels, progress, gold, experience and the
            // beginner flag. Because MyMoney becomes 0, GoldHandle's next read restores the 5000
            // starting gold.
            if (Input.GetMouseButtonDown(2)) {
                PlayerPrefs.SetString("SaleLevel0", "000000");
                PlayerPrefs.SetString("SaleLevel1", "000000");
                PlayerPrefs.SetString("SaleLevel2", "000000");
                PlayerPrefs.SetString("SaleLevel3", "000000");
                PlayerPrefs.SetString("SaleLevel4", "000000");
                PlayerPrefs.SetString("SaleLevel5", "000000");
                PlayerPrefs.SetString("SaleLevel6", "000000");
                PlayerPrefs.SetString("FristPage", "");
                PlayerPrefs.SetInt("LastCustoms", 0);
                PlayerPrefs.SetInt("MyMoney", 0);
                PlayerPrefs.SetInt("GameExp", 0);
                PlayerPrefs.SetString("Beginner", "true");
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Looks for a picture in Resources first. The persistent data file House{index}.jpg is
        /// tried only when that fails.
        /// </summary>
        void __ReadPictrue(int index, RawImage raw) {
            if (!__GetHouseDefault(index, raw)) {
                string path = "file:///" + Application.persistentDataPath + "/House" + index + ".jpg";
                StartCoroutine(LoadImage(path, raw));
            }       
        }
        bool __GetHouseDefault(int index, RawImage raw) {
            // Only indexes up to 36 are looked up under LobbyPicture. raw.texture is set even when
            // the load returns null, and the method then returns false, so index 40, for example,
            // skips Resources and loads House40.jpg.
            if (index <= 36) {
                Texture tex = Resources.Load("LobbyPicture/house" + index) as Texture;
                if (raw != null) {
                    raw.texture = tex;
                }
                if (tex != null) {
                    return true;
                } else {
                    return false;
                }
            }
            else {
                return false;
            }   
        }
        void __ReadWinPictrue(RawImage raw) {
            string path = "file:///" + Application.persistentDataPath + "/Win.jpg";
            StartCoroutine(LoadImage(path, raw));
        }
        /// <summary>
        /// Waits for the request to finish. Any error puts the default texture on the image;
        /// otherwise it gets the downloaded texture. A null image receives nothing, and the using
        /// block disposes the request.
        /// </summary>
        public IEnumerator LoadImage(string path, RawImage callback) {
            using (WWW www = new WWW(path)) {
                yield return www;
                if (www.error != null) {
                    if (callback != null) {
                        Texture tex = Resources.Load("Default/6666667") as Texture;
                        callback.texture = tex;
                    }
                }
                else if (www.isDone) {
                    if (callback != null) {
                        callback.texture = www.texture;
                    }
                }
                else {
                    if (callback != null) {
                        Texture tex = Resources.Load("Default/6666667") as Texture;
                        callback.texture = tex;
                    }
                }
            }
        }

        /// <summary>
        /// SDK功能,登录时候调用
        /// </summary>
        /// <param name="promoBtn"></param>
        /// <param name="promoIconPath"></param>
        void __StartSDKCoroutine(Button promoBtn, string promoIconPath) {
            // Starts the coroutine on this component, so it stops if this object is destroyed or
            // made inactive.
            StartCoroutine(CheckSDKButtonCoroutine(promoBtn, promoIconPath));
        }
        /// <summary>
        /// Polls isDone once per frame. The sprite covers the whole texture with a centred pivot,
        /// and SetNativeSize sizes the image to the icon's pixel size. The button is switched on
        /// only after its sprite is set; a failed download leaves both alone. The using block
        /// disposes the request.
        /// </summary>
        IEnumerator CheckSDKButtonCoroutine(Button button, string url) {
            using (WWW targetFile = new WWW(url)) {
                yield return new WaitUntil(() => { return targetFile.isDone; });
                if (targetFile.error != null) {
                    yield break;
                }
                Texture2D texture2D = targetFile.texture;
                Sprite sprite = Sprite.Create(targetFile.texture, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.one * 0.5f);
                Image image = button.GetComponent<Image>();
                image.sprite = sprite;
                image.SetNativeSize();
                if (!button.gameObject.activeInHierarchy) {
                    button.gameObject.SetActive(true);
                    Debug.Log(button.name + " enabled.");
                }
            }
        }
        #endregion
    }
}
