// Stand-in for UnityEngine.UI: graphics (Text, RawImage, Image) and the Canvas.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// This stub does not override SetNativeSize, so it does nothing here, unlike Unity, which
    /// sizes the image to its texture.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        // Sizes the RectTransform to the sprite's rectangle.
        public override void SetNativeSize()
        {
            var rt = transform as RectTransform;
            if (sprite != null && rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Canvas : Behaviour { }
}
