// Stand-in for UnityEngine's legacy GUI elements (GUIElement, GUITexture, GUIText) and Font: nothing is
// drawn; they keep the colour, inset, offset, text, font and material that scripts set, and GUITexture
// answers HitTest in screen pixels.
namespace UnityEngine
{
    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        /// <summary>True when the screen point (pixels, origin bottom-left) lies in pixelInset, offset by the
        /// transform's position in screen fractions (x = position.x * Screen.width + pixelInset.x, likewise y).
        /// The transform's scale is not applied.</summary>
        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 p = transform.position;
            float x0 = p.x * Screen.width + pixelInset.x, y0 = p.y * Screen.height + pixelInset.y;
            return screenPosition.x >= x0 && screenPosition.x < x0 + pixelInset.width
                && screenPosition.y >= y0 && screenPosition.y < y0 + pixelInset.height;
        }
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        public Vector2 pixelOffset;
        public Font font;
        public Material material;
    }

    public class Font : Object { }
}
