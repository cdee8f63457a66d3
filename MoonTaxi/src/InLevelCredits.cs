/*
 * Draws the current story's title and credit lines as fading text, and after the game is won also
 * a shadowed closing message. Update advances one clock every frame and a second clock only while
 * wonGame is true. Draw2D turns each clock into an alpha through its own TimedColorFade.
 * ResetClock restarts both fades, while Initialize only clears wonGame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Moon_Taxi
{
    class InLevelCredits : Renderable
    {
        MoonTaxi game;
        private float hold = 7f;
        //[0 - 7) hold at full, 7-9) fade out
        private float fadeOutLength = 2f;
        private float fadeInStart;
        private float fadeInLength;

        private float endFadeInStart;
        private float endFadeInLength = 2f;
        private float endHold = 15f;
        private float endFadeOutLength = 2f;

        TimedColorFade fade;
        TimedColorFade endFade;
        float clock;
        float endClock;
        public bool wonGame;

        public InLevelCredits(MoonTaxi game)
        {
            this.game = game;
            // A distance of -1 sorts this after renderables with larger distances in
            // VisualElementManager's descending order, so its text is drawn over theirs.
            distanceFromCamera = -1;
            fade = new TimedColorFade(fadeInStart, fadeInLength, hold, fadeOutLength);
            endFade = new TimedColorFade(endFadeInStart, endFadeInLength, endHold, endFadeOutLength);
        }

        public void Initialize()
        {
            wonGame = false;
        }

        public void ResetClock()
        {
            clock = 0;
            wonGame = false;
            endClock = 0;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            clock += elapsed;
            if (wonGame)
            {
                // endClock stays at zero until wonGame is set, so the closing fade starts from its
                // beginning at the moment of winning.
                endClock += elapsed;
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            game.gui.SetSpriteBatch(spriteBatch);
            Color c = new Color(255, 255, 255, fade.Evaluate(clock));
            int num_title_lines = game.stories.getCurrentStory().title.Split('\n').Count();
            int y = 65;
            // Each extra title line moves the start up by 10. A three-line title starts at 65 - 20
            // = 45, which keeps its last line above the credits drawn at 75.
            y-= 10*(num_title_lines - 1);
            game.gui.text(game.stories.getCurrentStory().title, new Vector2(10, y), 90, c);
            // When author and performer match, one combined credit line is drawn; otherwise a
            // second line at 80 lists all performers joined with ", ".
            if (game.stories.getCurrentStory().author == game.stories.getCurrentStory().performer)
            {
                game.gui.text(" Written and Performed by " + game.stories.getCurrentStory().author, new Vector2(10, 75), 60, c);
            }
            else
            {
                game.gui.text(" Written by " + game.stories.getCurrentStory().author, new Vector2(10, 75), 60, c);
                game.gui.text(" Performed by " + String.Join(", ", game.stories.getCurrentStory().performers), new Vector2(10, 80), 60, c);
            }
            if (wonGame)
            {
                c = new Color(255, 255, 255, endFade.Evaluate(endClock));
                // The black copy is drawn first, offset by 0.2, so it shows as a shadow behind the
                // white text drawn at the exact position. Both copies share the same alpha.
                Color lower = new Color(0, 0, 0, endFade.Evaluate(endClock));
                game.gui.text("Thanks for playing!", new Vector2(32.2f, 40.2f), 100, lower);
                game.gui.text("Find more at gamesite.example", new Vector2(24.2f, 50.2f), 100, lower);
                game.gui.text("Thanks for playing!", new Vector2(32, 40), 100, c);
                game.gui.text("Find more at gamesite.example", new Vector2(24, 50), 100, c);
            }
        }
    }
}
