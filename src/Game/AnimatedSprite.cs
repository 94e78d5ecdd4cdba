using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game
{
    /// <summary>
    /// Extension of the texture.
    /// Allow the user to work with animated textures, specifying the animation speed too.
    /// For each run, the frame is incremented of the given animation speed.
    /// </summary>
    public class AnimatedSprite
    {
        /// <summary>
        /// Shared registry of sheet-built sprites. It lets a new sprite reuse frames that were
        /// already cut (matched by signature), and DisposeAll releases them. Sprites made from a
        /// frame range are never added.
        /// </summary>
        private static List<AnimatedSprite> sheets = new List<AnimatedSprite>();
        private Texture2D[] frames;
        private int frameCount;
        public int FrameCount { get { return frameCount; } private set { frameCount = value; } }
        private float currentFrame;
        private float speed;
        private string signature;

        public int FrameWidth { get { return frames[0].Width; } }
        public int FrameHeight { get { return frames[0].Height; } }

        public int CurrentIndex() { return (int)currentFrame; }

        public Texture2D GetFrame(int frame)
        {
            // Negative indices return null. Indices at or past the frame count throw.
            if (frame <= -1) { return null; }
            return frames[frame];
        }

        public Texture2D GetCurrentFrame()
        {
            return frames[(int)currentFrame];
        }

        /// <summary>
        /// This is an exact float comparison. It holds after Reset, after a wrap in Advance, or
        /// when Rewind clamps to 0.
        /// </summary>
        public bool IsAtStart() { return currentFrame == 0; }

        /// <summary>
        /// Create a new animated texture, reading every frame from the texture given.
        /// The texture is split into a grid of columns by rows frames.
        /// </summary>
        /// <param name="texturepath">The path of the texture to load.</param>
        /// <param name="columns">The number of frame columns.</param>
        /// <param name="rows">The number of frame rows.</param>
        /// <param name="animationSpeed">The speed, in frames, in which the animation should be updated.</param>
        /// <param name="flipped">Whether each frame is mirrored horizontally.</param>
        public AnimatedSprite(string texturepath, int columns, int rows, float animationSpeed = 1f, bool flipped = false)
        {
            speed = animationSpeed;
            currentFrame = 0;
            FrameCount = columns * rows;
            // Cache key for the cut frames. The same path with a different grid or flip gives
            // another key, e.g. "X:4:2" and "X:4:2:flipped" never share frames.
            signature = texturepath + ":" + columns + ":" + rows + (flipped ? ":flipped" : "");
            // A single unflipped frame needs no cutting, so the loaded texture is used as is.
            if (FrameCount == 1 && !flipped)
            {
                frames = new Texture2D[1];
                frames[0] = ContentLoader.LoadContent<Texture2D>(texturepath, false);
            }
            else
            {
                foreach (AnimatedSprite anim in sheets)
                {
                    if (anim.signature == signature)
                    {
                        // The array is shared, not copied. Disposing textures through one sprite
                        // also disposes them for every sprite holding the same array.
                        frames = anim.frames;
                        break;
                    }
                }
                if (frames == null)
                {
                    Texture2D sourceTexture = ContentLoader.LoadContent<Texture2D>(texturepath, false);
                    // Integer division, so leftover edge pixels are skipped. A 250 px wide sheet
                    // with 4 columns gives 62 px frames and ignores 2 px.
                    int frameWidth = sourceTexture.Width / columns;
                    int frameHeight = sourceTexture.Height / rows;

                    //Cut the sheet into frames, mirroring each one horizontally when flipped
                    frames = new Texture2D[FrameCount];
                    Color[] whole_data = new Color[sourceTexture.Width * sourceTexture.Height];
                    sourceTexture.GetData<Color>(whole_data);

                    for (int row = 0; row < rows; row++)
                        for (int col = 0; col < columns; col++)
                        {
                            if (row * columns + col == FrameCount) { return; }
                            frames[row * columns + col] = new Texture2D(sourceTexture.GraphicsDevice, frameWidth, frameHeight);

                            Color[] frame_data = new Color[frameWidth * frameHeight];
                            for (int pixelY = 0; pixelY < frameHeight; pixelY++)
                                for (int pixelX = 0; pixelX < frameWidth; pixelX++)
                                {
                                    // The source offset is row * frameHeight * sheetWidth + col *
                                    // frameWidth + pixelX. For a 256 px sheet with 4 columns,
                                    // frame (col 1, row 0) starts at index 64. When flipped,
                                    // pixelX 0 is written to x 63 of a 64 px frame.
                                    frame_data[pixelY * frameWidth + (flipped ? frameWidth - 1 - pixelX : pixelX)] = whole_data[pixelY * sourceTexture.Width + row * frameHeight * sourceTexture.Width + pixelX + col * frameWidth];
                                }
                            frames[row * columns + col].SetData(frame_data);
                        }
                }
            }
            // Cache hits and single-frame sprites are registered too, so several entries can hold
            // the same frames array.
            sheets.Add(this);
        }

        /// <summary>
        /// Builds a view of frames start..end inclusive from another sprite, e.g. 2..5 gives 4
        /// frames. The textures are shared, and this sprite is neither registered nor given a
        /// signature.
        /// </summary>
        public AnimatedSprite(AnimatedSprite initial, int start, int end, float animationSpeed = 1f)
        {
            speed = animationSpeed;

            frames = new Texture2D[end + 1 - start];

            FrameCount = frames.Length;

            for (int i = 0; i < frames.Length; i++)
            {
                frames[i] = initial.GetFrame(start + i);
            }
        }

        public void Reset()
        {
            currentFrame = 0;
        }

        public void SetToLastFrame()
        {
            // The half-frame offset truncates to the last index (8 frames -> 7.5 -> index 7), and
            // the next Advance reaches FrameCount and wraps to 0.
            currentFrame = FrameCount - 0.5f;
        }

        public void SetFrame(int frame)
        {
            // C# remainder keeps the sign, so a negative frame stays negative here.
            currentFrame = frame % FrameCount;
        }

        /// <summary>
        /// Only drops the registry entry; the textures are not disposed.
        /// </summary>
        public void Unregister()
        {
            sheets.Remove(this);
        }

        /// <summary>
        /// Disposes the frames of every registered sprite, including arrays shared through the
        /// signature cache and by range sprites, then empties the registry.
        /// </summary>
        public static void DisposeAll()
        {
            foreach (AnimatedSprite anim in sheets)
                foreach (Texture2D frame in anim.frames)
                    frame.Dispose();
            sheets.Clear();
        }

        /// <summary>
        /// Move to the next animation frame, depending on the speed.
        /// </summary>
        public void Advance()
        {
            // With a fractional speed the same frame repeats: 0.5 shows each frame for two calls.
            // On overflow the frame resets to 0 and the remainder is dropped.
            currentFrame += speed;
            if (currentFrame >= FrameCount) { currentFrame = 0; }
        }

        /// <summary>
        /// Move to the previous animation frame, depending on the speed.
        /// </summary>
        public void Rewind()
        {
            currentFrame -= speed;
            // Rewind clamps at the first frame instead of wrapping like Advance.
            if (currentFrame < 0) { currentFrame = 0; }
        }
    }
}
