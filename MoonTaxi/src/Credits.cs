/*
 * Runs the credits screen: a full-screen credits image, a looping column of story titles with
 * their authors and performers, and a second looping column of thanks. Initialize looks up the
 * shared "scroller" and "curtain" renderables by key, so both must already be registered. It
 * builds and registers its own thanks scroller, fills both scrollers, and claims the "credits"
 * input lock. Update ignores input until a short delay has run out, then any QUIT or SELECT event
 * calls Close. Close undoes Initialize and hands the display and input lock back to the main menu.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Moon_Taxi {
    public class Credits : Renderable {
        private MoonTaxi game;
        Texture2D creditTexture;
        float currentInputDelay;
        WordScroller specialThanks;

        public Credits(MoonTaxi game) {
            this.game = game;
            distanceFromCamera = 0;
        }

        public void Initialize() {
            WordScroller scroller = (WordScroller)game.vis.all_renderables["scroller"];
            Curtain curtain = (Curtain)game.vis.all_renderables["curtain"];

            // A new scroller is made on every Initialize and registered under "specialThanks";
            // Close unregisters it again, so each Initialize pairs with one Close.
            specialThanks = new WordScroller(game);
            specialThanks.Initialize();

            // Special Thanks
            specialThanks.Size = 60;
            // This column starts at 60 percent across the screen and the story column at 12, so
            // the two sit side by side; their fade points differ to match.
            specialThanks.LeftMostPercent = 60;
            specialThanks.FadeOutPoint = 22f;
            specialThanks.FadeInPoint = 48f;
            specialThanks.Loop = true;
            specialThanks.Rate = 2f;
            game.vis.register("specialThanks", specialThanks);
            game.vis.activate("specialThanks");
            specialThanks.QueueString("Dana Whitfield");
            specialThanks.QueueString("Owen Hartley");
            specialThanks.QueueString("Nora Pell");
            specialThanks.QueueString("Ruth and Gary Abbot");
            specialThanks.QueueString("Sam Corwin");
            specialThanks.QueueString("Peter Ellery");
            specialThanks.QueueString("Playtesters");

            specialThanks.QueueString("Ridgeview College");
            specialThanks.QueueString("The Lakeshore Institute");


            // Update only reads input while this lock is held, and Close releases it before the
            // main menu takes its own.
            game.sceneManager.input.AcquireLock("credits");
            // Update skips input until this counts down to zero, so a press in the first 0.4 s of
            // game time does not close the screen.
            currentInputDelay = 0.4f;

            // Readin' time!
            game.vis.activate("scroller");

            scroller.Initialize();
            scroller.Size = 60;
            scroller.LeftMostPercent = 12;            
            scroller.FadeInPoint = 75f;
            scroller.FadeOutPoint = 52f;
            scroller.Rate = 2f;
            scroller.Loop = true;

            game.stories.Initialize();
            for (int i = 0; i < game.stories.Count(); i++){
                StoryDescription story = game.stories.getStory(i);

                // Each story adds a quoted title, then indented credit lines, then a blank line
                // that separates it from the next story.
                scroller.QueueString("\"" + story.title + "\"");

                scroller.QueueString("  " + story.author);
                // When the author equals story.performer, the performers list is skipped entirely;
                // otherwise each listed performer who is not the author gets a line.
                if (story.author != story.performer) {
                    foreach (String person in story.performers) {
                        if (story.author != person)
                            scroller.QueueString("  " + person);
                    }
                }
                scroller.QueueString(" ");
            }
            
            game.vis.activate("curtain");
            // The curtain is set to 50 percent while the credits show; Close clears it with
            // SetClear.
            curtain.SetPercent(50f);
            
        }

        public void Close() {
            Curtain curtain = (Curtain)game.vis.all_renderables["curtain"];
            curtain.SetClear();

            // The "credits" renderable itself is also deactivated here, which stops both its
            // Update and its Draw2D.
            game.vis.deactivate("scroller");
            game.vis.deactivate("credits");
            game.vis.deactivate("specialThanks");
            game.vis.unregister("specialThanks");
            game.vis.deactivate("curtain");

            game.sceneManager.input.ReleaseLock("credits");
            game.vis.activate("menu");
            game.sceneManager.input.AcquireLock("main menu");
        }

        public void LoadContent(ContentManager content) {
            creditTexture = content.Load<Texture2D>("credits");
        }

        public override void Update(GameTime gameTime) {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            WordScroller scroller = (WordScroller)game.vis.all_renderables["scroller"];
            
            // The loop breaks after Close because Close has already released the lock and switched
            // to the menu; further events in the same list are left for the menu.
            if (game.sceneManager.input.LockAquired("credits") && currentInputDelay <= 0) {
                foreach (Input.InputEvent evt in game.sceneManager.input.inputEvents) {
                    if (evt.type == Input.actions.QUIT || evt.type == Input.actions.SELECT) {
                        Close();
                        break;
                    }
                }
            }

            // The delay keeps decreasing below zero; only the "<= 0" test matters.
            currentInputDelay -= elapsed;
        }

        public override void Draw2D(SpriteBatch spriteBatch, GameTime gameTime) {
            game.gui.SetSpriteBatch(spriteBatch);
            // The credits image is drawn centered at full opacity, sized by imageCenterMaxAspect.
            game.gui.imageCenterMaxAspect(creditTexture, new Color(255,255,255,255));
            
        }
    }
}
