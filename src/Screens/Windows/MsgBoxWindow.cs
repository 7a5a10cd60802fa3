/*
 * Builds a message box from FlatRedBall sprites and text objects, all parented to this positioned
 * object so that moving it moves the whole box. The constructor only loads four textures and
 * stores settings. AddToManagers must run next: it creates the three Text objects, sizes the
 * sprites from pixel sizes, lays out the buttons for the chosen style and registers everything on
 * the top two layers. Until then the Text fields are null, so Visible and UpdateScales would
 * throw. Visible shows the pieces that the style and overlay flag allow and can start a fade-in;
 * HandleInput forwards the gamepad to the callback; Destroy unregisters everything.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Input;
using CatGame.Screens.Base;
using CatGame.Config;
using CatGame.Objects.Font;

namespace CatGame.Screens.Windows
{
    public class MsgBoxWindow : PositionedObject, IWindow
    {
        // - - - - DATA - - - - \\

        // sprites
        readonly Sprite mBgSprite;
        readonly Sprite mFrameSprite;
        Text mMsgText;
        /// <summary>
        /// When false, the full-screen background sprite is never added to the managers, and
        /// Visible keeps it hidden.
        /// </summary>
        readonly bool mBgOverlay;

        // general
        MsgBoxStyle mStyle;
        MsgBoxInputCallback mInputCallback;
        bool mVisible;

        // buttons
        readonly Sprite mButton1Sprite;
        readonly Sprite mButton2Sprite;
        Text mButton1Text;
        Text mButton2Text;

        // size and fading
        readonly int mSizeX;
        readonly int mSizeY;
        /// <summary>
        /// Only mFadeIn is read inside this class, by the Visible setter.
        /// </summary>
        bool mFadeIn;
        bool mFadeOut;
        /// <summary>
        /// FlatRedBall applies AlphaRate per second, so the default 0.4 takes an element from alpha
        /// 0 to fully opaque in 2.5 seconds.
        /// </summary>
        float mFadeInRate;
        float mFadeOutRate;

        readonly FontType mFontType;
        /// <summary>
        /// Kept until AddToManagers creates mMsgText and assigns it as the display text.
        /// </summary>
        readonly string mText; 
        
        // - - - - CTOR - - - - \\
        public MsgBoxWindow(string text, int sizeX, int sizeY, bool bgOverlay, MsgBoxStyle style, FontType fontType, MsgBoxInputCallback cb, string cmName)
        {
            mBgOverlay = bgOverlay;
            mStyle = style;
            mInputCallback = cb;
            mFadeIn = mFadeOut = false;
            mFadeInRate = 0.4f;
            // Negative because it is a rate of decreasing alpha.
            mFadeOutRate = -0.4f;
            mSizeX = sizeX;
            mSizeY = sizeY;
            mFontType = fontType;
            mText = text;
            // bg sprite
            mBgSprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\bgOverlayTransBlack", cmName)
            };

            //load the frame of message box
            mFrameSprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\msgBoxFrame", cmName)
            };

            // button1 sprite
            mButton1Sprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\button_a", cmName)
            };

            // button2 sprite
            mButton2Sprite = new Sprite
            {
                Texture = FlatRedBallServices.Load<Texture2D>(@"Content\sprite\button_b", cmName)
            };
        }

        /// <summary>
        /// Recomputes the sprite and text scales for another camera, with the same formulas
        /// AddToManagers uses. FlatRedBall scale is a half-extent, so half the pixel size divided
        /// by pixels per unit gives a pixel-exact size: ResX 1280 at 32 pixels per unit gives
        /// ScaleX 20, which is 40 units wide, or 1280 pixels. Button positions and the message
        /// offset set in AddToManagers are not recomputed. This method needs AddToManagers to have
        /// run first.
        /// </summary>
        public void UpdateScales(Camera camera)
        {
            mBgSprite.ScaleX = (0.5f * ConfigManager.Instance.ResX) / camera.PixelsPerUnitAt(mBgSprite.Z);
            mBgSprite.ScaleY = (0.5f * ConfigManager.Instance.ResY) / camera.PixelsPerUnitAt(mBgSprite.Z);

            mFrameSprite.ScaleX = (0.5f * mSizeX) / camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = (0.5f * mSizeY) / camera.PixelsPerUnitAt(mFrameSprite.Z);

            // Buttons are drawn at 75% of their texture's pixel size.
            mButton1Sprite.ScaleX = ((0.5f * mButton1Sprite.Texture.Width) / camera.PixelsPerUnitAt(mButton1Sprite.Z)) * 0.75f;
            mButton1Sprite.ScaleY = ((0.5f * mButton1Sprite.Texture.Height) / camera.PixelsPerUnitAt(mButton1Sprite.Z)) * 0.75f;

            mButton2Sprite.ScaleX = ((0.5f * mButton2Sprite.Texture.Width) / camera.PixelsPerUnitAt(mButton2Sprite.Z)) * 0.75f;
            mButton2Sprite.ScaleY = ((0.5f * mButton2Sprite.Texture.Height) / camera.PixelsPerUnitAt(mButton2Sprite.Z)) * 0.75f;

            mMsgText.SetPixelPerfectScale(camera);
            mButton1Text.SetPixelPerfectScale(camera);
            mButton2Text.SetPixelPerfectScale(camera);
        }

        // - - - - FUNCTIONALITY - - - - \\
        public void AddToManagers(List<Layer> layers)
        {
            // Initial sizing against the global camera, matching UpdateScales.
            mBgSprite.ScaleX = (0.5f * ConfigManager.Instance.ResX) / SpriteManager.Camera.PixelsPerUnitAt(mBgSprite.Z);
            mBgSprite.ScaleY = (0.5f * ConfigManager.Instance.ResY) / SpriteManager.Camera.PixelsPerUnitAt(mBgSprite.Z);
            // With true, the child keeps its current world position, and its relative offset is
            // derived from where it sits now.
            mBgSprite.AttachTo(this, true);
            mBgSprite.Visible = false;

            mFrameSprite.ScaleX = (0.5f * mSizeX) / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.ScaleY = (0.5f * mSizeY) / SpriteManager.Camera.PixelsPerUnitAt(mFrameSprite.Z);
            mFrameSprite.AttachTo(this, true);
            mFrameSprite.Visible = false;

            mButton1Sprite.ScaleX = ((0.5f * mButton1Sprite.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mButton1Sprite.Z)) * 0.75f;
            mButton1Sprite.ScaleY = ((0.5f * mButton1Sprite.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mButton1Sprite.Z)) * 0.75f;
            mButton1Sprite.AttachTo(this, true);
            mButton1Sprite.Visible = false;

            mButton1Text = new Text();
            mButton1Text.AttachTo(mButton1Sprite, false);
            mButton1Text.AdjustPositionForPixelPerfectDrawing = true;
            mButton1Text.HorizontalAlignment = HorizontalAlignment.Center;
            mButton1Text.Font = FontManager.Instance.getFont(mFontType);
            mButton1Text.SetColor(1f, 1f, 1f);
            mButton1Text.Visible = false;

            mButton2Sprite.ScaleX = ((0.5f * mButton2Sprite.Texture.Width) / SpriteManager.Camera.PixelsPerUnitAt(mButton2Sprite.Z)) * 0.75f;
            mButton2Sprite.ScaleY = ((0.5f * mButton2Sprite.Texture.Height) / SpriteManager.Camera.PixelsPerUnitAt(mButton2Sprite.Z)) * 0.75f;
            mButton2Sprite.AttachTo(this, false);
            mButton2Sprite.Visible = false;

            mButton2Text = new Text();
            mButton2Text.AttachTo(mButton2Sprite, true);
            mButton2Text.AdjustPositionForPixelPerfectDrawing = true;
            mButton2Text.HorizontalAlignment = HorizontalAlignment.Center;
            mButton2Text.Font = FontManager.Instance.getFont(mFontType);
            mButton2Text.SetColor(1f, 1f, 1f);
            mButton2Text.Visible = false;

            mMsgText = new Text();
            mMsgText.AttachTo(this, true);
            // ScaleY is the frame's half-height, so this places the text 2 units below the frame's
            // top edge. The wrap width is the full frame width less 1 unit.
            mMsgText.RelativeY += mFrameSprite.ScaleY - 2;
            mMsgText.AdjustPositionForPixelPerfectDrawing = true;
            mMsgText.MaxWidth = (mFrameSprite.ScaleX * 2) - 1;
            mMsgText.MaxWidthBehavior = MaxWidthBehavior.Wrap;
            mMsgText.DisplayText = mText;
            mMsgText.HorizontalAlignment = HorizontalAlignment.Center;
            mMsgText.Font = FontManager.Instance.getFont(mFontType);
            mMsgText.SetColor(1f, 1f, 1f);
            mMsgText.SetPixelPerfectScale(SpriteManager.Camera);
            mMsgText.Visible = false;

            // Offsets are in world units from the box centre, scaled from the frame's half-size.
            // For Ok, a frame with ScaleX 10 and ScaleY 5 puts the button at (6.5, -3.25), near
            // the lower-right corner. YesNo puts button 1 at lower left and button 2 at lower
            // right. Each label sits right of its button icon by the icon's half-width plus
            // padding. Any other style leaves the buttons unpositioned and their labels empty.
            switch (mStyle)
            {
                case MsgBoxStyle.Ok:
                    mButton1Sprite.RelativeX += mFrameSprite.ScaleX - 3.5f;
                    mButton1Sprite.RelativeY -= mFrameSprite.ScaleY - 1.75f;
                    mButton1Text.DisplayText = "ok";
                    mButton1Text.RelativeX += mButton1Sprite.ScaleX + 0.75f;
                    mButton1Text.SetPixelPerfectScale(SpriteManager.Camera);
                    break;
                case MsgBoxStyle.YesNo:
                    mButton1Sprite.RelativeX -= mFrameSprite.ScaleX - 2.5f;
                    mButton1Sprite.RelativeY -= mFrameSprite.ScaleY - 2;
                    mButton1Text.DisplayText = "yes";
                    mButton1Text.RelativeX += mButton1Sprite.ScaleX + 1.3f;
                    mButton1Text.SetPixelPerfectScale(SpriteManager.Camera);

                    mButton2Sprite.RelativeX += mFrameSprite.ScaleX - 4f;
                    mButton2Sprite.RelativeY -= mFrameSprite.ScaleY - 2;
                    mButton2Text.DisplayText = "no";
                    mButton2Text.RelativeX = mButton2Sprite.ScaleX + 1.1f;
                    mButton2Text.SetPixelPerfectScale(SpriteManager.Camera);
                    break;
            }

            // Visuals' parent
            SpriteManager.AddPositionedObject(this);

            // bg sprite, use 2nd up level
            if (mBgOverlay)
            {
                SpriteManager.AddSprite(mBgSprite);
                SpriteManager.AddToLayer(mBgSprite, layers[layers.Count - 2]);
            }

            //frame sprite, use 2nd up level
            SpriteManager.AddSprite(mFrameSprite);
            SpriteManager.AddToLayer(mFrameSprite, layers[layers.Count - 2]);

            // text, use 1st up level
            TextManager.AddText(mMsgText, layers[layers.Count - 1]);

            // button1
            SpriteManager.AddSprite(mButton1Sprite);
            SpriteManager.AddToLayer(mButton1Sprite, layers[layers.Count - 1]);
            TextManager.AddText(mButton1Text, layers[layers.Count - 1]);

            // button2
            SpriteManager.AddSprite(mButton2Sprite);
            SpriteManager.AddToLayer(mButton2Sprite, layers[layers.Count - 1]);
            TextManager.AddText(mButton2Text, layers[layers.Count - 1]);
        }

        /// <summary>
        /// The screen argument is ignored. With no callback, input is dropped.
        /// </summary>
        public void HandleInput(Xbox360GamePad gamePad, Screen screen)
        {
            if (mInputCallback != null)
                mInputCallback(gamePad);
        }

        /// <summary>
        /// Removes the parent object, every sprite and the three Text objects from the managers.
        /// The instance should not be shown again afterwards.
        /// </summary>
        public void Destroy()
        {
            SpriteManager.RemovePositionedObject(this);
            SpriteManager.RemoveSprite(mFrameSprite);
            SpriteManager.RemoveSprite(mBgSprite);
            SpriteManager.RemoveSprite(mButton1Sprite);
            SpriteManager.RemoveSprite(mButton2Sprite);
            TextManager.RemoveText(mMsgText);
            TextManager.RemoveText(mButton1Text);
            TextManager.RemoveText(mButton2Text);
        }

        // - - - - PROPERTIES - - - -\\

        public bool Visible
        {
            get { return mVisible; }
            // Setting false hides everything at once. Setting true restarts the fade each time
            // FadeIn is set, so FadeIn must be set before this for the fade to apply.
            set
            {
                mVisible = value; mBgSprite.Visible = mVisible && mBgOverlay; mFrameSprite.Visible = mVisible; mMsgText.Visible = mVisible;

                if (mVisible && mFadeIn)
                {
                    // The checks use the values just assigned, so a background hidden by
                    // mBgOverlay is not faded.
                    if (mBgSprite.Visible)
                    {
                        mBgSprite.Alpha = 0;
                        mBgSprite.AlphaRate = mFadeInRate;
                    }
                    if (mFrameSprite.Visible)
                    {
                        mFrameSprite.Alpha = 0;
                        mFrameSprite.AlphaRate = mFadeInRate;
                    }
                    if (mMsgText.Visible)
                    {
                        mMsgText.Alpha = 0;
                        mMsgText.AlphaRate = mFadeInRate;
                    }
                }

                // Ok forces button 2 hidden even when the box is shown. Styles other than Ok and
                // YesNo leave both buttons' visibility unchanged.
                switch (mStyle)
                {
                    case MsgBoxStyle.Ok:
                        mButton1Sprite.Visible = mVisible;
                        mButton1Text.Visible = mVisible;

                        if (mVisible && mFadeIn)
                        {
                            mButton1Sprite.Alpha = 0;
                            mButton1Sprite.AlphaRate = mFadeInRate;

                            mButton1Text.Alpha = 0;
                            mButton1Text.AlphaRate = mFadeInRate;
                        }

                        mButton2Sprite.Visible = false;
                        mButton2Text.Visible = false;
                        break;
                    case MsgBoxStyle.YesNo:
                        mButton1Sprite.Visible = mVisible;
                        mButton1Text.Visible = mVisible;
                        mButton2Sprite.Visible = mVisible;
                        mButton2Text.Visible = mVisible;

                        if (mVisible && mFadeIn)
                        {
                            mButton1Sprite.Alpha = 0;
                            mButton1Sprite.AlphaRate = mFadeInRate;

                            mButton1Text.Alpha = 0;
                            mButton1Text.AlphaRate = mFadeInRate;

                            mButton2Sprite.Alpha = 0;
                            mButton2Sprite.AlphaRate = mFadeInRate;

                            mButton2Text.Alpha = 0;
                            mButton2Text.AlphaRate = mFadeInRate;
                        }

                        break;
                }

            }
        }

        /// <summary>
        /// The setter only swaps the reference. Visible, UpdateScales and Destroy then act on the
        /// new Text, which this class never attaches or registers.
        /// </summary>
        public Text Message { get { return mMsgText; } set { mMsgText = value; } }

        public MsgBoxInputCallback InputCallback { get { return mInputCallback; } set { mInputCallback = value; } }

        /// <summary>
        /// Changing the style after AddToManagers affects only which buttons Visible shows, not
        /// where the buttons were placed.
        /// </summary>
        public MsgBoxStyle Style { get { return mStyle; } set { mStyle = value; } }

        /// <summary>
        /// Read only in the Visible setter, when it is set to true.
        /// </summary>
        public bool FadeIn { get { return mFadeIn; } set { mFadeIn = value; } }

        public bool FadeOut { get { return mFadeOut; } set { mFadeOut = value; } }

        /// <summary>
        /// Stored and exposed here.
        /// </summary>
        public float FadeOutRate { get { return mFadeOutRate; } set { mFadeOutRate = value; } }

        public float FadeInRate { get { return mFadeInRate; } set { mFadeInRate = value; } }
    }
}
