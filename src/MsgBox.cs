/*
 * Draws a bordered box of text lines and inline images, and can play a queue of string-coded
 * animations on it. lines, lineStart, lineAlign and lineHeights are parallel lists, kept in step
 * by the add, insert, change and remove methods. Unless absoluteWidth is set, those methods widen
 * the box to fit long lines. The animation list's head is the current step: update runs it each
 * frame and calls nextAnim to drop the head and prepare the next step. While a step runs, the full
 * text is parked in finalLines and lines holds what is currently visible. Draw shows nothing until
 * update has run once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Hypno
{
    public class MsgBox
    { 
        private List<string> lines = new List<string>();
        /// <summary>
        /// X offset of each line from the box's left edge: centred lines use width / 2 - length *
        /// fontWidth, and uncentred lines use 10.
        /// </summary>
        private List<float> lineStart = new List<float>();
        private List<bool> lineAlign = new List<bool>();
        private List<float> lineHeights = new List<float>();
        private float width;
        public float height;
        public Vector2 position;
        private Vector2 tilePosition;
        private Vector2 personPosition;
        public int borderWidth = 5;
        public Color boxColor = Color.Black;
        public List<string> animation = new List<string>();
        public string font;
        /// <summary>
        /// Pixels per character divided by two, because centring subtracts length * fontWidth from
        /// half the width.
        /// </summary>
        public float fontWidth = 2.5f;
        public bool absoluteWidth = false;
        public bool scales = true;

        private bool showBG = true;
        private Person pRef;
        private bool started = false;
        public bool visible = true;
        public bool showBorder = true;
        public bool fillBG = false;
        private int animTimer = 0;
        private int animTotal = 0;
        public float alpha = 1;
        public bool ignoreAlpha = false;
        /// <summary>
        /// Target size for the expand and collapse steps.
        /// </summary>
        private Vector2 finalSize;

        /// <summary>
        /// The full text that lines returns to when a text-hiding or text-revealing step ends.
        /// </summary>
        private List<string> finalLines;
        public bool selectable = false;
        private bool absolutePosition;

        public MsgBox(Vector2 pt, float w, Person p, bool select, bool absolute)
        {
            width = w;
            position = pt;
            // A relative box is centred on pt and raised 30 px; absolute boxes keep pt as their
            // top-left corner.
            if (!absolute)
            {
                position.X -= width / 2;
                position.Y -= 30;
                height += 5;
            }
            font = "Courier New 14";
            // The field starts at 2.5, so this constructor sets fontWidth to 3.
            fontWidth = (fontWidth.Equals(2.5f)) ? 3: fontWidth;

            pRef = p;
            if (pRef == null)
                pRef = new Person(pt, new TileInfo(), 1);
            selectable = select;
            absolutePosition = absolute;
            // A null placeholder head, so the first update's call to nextAnim removes it and
            // prepares the first queued step.
            animation.Add(null);
        }

        public MsgBox(Vector2 pt, float w) : this(pt, w, null, false, true) { }

        public void setColor(Color c)
        {
            boxColor = c;
        }
        /// <summary>
        /// Also true for the initial null placeholder until the first update removes it.
        /// </summary>
        public bool isAnimating()
        {
            if (animation.Count > 0)
                return true;
            return false;
        }
        public void finishText()
        {
            lines = finalLines;
            animation.Clear();
        }
        public void setBG(bool bg)
        {
            showBG = bg;
        }

        public void addAnimation(string anim)
        {
            animation.Add(anim);
        }

        /// <summary>
        /// Drops the finished head and returns false when the queue is empty. Otherwise it sets up
        /// the state the new head needs: expand starts from zero size with the text hidden,
        /// collapse targets zero size, flash keeps the text, and scrolltxt begins with one empty
        /// line plus one more for each empty line in the full text.
        /// </summary>
        public bool nextAnim()
        {
            animation.RemoveAt(0);
            if (animation.Count == 0)
                return false;

            if (animation[0].Split(' ')[0] == "expand")
            {
                finalSize = new Vector2(width, height);
                finalLines = lines;
                lines = new List<string>();
                width = 0;
                height = 0;
            }
            if (animation[0].Split(' ')[0] == "collapse")
            {
                finalSize = new Vector2(0, 0);
                lines = new List<string>();
            }
            if (animation[0] == "flash" || animation[0] == "flashr")
            {
                finalLines = lines;
            }
            if (animation[0] == "scrolltxt")
            {
                finalLines = lines;
                lines = new List<string>();
                lines.Add("");
                
                foreach(string s in finalLines)
                {
                    if (s == "")
                        lines.Add("");
                }
            }
            return true;
        }

        public void update(GameTime gameTime)
        {
            started = true;
            // Milliseconds is an int, so this divides as an integer: a 16 ms frame gives time 3.
            float time = gameTime.ElapsedGameTime.Milliseconds / 5;
            // Animation clocks advance only while the game is not paused, but the size steps still
            // use time.
            if (!Game1.isPaused)
            {
                animTimer += gameTime.ElapsedGameTime.Milliseconds;
                animTotal += gameTime.ElapsedGameTime.Milliseconds;
            }
            if (animation.Count == 0)
                return;

            if (animation[0] == null)
                if (!nextAnim())
                    return;
                    

            if (animation[0].Split(' ')[0] == "expand")
            {
                // "expand N" grows the box by time * N per frame on each axis and moves it back by
                // half that, so it grows around its centre. For example, N = 2 on a 16 ms frame
                // adds 6 to width and moves X by -3. The overshoot is snapped to the target on the
                // next frame.
                float exp = float.Parse(animation[0].Split(' ')[1], Menu.USA);
                if (width < finalSize.X)
                {
                    width += time * exp;
                    position.X -= time * exp / 2;
                }
                else
                {
                    width = finalSize.X;
                }
                if (height < finalSize.Y)
                {
                    height += time * exp;
                    position.Y -= time * exp / 2;
                }
                else
                {
                    height = finalSize.Y;
                }

                // Both axes must reach their targets before the text returns and the queue
                // advances.
                if (width == finalSize.X && height == finalSize.Y)
                {
                    lines = finalLines;
                    if(!nextAnim())
                        return;
                }
            }

            if (animation[0].Split(' ')[0] == "collapse")
            {
                // Mirror of expand: the box shrinks by time * N toward zero while its position
                // moves to keep it centred.
                float exp = float.Parse(animation[0].Split(' ')[1], Menu.USA);

                if (width > finalSize.X)
                {
                    width -= time * exp;
                    position.X += time * exp / 2;
                }
                else
                {
                    width = finalSize.X;
                }
                if (height > finalSize.Y)
                {
                    height -= time * exp;
                    position.Y += time * exp / 2;
                }
                else
                {
                    height = finalSize.Y;
                }

                if (width == finalSize.X && height == finalSize.Y)
                {
                    if(!nextAnim())
                        return;
                }
            }

            if (animation[0] == "flash" || animation[0] == "flashr")
            {
                // "flash" toggles the text on when hidden and off when shown. Its interval grows
                // as animTotal rises (110 ms at 1000 ms), while "flashr" intervals shrink (210 -
                // 100 = 110 ms at 1000 ms).
                if (animTimer > 10 + animTotal/10.0 && animation[0] == "flash")
                {
                    if (lines.Count == 0)
                        lines = finalLines;
                    else
                        lines = new List<string>();
                    animTimer = 0;
                }
                if (animTimer > 210 - animTotal / 10.0 && animation[0] == "flashr")
                {
                    if (lines.Count == 0)
                        lines = finalLines;
                    else
                        lines = new List<string>();
                    animTimer = 0;
                }
                // After 1500 ms in total the full text is restored, both clocks reset and the next
                // step begins.
                if (animTotal > 1500)
                {
                    lines = finalLines;
                    animTimer = 0;
                    animTotal = 0;

                    if(!nextAnim())
                        return;
                }
            }
            if (animation[0].Split(' ')[0] == "wait")
            {
                // The wait is measured by animTotal, which counts from its last reset, not from
                // when this step began.
                if (animTotal > int.Parse(animation[0].Split(' ')[1]))
                {
                    animTotal = 0;
                    if (!nextAnim())
                        return;
                }
            }

            if (animation[0] == "scrolltxt")
            {

                // Each time more than 25 ms have passed, one more character of the first
                // unfinished line is revealed and the clock resets. When a line completes, an
                // empty line is appended for the next one.
                for (int x = 0; x <= lines.Count - 1; x++)
                {
                    if (lines[x] != finalLines[x] && animTotal > 25)
                    {
                        animTotal = 0;
                        lines[x] = finalLines[x].Substring(0, lines[x].Length + 1);
                        if (lines[x] == finalLines[x] && lines.Count != finalLines.Count)
                        {
                            lines.Add("");
                        }
                    }
                }
                // Reached only on a frame that passes 25 ms without revealing a character, because
                // a reveal resets animTotal; the full text is then shown and the queue advances.
                if (animTotal > 25)
                {
                    lines = finalLines;
                    animTotal = 0;
                    if(!nextAnim())
                        return;
                }
            }
            // One-shot steps that act once and advance in the same frame.
            if (animation[0] == "color Black")
            {
                boxColor = Color.Black;
                animTimer = 0;
                if (!nextAnim())
                {
                    return;
                }
            }

            if (animation[0] == "hide")
            {
                visible = false;
                animTimer = 0;
                if (!nextAnim())
                {
                    return;
                }
            }
                
        }

        /// <summary>
        /// Puts the box's bottom centre 30 px above pt. distance and testA recover pt from this
        /// position for as long as width and height stay unchanged.
        /// </summary>
        public void setPosition(Vector2 pt)
        {
            personPosition = pt;
            position.X = pt.X - width / 2;
            position.Y = pt.Y - height-30;
        }

        public Person getP()
        {
            return pRef;
        }

        public void setTilePosition(Vector2 pt)
        {
            tilePosition = pt;
        }

        public Vector2 getTilePosition()
        {
            return tilePosition;
        }

        public int getCount()
        {
            return lines.Count();
        }

        /// <summary>
        /// A relative box moves up by h as it grows, so its bottom edge stays fixed. For a centred
        /// line, width 200, fontWidth 3 and 20 characters give start 100 - 60 = 40. Image lines
        /// ("#@" prefix) start at 0 and never widen the box.
        /// </summary>
        public void addLine(string line, float h, bool centered)
        {
            lines.Add(line);
            height += h;
            if (!absolutePosition)
                position.Y -= h;
            if (!line.StartsWith("#@"))
                lineStart.Add(width / 2 - line.Length * fontWidth);
            else
                lineStart.Add(0);
            lineHeights.Add(h);
            lineAlign.Add(centered);
            // The width check uses the centred start even for uncentred lines, because the
            // override to 10 comes after it.
            if (!absoluteWidth && !line.StartsWith("#@"))
                checkLineWidth(lineStart.Count - 1);
            if (!centered)
            {
                lineStart[lineStart.Count-1] = 10;
            }
        }

        /// <summary>
        /// Keeps the line's existing height and alignment and recomputes only its start, widening
        /// the box when needed.
        /// </summary>
        public void changeLine(int index, string line)
        {
            lines[index] = line;
            if (!line.StartsWith("#@"))
                lineStart[index] = width / 2 - line.Length * fontWidth;
            else
                lineStart[index] = 0;
            if (!absoluteWidth && !line.StartsWith("#@"))
                checkLineWidth(index);
            if (!lineAlign[index])
            {
                lineStart[index] = 10;
            }

        }

        /// <summary>
        /// Inserts into all four parallel lists at num, so later lines shift down by one.
        /// </summary>
        public void insertLine(string line, float h, int num, bool centered)
        {
            lines.Insert(num, line);
            height += h;
            if (!absolutePosition)
                position.Y -= h;
            if (!line.StartsWith("#@"))
                lineStart.Insert(num, width / 2 - line.Length * fontWidth);
            else
                lineStart.Insert(num, 0);
            lineHeights.Insert(num, h);
            lineAlign.Insert(num, centered);
            if (!absoluteWidth && !line.StartsWith("#@"))
                checkLineWidth(num);
            if (!centered)
            {
                lineStart[num] = 10;
            }
        }

        /// <summary>
        /// When a line would start at or left of 10 px, the width grows by twice the shortfall and
        /// every start is recomputed. For example, width 100 with 30 characters at fontWidth 3
        /// gives start -40; the width grows by 100 to 200, and the start becomes 100 - 90 = 10.
        /// position.X is not changed, so the box widens to the right.
        /// </summary>
        public void checkLineWidth(int num)
        {
            if (lineStart[num] <= 10)
            {
                width += (Math.Abs(lineStart[num]-10)) * 2;
                for (int x = 0; x < lineStart.Count; x++)
                {
                    if (lineAlign[x])
                        lineStart[x] = width / 2-lines[x].Length*fontWidth;
                    else
                        lineStart[x] = 10;
                }
            }
        }

        public void removeLine(int num)
        {
            lines.RemoveAt(num);
            lineStart.RemoveAt(num);
            lineAlign.RemoveAt(num);
            // The height is read before lineHeights loses this entry, so this order must stay.
            height -= lineHeights[num];
            if (!absolutePosition)
                position.Y += lineHeights[num];
            lineHeights.RemoveAt(num);
        }

        /// <summary>
        /// Removes only the last line equal to l; nothing happens when none matches.
        /// </summary>
        public void removeLine(string l)
        {
            int ind = -1;
            int x = 0;
            foreach (string line in lines)
            {
                if (line == l)
                {
                    ind = x;
                }
                x++;
            }
            if (ind != -1)
                removeLine(ind);
        }

        public void clearLines()
        {
            while (lines.Count > 0)
            {
                removeLine(0);
            }
        }

        /// <summary>
        /// Distance from pt to the box's anchor point (bottom centre plus 30 px), shifted by
        /// tilePosition and camera.
        /// </summary>
        public float distance(Vector2 pt, Vector2 camera)
        {
            Vector2 boxPoint = new Vector2(position.X + width/2,
                position.Y + height+30);
            boxPoint.X += tilePosition.X + camera.X;
            boxPoint.Y += tilePosition.Y + camera.Y;
            return (float)Math.Sqrt(Math.Pow(pt.X - boxPoint.X, 2) + Math.Pow(pt.Y - boxPoint.Y, 2));
        }
        public Vector2 testA()
        {
            Vector2 boxPoint = new Vector2(position.X + width / 2,
                position.Y + height + 30);
            boxPoint.X +=  tilePosition.X;
            boxPoint.Y +=  tilePosition.Y;
            return boxPoint;
        }
        public void Draw(Vector2 pt, SpriteBatch spriteBatch, TexList tex, Dictionary<string, SpriteFont> fontList, float scale, Vector2 camera)
        {
            if (!started)
                return;
            if (!visible)
                return;
            // With scales off the box is drawn at a fixed scale of 2. Positions are multiplied by
            // scale, so stored coordinates are in unscaled units.
            if (!scales)
                scale = 2;
            Vector2 drawPoint = position;
            drawPoint.X += pt.X;
            drawPoint.Y += pt.Y;

            drawPoint = new Vector2((int)drawPoint.X, (int)drawPoint.Y);
            int intWidth = (int)width;
            int intHeight = (int)(height);
            Texture2D img;
            float tempAlpha;
            if (ignoreAlpha)
                tempAlpha = 1;
            else
                tempAlpha = alpha;

            if (showBG)
            {
                if (!fillBG)
                    spriteBatch.Draw(tex.getTex("whitebg"), new Vector2(drawPoint.X * scale, drawPoint.Y * scale), new Rectangle(0, 0, intWidth, intHeight), new Color(1, 1, 1, tempAlpha),
                        0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(drawPoint.X * scale, drawPoint.Y * scale), new Rectangle(0, 0, intWidth, intHeight), new Color(1, 1, 1, tempAlpha),
                        0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0);
            }
            int lineIndex = 0;
            float ht = 0;
            foreach (string line in lines)
            {
                // Image lines name a texture after the "@", so "#@name" draws texture "name" at a
                // third of the scale. Text lines are drawn at half the scale, 5 px below the
                // line's top.
                if (line.StartsWith("#@"))
                {
                    img = tex.getTex(line.Split('@')[1]);
                    spriteBatch.Draw(img, new Vector2(drawPoint.X * scale, (drawPoint.Y + ht) * scale), new Rectangle(0, 0, img.Width,
                        img.Height), new Color(1, 1, 1,tempAlpha), 0, new Vector2(0, 0), scale/3, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.DrawString(fontList[font], line, new Vector2((int)(drawPoint.X + lineStart[lineIndex]) * scale,
                        (int)(drawPoint.Y + 5 + ht) * scale), new Color(0, 0, 0,tempAlpha), 0, new Vector2(0, 0), scale / 2, SpriteEffects.None, 0);
                }
                // Each line advances by its own stored height, which is why lineHeights must stay
                // in step with lines.
                ht += lineHeights[lineIndex];
                lineIndex++;                
            }
            if (showBorder)
            {

                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(drawPoint.X * scale, drawPoint.Y * scale), new Rectangle(0, 0,
                    intWidth, borderWidth), new Color(boxColor,tempAlpha), 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(drawPoint.X * scale, (drawPoint.Y + intHeight - borderWidth) * scale), new Rectangle(0, 0,
                    intWidth, borderWidth), new Color(boxColor,tempAlpha), 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0);
                // The side strips start below the top strip (2 * borderWidth * scale / 2 is
                // borderWidth * scale) and are 2 * borderWidth shorter than the box, so they do
                // not overlap the top and bottom strips.
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2(drawPoint.X * scale, drawPoint.Y * scale + 2 * borderWidth*scale / 2), new Rectangle(0, 0,
                    borderWidth, (intHeight - 2 * borderWidth)), new Color(boxColor,tempAlpha), 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0);
                spriteBatch.Draw(tex.getTex("baseTexture"), new Vector2((drawPoint.X + intWidth) * scale - borderWidth*scale, drawPoint.Y * scale + 2 * borderWidth*scale / 2), new Rectangle(0, 0,
                    borderWidth, (intHeight - 2 * borderWidth)), new Color(boxColor,tempAlpha), 0, new Vector2(0, 0), new Vector2(scale, scale), SpriteEffects.None, 0);
            }

        }
    }
}
