/*
 * Loads five bitmap fonts through the global content manager into a dictionary keyed by FontType,
 * and hands them out through one shared instance. The static field builds that instance on first
 * use of the class, so every caller reads the same fonts.
 */
using System.Collections.Generic;
using FlatRedBall.Graphics;
using CatGame.Objects.Font;
using FlatRedBall;

namespace CatGame.Objects.Font
{
    public enum FontType
    {
        Kod1,
        Bglt,
        Bglt8,
        Bglt24,
        Bglt16
    }

    public sealed class FontManager
    {
        public static FontManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        readonly Dictionary<FontType, BitmapFont> mFonts = new Dictionary<FontType, BitmapFont>();

        FontManager()
        {
            // The first failing load ends loading at that point. Fonts added earlier stay, later
            // ones are skipped, and no error reaches the caller.
            try
            {
                mFonts.Add(FontType.Kod1, new BitmapFont(@"Content\font\kod1", @"Content\font\kod1.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Bglt, new BitmapFont(@"Content\font\bglt", @"Content\font\bglt.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Bglt16, new BitmapFont(@"Content\font\bglt16", @"Content\font\bglt16.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Bglt8, new BitmapFont(@"Content\font\bglt8", @"Content\font\bglt8.fnt", FlatRedBallServices.GlobalContentManager));
                mFonts.Add(FontType.Bglt24, new BitmapFont(@"Content\font\bglt24", @"Content\font\bglt24.fnt", FlatRedBallServices.GlobalContentManager));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null instead of throwing for a type that never loaded, so callers must check the
        /// result before drawing with it.
        /// </summary>
        public BitmapFont getFont(FontType type)
        {
            if (!mFonts.ContainsKey(type))
            {
                return null;
            }
            return mFonts[type];
        }

        // Singleton pattern
        static readonly FontManager mInstance = new FontManager();
    }
}
