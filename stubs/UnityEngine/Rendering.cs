// Stand-in for Unity's drawing assets and components (Sprite, Texture2D, Renderer, SpriteRenderer, TrailRenderer, ParticleSystemRenderer, Light, animator controllers): they keep their fields and draw nothing.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        /// <summary>
        /// Arguments are ignored, while Unity's Sprite keeps its texture, rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
    }
}
