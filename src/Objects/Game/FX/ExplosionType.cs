/*
 * Names the seven explosion effect kinds, from small sprites to hearts.
 */
namespace CatGame.Objects.Game.FX
{
    public enum ExplosionType
    {
        SmallSprite,
        SmallParticle,
        SmallParticleBlue,
        Stars,
        PulsarWave,
        PickUp,
        Hearts
    }
}
