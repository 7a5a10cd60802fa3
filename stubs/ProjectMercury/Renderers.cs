// Stand-in for the Mercury particle engine's renderers (ProjectMercury.Renderers, not served):
// they keep their settings, load no content and draw nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws particle effects (here: nothing).
    /// </summary>
    public abstract class AbstractRenderer
    {
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        /// <summary>
        /// Loads nothing: no particle content ships.
        /// </summary>
        public virtual void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public virtual void RenderEffect(ParticleEffect effect, ref Matrix world, ref Matrix view, ref Matrix projection, ref Vector3 cameraPosition)
        {
        }
    }

    public class QuadRenderer : AbstractRenderer
    {
    }

    public class SpriteBatchRenderer : AbstractRenderer
    {
        /// <summary>
        /// Applied to every particle position before drawing.
        /// </summary>
        public Matrix Transformation { get; set; }
    }
}
