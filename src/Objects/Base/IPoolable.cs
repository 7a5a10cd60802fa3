/*
 * Contract for pooled objects, each carrying an Index and a Used flag.
 */
using System;
using FlatRedBall;

namespace CatGame.Objects.Base
{
    public interface IPoolable
    {
        int Index { get; set; }
        bool Used { get; set; }
    }
}
