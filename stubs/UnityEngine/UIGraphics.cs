// Stand-in for Unity's UnityEngine.UI graphics and layout components (Graphic, Image, RawImage, Text, CanvasScaler, ContentSizeFitter): they keep their fields and draw nothing.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class CanvasScaler : MonoBehaviour
    {
    }

    public class ContentSizeFitter : MonoBehaviour
    {
    }
}
