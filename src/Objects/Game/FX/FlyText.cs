/*
 * Builds a pooled floating text label. The constructor creates a hidden, centred, pixel-perfect
 * Text, AddToManagers shows it on a layer, RemoveFromManagers hides and empties it, and isDead
 * reports when its alpha has faded to zero.
 */
#region Using Directives
using CatGame.Objects.Base;
using FlatRedBall;
using FlatRedBall.Graphics;
using CatGame.Objects.Font;

#endregion

namespace CatGame.Objects.Game.FX
{
	public class FlyText : PositionedObject, IPoolable
	{		
        public int Index { get; set; }
        public bool Used { get; set; }

        public readonly Text mText;
		
		public FlyText(string cmName) 
		{	
			mText = new Text();
			mText.AttachTo(this, true);

            mText.AdjustPositionForPixelPerfectDrawing = true;
            mText.SetPixelPerfectScale(SpriteManager.Camera);
            mText.Visible = false;

            mText.HorizontalAlignment = HorizontalAlignment.Center;
            mText.Font = FontManager.Instance.getFont(FontType.Kod1);
		}

        public void AddToManagers(Layer layer)
		{
			SpriteManager.AddPositionedObject(this);
			TextManager.AddText(mText, layer);
			mText.AttachTo(this, false);
            mText.Visible = true;
            // Recomputes the pixel-perfect scale against the camera as it is when the label is
            // added, not only as it was at construction.
            mText.SetPixelPerfectScale(SpriteManager.Camera);
		}
		
		public void RemoveFromManagers()
		{
            mText.Visible = false;
            mText.DisplayText = string.Empty;
            
			SpriteManager.RemovePositionedObject(this);
			TextManager.RemoveText(mText);
		}

        public bool isDead() 
        {
            // Counts as dead once alpha reaches zero or below; this class never lowers alpha
            // itself.
            return mText.Alpha <= 0.0F;
        }
	}
}
