/*
 * Selects between two particle rendering modes, SpriteBatch and QuadRenderer.
 */
namespace CatGame.ParticleEngine
{
    public enum ParticleRenderer
    {
        SpriteBatch,
        QuadRenderer,
    }
}
