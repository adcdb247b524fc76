/*
 * Plays a scripted sequence of shots, each an image that pans from a start point to an end point
 * while zooming between two scales, under a subtitle strip with text and an optional sound cue.
 * Callers queue shots with the addLine overloads, call play to load the first, then call Update
 * and Draw each frame. Update moves and fades the shot, and calls next once the shot's travel time
 * plus its hold time has passed and any fade-out has finished. All per-shot data sits in parallel
 * queues whose heads describe the current shot, and playing turns false when next finds no more
 * lines.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Hypno
{
    public class MovieCinema
    {
        /// <summary>
        /// Parallel queues with one entry per shot, filled together by addLine. Start-only values
        /// (start point, start scale, fade flags, cue) are dequeued when a shot loads. The rest
        /// stay at the head during the shot and are dequeued by next, so the queues must stay in
        /// step.
        /// </summary>
        Queue<string> images = new Queue<string>();
        Queue<string> lines = new Queue<string>();
        Queue<Vector2> startPoints = new Queue<Vector2>();
        Queue<Vector2> endPoints = new Queue<Vector2>();
        Queue<float> startScales = new Queue<float>();
        Queue<float> endScales = new Queue<float>();
        Queue<int> timings = new Queue<int>();
        Queue<bool> fadesIn = new Queue<bool>();
        Queue<bool> fadesOut = new Queue<bool>();
        Queue<float> speeds = new Queue<float>();
        Queue<string> cues = new Queue<string>();
        float fontWidth = 7, screenWidthOffset = 0, screenHeightOffset = 0, curComputedTime = 0;
        int numLineBreaks = 0;
        /// <summary>
        /// Wrap width passed to Cinematic.addBreaks; a 1680-pixel-wide screen gives 105.
        /// </summary>
        int CHARS_PER_LINE = Game1.screenWidth / 16;
        Color lineColor = Color.Black;
        /// <summary>
        /// Fade level of the current shot, raised from black toward white in Update and reset by
        /// next. Its X component also decides when the shot may advance.
        /// </summary>
        Vector3 colors = new Vector3(0, 0, 0);
        Color bgColor = new Color(new Vector4(0, 0, 0, 1));
        /// <summary>
        /// Colour of the full-screen black overlay drawn over the image; its alpha W at 1 hides the
        /// image and at 0 shows it.
        /// </summary>
        Vector4 bgColors = new Vector4(0f, 0f, 0f, 1f);
        Vector2 position;
        float scale, subtitleOpacity = 0, subtitleX = 0, textOpacity = 0;
        bool Fin, Fout;
        float scaleDistance, positionDistance, screenWidthRatio, screenHeightRatio;
        /// <summary>
        /// Game time at which the current shot started; zero means not yet stamped, so the first
        /// Update sets it.
        /// </summary>
        TimeSpan span;
        public bool playing;
        string font;

        public MovieCinema()
        {
            // Ratios map the 1680x1050 reference layout to the screen. For example, 1280x1024
            // gives 0.762 and 0.975; its aspect of 1.25 is below the threshold, so the height
            // offset becomes 525 × 0.213 ≈ 112 and both ratios become 0.762. That centres an
            // 800-pixel-high image in 1024.
            screenWidthRatio = Game1.screenWidth / 1680f;
            screenHeightRatio = Game1.screenHeight / 1050f;

            if ((float)Game1.screenWidth / (float)Game1.screenHeight < 1.7777677777777776)
            {
                if (screenWidthRatio > screenHeightRatio)
                {
                    screenWidthOffset = 840 * (Math.Abs(screenHeightRatio - screenWidthRatio));
                    screenWidthRatio = screenHeightRatio;
                }

                if (screenHeightRatio > screenWidthRatio)
                {
                    screenHeightOffset = 525 * (Math.Abs(screenHeightRatio - screenWidthRatio));
                    screenHeightRatio = screenWidthRatio;
                }
            }
            font = "Courier New 20";
        }

        public void play()
        {
            // Needs at least one queued shot. The cue "none" is dequeued without sound. End point,
            // end scale, line and speed are only peeked, because Update and Draw read them from
            // the queue heads.
            if (cues.Peek() != "none")
                Sound.Play(cues.Dequeue());
            else
                cues.Dequeue();
            playing = true;
            // Peek and Dequeue read the same head, so X and Y come from one start point.
            position = new Vector2(startPoints.Peek().X * screenWidthRatio, startPoints.Dequeue().Y * screenHeightRatio);
            scale = startScales.Dequeue();
            Fin = fadesIn.Dequeue();
            Fout = fadesOut.Dequeue();
            numLineBreaks = lines.Peek().Split('\n').Length - 1;
            positionDistance = Math.Abs((float)DrawingField.calcDistance(position, new Vector2(endPoints.Peek().X * screenWidthRatio, endPoints.Peek().Y * screenHeightRatio)));
            scaleDistance = Math.Abs(endScales.Peek() - scale);
            // Estimated travel time in milliseconds: scaled distance divided by the
            // per-millisecond speed. Update holds the shot for this plus its timing.
            curComputedTime = positionDistance / speeds.Peek();
        }

        public void next()
        {
            // Drops the finished shot's remaining head entries, leaving every queue aligned on the
            // next shot.
            images.Dequeue();
            lines.Dequeue();
            endPoints.Dequeue();
            endScales.Dequeue();
            timings.Dequeue();
            speeds.Dequeue();
            colors = new Vector3(0, 0, 0);
            if (lines.Count > 0)
            {
                if (cues.Peek() != "none")
                    Sound.Play(cues.Dequeue());
                else
                    cues.Dequeue();
                numLineBreaks = lines.Peek().Split('\n').Length - 1;
                position = new Vector2(startPoints.Peek().X * screenWidthRatio, startPoints.Dequeue().Y * screenHeightRatio);
                scale = startScales.Dequeue();
                Fin = fadesIn.Dequeue();
                Fout = fadesOut.Dequeue();
                // A fade-in shot restarts the subtitle wipe and text fade and makes the overlay
                // opaque again. Without fade-in, the overlay keeps whatever alpha the previous
                // shot left.
                if (Fin)
                {
                    subtitleX = 0;
                    subtitleOpacity = 0;
                    textOpacity = 0;
                }
                if (Fin)
                    bgColors = new Vector4(0, 0, 0, 1);
                // Refreshed here so a Draw before the next Update already uses the new overlay.
                bgColor = new Color(bgColors);
                positionDistance = Math.Abs((float)DrawingField.calcDistance(position, new Vector2(endPoints.Peek().X * screenWidthRatio, endPoints.Peek().Y * screenHeightRatio)));
                scaleDistance = Math.Abs(endScales.Peek() - scale);
                curComputedTime = positionDistance / speeds.Peek();
            }
            else
            {
                playing = false;
            }
        }

        public void addLine(string image, string line, Vector2 
            startPt, Vector2 endPt, float startScale, 
            float endScale, int time, bool fadeIn, bool fadeOut)
        {
            images.Enqueue(image);
            lines.Enqueue(Cinematic.addBreaks(line, CHARS_PER_LINE));
            startPoints.Enqueue(startPt);
            endPoints.Enqueue(endPt);
            startScales.Enqueue(startScale);
            endScales.Enqueue(endScale);
            timings.Enqueue(time);
            fadesIn.Enqueue(fadeIn);
            fadesOut.Enqueue(fadeOut);
            // Default speed 0.05. Every overload multiplies the speed by screenWidthRatio and the
            // same constant, so the stored speed grows with screen width.
            speeds.Enqueue(0.05f * screenWidthRatio * 1.6406249f);
            // The cue "none" makes play and next skip the sound.
            cues.Enqueue("none");
        }

        public void addLine(string image, string line, Vector2
            startPt, Vector2 endPt, float startScale,
            float endScale, int time, bool fadeIn, bool fadeOut, float speed)
        {
            images.Enqueue(image);
            lines.Enqueue(Cinematic.addBreaks(line, CHARS_PER_LINE));
            startPoints.Enqueue(startPt);
            endPoints.Enqueue(endPt);
            startScales.Enqueue(startScale);
            endScales.Enqueue(endScale);
            timings.Enqueue(time);
            fadesIn.Enqueue(fadeIn);
            fadesOut.Enqueue(fadeOut);
            speeds.Enqueue(speed * screenWidthRatio * 1.6406249f);
            cues.Enqueue("none");
        }

        public void addLine(string image, string line, Vector2
            startPt, Vector2 endPt, float startScale,
            float endScale, int time, bool fadeIn, bool fadeOut, float speed, string cue)
        {
            images.Enqueue(image);
            lines.Enqueue(Cinematic.addBreaks(line, CHARS_PER_LINE));
            startPoints.Enqueue(startPt);
            endPoints.Enqueue(endPt);
            startScales.Enqueue(startScale);
            endScales.Enqueue(endScale);
            timings.Enqueue(time);
            fadesIn.Enqueue(fadeIn);
            fadesOut.Enqueue(fadeOut);
            speeds.Enqueue(speed * screenWidthRatio * 1.6406249f);
            cues.Enqueue(cue);
        }

        public void Update(GameTime gameTime)
        {
            if (span.TotalMilliseconds == 0)
                span = gameTime.TotalGameTime;
            Vector2 endPt = new Vector2(endPoints.Peek().X * screenWidthRatio,
                    endPoints.Peek().Y * screenHeightRatio);
            float endScale = endScales.Peek();

            // Y steps are pc times this slope, so both axes arrive together. For example, moving
            // from (0,0) to (400,200) gives slope 0.5, so Y moves half as far as X each frame.
            float slope = Math.Abs((position.Y - endPt.Y) / (position.X - endPt.X));
            // A zero difference on either axis makes the division give zero, infinity or NaN, so
            // the slope is forced to 1; only the unfinished axis then moves.
            if (position.Y - endPt.Y == 0 || position.X - endPt.X == 0)
            {
                slope = 1.0f;
            }

            float pc, colorPc;
            // pc is this frame's step in pixels. colorPc drives the fades at 0.06 per millisecond.
            pc = (float)gameTime.ElapsedGameTime.TotalMilliseconds * speeds.Peek();
            colorPc = (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.06f;

            if (position.X == endPt.X && position.Y == endPt.Y && scale == endScale)
            {
                // Fade-in adds colorPc/25, that is 0.0024 per millisecond, so colors reaches 1 in
                // about 417 ms. The same fades run whether or not the shot has reached its end.
                colors = new Vector3(colors.X + colorPc / 25f, colors.Y + colorPc / 25f, colors.Z + colorPc / 25f);
                if (colors.X > 1)
                    colors = new Vector3(1, 1, 1);
                if (Fin)
                {
                    bgColors = new Vector4(0, 0, 0, bgColors.W - colorPc / 25f);
                    if (bgColors.W < 0)
                        bgColors = new Vector4(0, 0, 0, 0);
                }
            }
            else
            {
                colors = new Vector3(colors.X + colorPc / 25f, colors.Y + colorPc / 25f, colors.Z + colorPc / 25f);
                if (colors.X > 1)
                    colors = new Vector3(1, 1, 1);
                if (Fin)
                {
                    bgColors = new Vector4(0, 0, 0, bgColors.W - colorPc / 25f);
                    if (bgColors.W < 0)
                        bgColors = new Vector4(0, 0, 0, 0);
                }

                Vector2 oldPosition = position;

                // Each axis steps toward the target and is clamped to it, so it never overshoots.
                if (position.X < endPt.X)
                {
                    position.X += pc * screenWidthRatio;
                    if (position.X >= endPt.X)
                        position.X = endPt.X;
                }
                if (position.X > endPt.X)
                {
                    position.X -= pc * screenWidthRatio;
                    if (position.X <= endPt.X)
                        position.X = endPt.X;
                }
                if (position.Y < endPt.Y)
                {
                    position.Y += (pc * slope) * screenHeightRatio;
                    if (position.Y >= endPt.Y)
                        position.Y = endPt.Y;
                }
                if (position.Y > endPt.Y)
                {
                    position.Y -= (pc * slope) * screenHeightRatio;
                    if (position.Y <= endPt.Y)
                        position.Y = endPt.Y;
                }

                // Scaling follows the fraction of the path covered this frame. If nothing moved, a
                // substitute is derived from the current scale.
                var pcT = Math.Abs((float)DrawingField.calcDistance(oldPosition, position));
                if (pcT == 0)
                    pcT = scale / scaleDistance * positionDistance;


                // ElapsedGameTime.Milliseconds is the whole-millisecond part, so a frame under 1
                // ms zeroes pcT. This halts scaling only when the shot has a path to follow.
                if(gameTime.ElapsedGameTime.Milliseconds == 0)
                    pcT = 0;
                // With a path of 500 pixels and 5 covered this frame, the scale moves 1% of
                // scaleDistance. With no path, the scale spreads over the timing instead: a 16 ms
                // frame of a 2000 ms shot moves it 0.8%.
                float scaleStep = positionDistance == 0 ? (float)gameTime.ElapsedGameTime.TotalMilliseconds / timings.Peek() : pcT / positionDistance;

                if (scale < endScale)
                {
                    scale += scaleStep * scaleDistance;
                    if (scale >= endScale)
                        scale = endScale;
                }
                if (scale > endScale)
                {
                    scale -= scaleStep * scaleDistance;
                    if (scale <= endScale)
                        scale = endScale;
                }
            }

            // The shot is held for the estimated travel time plus its timing. After that, each
            // frame either advances or fades further.
            if (gameTime.TotalGameTime.Subtract(span).TotalMilliseconds >= curComputedTime + timings.Peek())
            {
                // Advances once the overlay is fully black, or, without fade-out, once the fade
                // level has dropped to zero.
                if (bgColors.W >= 1f || (colors.X <= 0.0f && !Fout))
                {
                    span = gameTime.TotalGameTime;
                    next();
                }
                else
                {
                    // The fade-in additions above still run, so colors falls by a net 0.012 −
                    // 0.0024 = 0.0096 per millisecond, about 104 ms from white. With Fin set, the
                    // overlay likewise gains a net 0.0096 per millisecond.
                    if (Fout)
                        bgColors = new Vector4(0, 0, 0, bgColors.W + colorPc / 5f);
                    colors = new Vector3(colors.X - colorPc / 5, colors.Y - colorPc / 5, colors.Z - colorPc / 5);
                }
            }
            lineColor = new Color(colors);
            bgColor = new Color(bgColors);
            // The strip wipes in at 1.5 pixels per millisecond. Its opacity reaches 0.9 after
            // about 574 ms. The text starts fading in only once the strip passes the middle of the
            // screen.
            if (subtitleX < Game1.screenWidth + 100)
                subtitleX += gameTime.ElapsedGameTime.Milliseconds * 1.5f;
            if (subtitleOpacity < 0.9f)
                subtitleOpacity += gameTime.ElapsedGameTime.Milliseconds * 0.0015686274f;
            if (subtitleX >= Game1.screenWidth / 2 && textOpacity < 1)
                textOpacity += gameTime.ElapsedGameTime.Milliseconds * 0.0015686274f;
        }

        public void Draw(SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList)
        {
            // Raises the image by half this offset.
            int subtitleOffset;
            if (Game1.HD)
                subtitleOffset = 10;
            else
                subtitleOffset = 40;
            // Black backdrop extending 2000 pixels past every screen edge.
            spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(-2000, -2000), new Rectangle(0, 0, Game1.screenWidth + 4000, Game1.screenHeight + 4000), Color.Black, 0, new Vector2(0, 0),
                new Vector2(1f, 1f), SpriteEffects.None, 0);
            // Position is multiplied by scale, so pan offsets grow with zoom. The 1680x1050
            // reference region is scaled by scale times each screen ratio.
            spriteBatch.Draw(tex.getTex(images.Peek()), new Vector2(screenWidthOffset + (position.X * scale), screenHeightOffset + position.Y * scale - subtitleOffset / 2), new Rectangle(0, 0, 1680, 1050), Color.White, 0, new Vector2(0, 0),
                new Vector2(scale * screenWidthRatio, scale * screenHeightRatio), SpriteEffects.None, 0);
            // Covers the top letterbox band, whose height is screenHeightOffset.
            spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, (int)screenHeightOffset), Color.Black, 0, new Vector2(0, 0),
                new Vector2(1, 1), SpriteEffects.None, 0);
            // Overlay whose alpha fades the image to or from black.
            spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(0, 0), new Rectangle(0, 0, Game1.screenWidth, Game1.screenHeight), bgColor, 0, new Vector2(0, 0),
                new Vector2(1, 1), SpriteEffects.None, 0);
            // Strip width follows subtitleX for the wipe. A line of just "\n" gets no strip.
            if(lines.Peek() != "\n")
                spriteBatch.Draw(tex.getTex("subtitle-line"), new Vector2(0, Game1.titleSafeArea.Bottom - 105), new Rectangle(0, 0, (int)subtitleX, 133), new Color(new Vector4(1, 1, 1, subtitleOpacity)));
            // Text starts left of centre by the first line's length times fontWidth. At 1680 wide,
            // a 40-character first line starts at 840 − 280 + 20 = 580. Three-line text sits 15
            // pixels higher and 10 further left.
            if (numLineBreaks == 2)
            {
                spriteBatch.DrawString(fontList[font], lines.Peek(), new Vector2(Game1.screenWidth / 2 - lines.Peek().Split('\n')[0].Length * fontWidth + 10, Game1.titleSafeArea.Bottom - 70), new Color(new Vector4(1, 1, 1, textOpacity)));
            }
            else
            {
                spriteBatch.DrawString(fontList[font], lines.Peek(), new Vector2(Game1.screenWidth / 2 - lines.Peek().Split('\n')[0].Length * fontWidth + 20, Game1.titleSafeArea.Bottom - 55), new Color(new Vector4(1, 1, 1, textOpacity)));
            }
        }
    }
}
