// The LobbyExit scene: the object that ends the program.
namespace Player
{
    public static partial class Scenes
    {
        public static void LobbyExit()
        {
            Kit.Go("LobbyExit", typeof(global::LobbyExit));
        }
    }
}
