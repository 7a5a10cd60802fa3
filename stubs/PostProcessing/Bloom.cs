// Stand-in for the game's bloom post-process (a renderer; its shader content is not available):
// BloomComponent keeps its settings and warp switch, redirects nothing and leaves the frame as
// drawn.
using Microsoft.Xna.Framework;

namespace CatGame.PostProcessing
{
    /// <summary>
    /// The bloom pass; here it draws nothing over the frame.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        public BloomComponent(Game game)
            : base(game)
        {
        }

        public BloomSettings Settings { get; set; }

        public bool WarpEnabled { get; set; }

        /// <summary>
        /// Called before the scene is drawn; the scene stays on the current target.
        /// </summary>
        public void BeginDraw()
        {
        }
    }

    /// <summary>
    /// A named bloom preset.
    /// </summary>
    public class BloomSettings
    {
        public readonly string Name;

        public BloomSettings(string name)
        {
            Name = name;
        }

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default"),
        };
    }
}
