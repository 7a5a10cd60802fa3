/*
 * Defines award identifiers as single-bit flags, so several can be combined into one int with
 * bitwise OR and tested with AND.
 */
using System;

namespace CatGame.Awardments
{
    [Flags]
    public enum AwardmentId : int
    {
        None = 0,
        FullVersion = 0x0001,
        Clones = 0x0002,
        Impressed = 0x0004,
        Impossible = 0x0008,
        JumpFun = 0x0010,
        StarStruck = 0x0020,
        LikeHome = 0x0040,
        DownwardSpiral = 0x0080,
        SoWait = 0x0100,
        Relax = 0x0200
    }
}
