/*
 * Plays a loaded video through an XNA VideoPlayer and, when the engine draws this batch, paints
 * the current frame into a fixed screen rectangle tinted by a color. Start, Pause, Resume and Stop
 * each check the player's state first, so a call made in the wrong state does nothing. Destroy
 * stops playback and then disposes the player and sprite batch, so nothing else should be called
 * after it.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace CatGame.Objects.Base
{
	public class VideoBatch : PositionedObject, IDrawableBatch
	{
		private readonly Video mVideoFile;
		private readonly VideoPlayer mVideoPlayer;
		private readonly SpriteBatch mSpriteBatch;
		/// <summary>
		/// Destination rectangle for the frame. SpriteBatch.Begin is called with no transform, so
		/// this is in screen pixels.
		/// </summary>
		private Rectangle mSize;
		private Color mColor;
		private bool mLooped;
		private bool mMuted;

		public VideoBatch(string name, Rectangle size, Color color, bool looped, bool muted)
		{
			mSize = size;
			mColor = color;

			mLooped = looped;
			mMuted = muted;

			mSpriteBatch = new SpriteBatch(FlatRedBallServices.GraphicsDevice);

			mVideoFile = FlatRedBallServices.Load<Video>(name);
			mVideoPlayer = new VideoPlayer();
		}

		public void Draw(Camera camera)
		{
			// A paused or stopped video draws nothing at all, not even its last frame.
			if (mVideoPlayer.State == MediaState.Playing)
			{
				mSpriteBatch.Begin();
				mSpriteBatch.Draw(mVideoPlayer.GetTexture(), mSize, mColor);
				mSpriteBatch.End();
			}
		}

		public void Update()
		{
		}

		public void Stop()
		{
			if (mVideoPlayer.State != MediaState.Stopped)
			{
				mVideoPlayer.Stop();
			}
		}

		public void Start()
		{
			// Loop and mute are applied again before each Play so that values set while stopped
			// take effect.
			if (mVideoPlayer.State == MediaState.Stopped)
			{
				mVideoPlayer.IsMuted = mMuted;
				mVideoPlayer.IsLooped = mLooped;
				mVideoPlayer.Play(mVideoFile);
			}
		}

		public void Pause()
		{
			if (mVideoPlayer.State == MediaState.Playing)
			{
				mVideoPlayer.Pause();
			}
		}

		public void Resume()
		{
			if (mVideoPlayer.State == MediaState.Paused)
			{
				mVideoPlayer.Resume();
			}
		}

		public void Destroy()
		{
			Stop();
			mVideoPlayer.Dispose();
			mSpriteBatch.Dispose();
		}

		/// <summary>
		/// Update has no body, so the engine has no reason to call it each frame.
		/// </summary>
		public bool UpdateEveryFrame
		{
			get
			{
				return false;
			}
		}

		public Rectangle Size
		{
			get
			{
				return mSize;
			}
			set
			{
				mSize = value;
			}
		}
		public Color Color
		{
			get
			{
				return mColor;
			}
			set
			{
				mColor = value;
			}
		}
		public bool Looped
		{
			get
			{
				return mLooped;
			}
			set
			{
				mLooped = value;
				// Pushed to the player at once as well as stored, so the change affects a video
				// that is already playing.
				mVideoPlayer.IsLooped = value;
			}
		}
		public bool Muted
		{
			get
			{
				return mMuted;
			}
			set
			{
				mMuted = value;
				mVideoPlayer.IsMuted = value;
			}
		}
	}
}
