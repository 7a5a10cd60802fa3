// Stand-in for FlatRedBall.Graphics (FlatRedBall engine, not served): Text, TextManager, Layer,
// BitmapFont, IDrawableBatch, Renderer and the colour/alignment enums. Nothing is drawn.
using System.Collections.Generic;

namespace FlatRedBall.Graphics
{
    public enum ColorOperation
    {
        None,
        Texture,
        Add,
        Subtract,
        Modulate,
        InverseTexture,
        Color,
        ColorTextureAlpha,
        Modulate2X,
        Modulate4X,
        InterpolateColor
    }

    public enum HorizontalAlignment
    {
        Left,
        Right,
        Center
    }

    public enum MaxWidthBehavior
    {
        Chop,
        Wrap
    }

    public interface IDrawableBatch
    {
        void Draw(Camera camera);
        void Update();
        void Destroy();
        bool UpdateEveryFrame { get; }
    }

    public static class Renderer
    {
        public static bool UseRenderTargets { get; set; }
    }

    /// <summary>
    /// No font files ship, so a font keeps nothing.
    /// </summary>
    public class BitmapFont
    {
        public BitmapFont(string fontTextureFile, string fontFile, string contentManagerName)
        {
        }
    }

    public class Layer
    {
        private readonly List<Sprite> mSprites = new List<Sprite>();
        private readonly List<Text> mTexts = new List<Text>();
        private readonly List<IDrawableBatch> mBatches = new List<IDrawableBatch>();

        public List<Sprite> Sprites { get { return mSprites; } }
        public List<Text> Texts { get { return mTexts; } }
        public List<IDrawableBatch> Batches { get { return mBatches; } }
    }

    public class Text : PositionedObject
    {
        private float mAlpha = 1;

        public string DisplayText = "";
        public BitmapFont Font;
        public float AlphaRate;
        public float Red = 1;
        public float Green = 1;
        public float Blue = 1;
        public ColorOperation ColorOperation = ColorOperation.Texture;
        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Left;
        public bool Visible = true;
        public bool AdjustPositionForPixelPerfectDrawing;
        public float MaxWidth = float.PositiveInfinity;
        public MaxWidthBehavior MaxWidthBehavior = MaxWidthBehavior.Chop;

        public Text()
        {
        }

        public Text(BitmapFont font)
        {
            Font = font;
        }

        public float Alpha
        {
            get { return mAlpha; }
            set { mAlpha = value < 0 ? 0 : (value > 1 ? 1 : value); }
        }

        public void SetColor(float red, float green, float blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        /// <summary>
        /// No fonts ship, so there are no letter sizes to set.
        /// </summary>
        public void SetPixelPerfectScale(Camera camera)
        {
        }

        public override void TimedActivity(float secondDifference)
        {
            base.TimedActivity(secondDifference);
            Alpha += AlphaRate * secondDifference;
        }
    }

    public static class TextManager
    {
        private static readonly List<Text> mTexts = new List<Text>();

        public static List<Text> AutomaticallyUpdatedTexts { get { return mTexts; } }

        public static Text AddText(Text text)
        {
            if (!mTexts.Contains(text))
                mTexts.Add(text);
            return text;
        }

        public static Text AddText(Text text, Layer layer)
        {
            AddText(text);
            if (layer != null && !layer.Texts.Contains(text))
                layer.Texts.Add(text);
            return text;
        }

        /// <summary>
        /// Here the new text gets no font, so its Font stays null; FlatRedBall's TextManager gives
        /// a text made from a string its default font.
        /// </summary>
        public static Text AddText(string displayText, Layer layer)
        {
            Text text = new Text();
            text.DisplayText = displayText;
            return AddText(text, layer);
        }

        public static void RemoveText(Text text)
        {
            mTexts.Remove(text);
            foreach (Layer layer in SpriteManager.Layers)
                layer.Texts.Remove(text);
        }

        internal static void Update(float secondDifference)
        {
            PositionedObject.MoveAll(mTexts, secondDifference);
        }
    }
}
