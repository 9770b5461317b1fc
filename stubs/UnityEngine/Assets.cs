// Stand-in for the Unity engine's art assets (UnityEngine): Sprite, Font, Texture; blank, as nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }
}
