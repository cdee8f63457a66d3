/*
 * Draws the story-selection card for the story at the cursor. The card shows a translucent
 * background, left and right arrows, the title, author, performers and description, then progress
 * lines and an unlock message, all faded in together. Initialize zeroes the fader and sets START.
 * The next Update starts a two-second fade-in and moves to FADING_IN, and no other state change
 * happens in this class. Draw2D reads the story from game.stories, the mote count from the
 * "dustPile" renderable and a word threshold from config. From these it picks one of three bottom
 * messages, and it places every element through game.gui after handing it the sprite batch.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi
{
    class LevelCards : Renderable
    {
        public enum states
        {
            FADING_IN, FADING_OUT, IN, OUT, START
        }

        MoonTaxi game;

        Texture2D cardTexture;
        Texture2D arrowTexture;
        SpriteFont spriteFont;

        Fader cardFader;

        /// <summary>
        /// Update handles only START, so after the fade begins the state stays FADING_IN until
        /// Initialize runs again.
        /// </summary>
        public states fadeState = states.START;

        /// <summary>
        /// Multiplies the fader value for the background and arrows, so they peak at half opacity
        /// while the text reaches full opacity.
        /// </summary>
        float cardRestingAlpha = 0.5f;

        /// <summary>
        /// Zero-based story index set by SetCursor; Draw2D passes it to getStory and compares it
        /// with the story count to decide which arrows appear.
        /// </summary>
        int cursor;

        public LevelCards(MoonTaxi game)
        {
            this.game = game;
            this.distanceFromCamera = 1.0f;
        }

        public void Initialize()
        {
            this.cardFader = new Fader();
            this.fadeState = LevelCards.states.START;
            // Starting the fader at zero keeps the card invisible until the first Update begins
            // the fade.
            cardFader.Set(0);
        }

        public void LoadContent(ContentManager Content)
        {
            cardTexture = Content.Load<Texture2D>("card");
            arrowTexture = Content.Load<Texture2D>("rightYellowArrow");
            spriteFont = Content.Load<SpriteFont>("font");
        }

        public override void Update(GameTime gameTime)
        {
            switch (fadeState)
            {
                case states.START:
                    // Runs once after each Initialize, because the state change below keeps this
                    // branch from being entered again.
                    this.cardFader.StartFadeIn(2.0f, gameTime);
                    this.fadeState = states.FADING_IN;
                    break;
            }
        }

        public void SetCursor(int cursor)
        {
            this.cursor = cursor;
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime)
        {
            StoryDescription story = game.stories.getStory(cursor);
            DustPile pile = (DustPile)(game.vis.all_renderables["dustPile"]);

            // titleLineCount, returned by gui.text, lets text below a multi-line title move down;
            // splitSize is the step per title line and s is the running vertical offset.
            int titleLineCount = 0;
            int splitSize = 6;
            int s = 0;

            game.gui.SetSpriteBatch(spriteBatch);

            //0: card background
            game.gui.image(cardTexture, new Vector2(10, 10), 100, new Color(255, 255, 255, cardFader.Evaluate(gameTime) * cardRestingAlpha));

            //1: arrows for left and right
            if (cursor < game.stories.Count() - 1)
                game.gui.image(arrowTexture, new Vector2(45, 40), 100, new Color(255, 255, 255, cardFader.Evaluate(gameTime) * cardRestingAlpha)); //right
            // The left arrow reuses the right-arrow texture, mirrored, and appears only when a
            // previous story exists; the right arrow above appears only when a later one exists.
            if (cursor > 0)
                game.gui.image(arrowTexture, new Vector2(6.2f, 40), 100, new Color(255, 255, 255, cardFader.Evaluate(gameTime) * cardRestingAlpha), SpriteEffects.FlipHorizontally); //left

            //2: Title, author, performers
            titleLineCount = game.gui.text(story.title, new Vector2(12, 12), 60, new Color(255, 255, 255, cardFader.Evaluate(gameTime)));//title
            // Example: a title wrapping to two lines gives s = 2 * 6 = 12, so the author line
            // moves from y 12 to y 24.
            s = titleLineCount * splitSize;

            game.gui.text("By " + story.author, new Vector2(12, 12 + s), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime))); //author
            game.gui.text("Performed by ", new Vector2(12, 18 + s), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime))); //performers
            foreach (string performer in story.performers)
            {
                game.gui.text(performer, new Vector2(12, 22 + s), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime))); //performers            
                // Each performer pushes the later lines down by 4, so two performers move the
                // description 8 further than the title offset alone.
                s += 4; // next lines!
            }

            // The description sits 2 below where the next performer line would have gone, since
            // performers start at 22 + s.
            game.gui.text(story.description, new Vector2(12, 24 + s), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime))); //description

            // From here the lines use fixed vertical positions of 65, 70 and 75, whatever the
            // value of s.
            game.gui.text("Time: " + story.length, new Vector2(12, 75 - 10), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime)));
            game.gui.text("" + story.collectedWords + "/" + story.totalWords + " words collected", new Vector2(12, 70), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime)));
            game.gui.text("Story " + (cursor + 1) + " of " + game.stories.Count(), new Vector2(12, 75), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime)));
            game.gui.text("left/right to change", new Vector2(25, 75), 45, new Color(255, 255, 255, cardFader.Evaluate(gameTime)));

            // The threshold is read from the "space level" config group on every draw, not cached.
            int wordsNeededToUnlockJFK = game.config.SettingGroups["space level"].Settings["wordsNeededToUnlockJFK"].GetValueAsInt();
            int wordsCollected = game.stories.collectedWordCount;

            // A requiredDust of -1 sends the story through the word-count check. Example: 20 words
            // needed with 15 collected shows "5 left!" in red. Once enough words are collected, -1
            // is at most the pile count, so the next branch applies.
            if (story.requiredDust == -1 && (wordsNeededToUnlockJFK - wordsCollected) > 0)
            {
                game.gui.text("Collect " + wordsNeededToUnlockJFK + " words! " + (wordsNeededToUnlockJFK - wordsCollected) + " left!", new Vector2(13 , 80), 50, new Color(255, 0, 0, cardFader.Evaluate(gameTime)));

            }
            else if (story.requiredDust <= pile.Count())
            {
                // Reached when the pile holds at least requiredDust motes, or for a -1 story once
                // the word threshold is met.
                game.gui.text("Press Start", new Vector2(18, 80), 80, new Color(255, 255, 255, cardFader.Evaluate(gameTime)));
            }
            else
            {
                // Shortfall example: requiredDust 30 with 12 motes in the pile shows "Need 18 more
                // dust motes!".
                game.gui.text("Need " + (story.requiredDust - pile.Count() )+ " more dust motes!", new Vector2(14, 80), 50, new Color(255, 0, 0, cardFader.Evaluate(gameTime)));
            }
        }
    }
}
