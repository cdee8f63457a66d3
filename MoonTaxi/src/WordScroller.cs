/*
 * Scrolls a column of text entries upward through a band, fading each one in as it enters and out
 * as it leaves. New entries are placed below the fade-in point, one spacing apart for each entry
 * already queued. Update moves every entry by rate units per second and adjusts its alpha, and
 * with Loop set it sends faded-out entries back to the end of the column. Draw2D multiplies each
 * entry's alpha by a shared fader value, so StartFadeOut can fade the whole list at once.
 * Initialize creates the list and the fader, so it must run before anything is queued or updated.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Moon_Taxi
{
    public class WordScroller : Renderable
    {
        /// <summary>
        /// Entries are stored by value in the list, so Update copies each one, changes the copy and
        /// writes it back.
        /// </summary>
        private struct scrollingString
        {
            public string text;
            public float position;
            public bool highlighted;
            public float alpha;
        }

        private MoonTaxi game;
        
        List<scrollingString> stringList;
        public float Rate { get { return rate; } set { rate = value; } }
        public float FadeInPoint { get { return fadeInPoint; } set { fadeInPoint = value; } }
        public float FadeOutPoint { get { return fadeOutPoint; } set { fadeOutPoint = value; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        public float Size { get { return size; } set { size = value; } }
        public float LeftMostPercent { get { return leftMostPercent; } set { leftMostPercent = value; } }

        bool loop;

        Fader fader;
        float spacing = 5;
        float shadedAlpha = 0.3f;
        float globalAlpha = 1;

        float rate = 4; // units per second.
        float fadeInPoint = 80; // Y location at which point fading stops
        float fadeOutPoint = 20; // Y location at which we will reach alpha = 0;
        float size = 60; // text size
        float leftMostPercent = 70;

        public WordScroller(MoonTaxi game)
        {
            this.game = game;
        }

        public void Initialize()
        {
            stringList = new List<scrollingString>();
            fader = new Fader();
        }

        public void StartFadeOut(float duration, GameTime gameTime)
        {
            fader.StartFadeOut(duration, gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            globalAlpha = fader.Evaluate(gameTime);
            
            for (int x = 0; x < stringList.Count(); x++)
            {
                scrollingString s = stringList[x];

                s.position += -elapsedTime * rate;

                // Inside the band, alpha rises one unit per second. It is capped at shadedAlpha
                // for plain entries and at 1 for highlighted ones. A highlighted entry reaches
                // full strength one second after crossing fadeInPoint, which is 4 units of travel
                // at the default rate.
                if (s.position < fadeInPoint && s.position > fadeOutPoint)
                {
                    s.alpha = s.alpha + elapsedTime;
                    
                    if (!s.highlighted)
                    {
                        if (s.alpha > shadedAlpha)
                        {
                            s.alpha = shadedAlpha;
                        }
                    }
                    else
                    {
                        if (s.alpha > 1)
                        {
                            s.alpha = 1;
                        }
                    }
                }

                if (s.position < fadeOutPoint)
                {
                    // Below fadeOutPoint, alpha drops one unit per second, and the band rules
                    // above no longer apply.
                    s.alpha = s.alpha - elapsedTime;
                }

                if (loop && s.position < fadeOutPoint && s.alpha <= 0)
                {
                    // The entry is reinserted behind the whole list. With fadeInPoint 80, spacing
                    // 5 and three entries, it restarts at 95.
                    s.position = fadeInPoint + (stringList.Count()) * spacing;
                    s.alpha = 0;
                }

                // Writes the changed copy back. Without this, the changes to the struct would be
                // lost.
                stringList[x] = s;
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            game.gui.SetSpriteBatch(spriteBatch);

            foreach (scrollingString s in stringList)
            {
                Color color = new Color(255, 255, 255, s.alpha * globalAlpha);

                game.gui.text(s.text, new Vector2(leftMostPercent, s.position), size, color);
            }
        }

        public void QueueString(string text)
        {
            scrollingString s = new scrollingString();
            // The start position depends only on how many entries exist, not on where they have
            // scrolled. With the defaults, the first three entries start at 80, 85 and 90.
            s.position = fadeInPoint + (stringList.Count()) * spacing;
            s.text = text;
            s.alpha = 0;
            s.highlighted = true;
            stringList.Add(s);

            string[] lines = text.Split('\n');

            // Text with a line break is followed by a blank entry, which pushes the next entry one
            // more spacing down.
            if (lines.Count() > 1)
            {
                QueueString(" ");
            }
        }

        public void QueueWord(WordManager.wordDescription wd)
        {
            scrollingString s = new scrollingString();
            s.position = fadeInPoint + (stringList.Count()) * spacing;
            s.text = wd.letters;
            s.alpha = 0;
            // Uncollected words are marked plain, so they top out at shadedAlpha and stay dim.
            s.highlighted = wd.collected;
            stringList.Add(s);
        }
    }
}
