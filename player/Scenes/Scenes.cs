// The scenes that the code loads: each is a method named after its scene, in a file of its own.
namespace Player
{
    public static partial class Scenes
    {
    }
}
