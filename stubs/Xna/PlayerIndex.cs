// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework): the player index and the game
// component interface, as the game and the EasyStorage stand-in call them.
namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public interface IGameComponent
    {
        void Initialize();
    }
}
