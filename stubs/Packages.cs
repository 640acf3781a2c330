// Stand-ins for Unity's 2D Animation, Universal Render Pipeline and Animation packages, not the
// packages: the types the scripts name, holding their values. Nothing is drawn.
namespace UnityEngine.U2D.Animation
{
    public class SpriteLibraryAsset : Object { }

    public class SpriteLibrary : Behaviour
    {
        public SpriteLibraryAsset spriteLibraryAsset;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float pointLightOuterRadius;
    }
}

namespace UnityEngine.Animations
{
    public enum Axis { None, X, Y, Z }
}
