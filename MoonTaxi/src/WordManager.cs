/*
 * Turns a story's timed keywords into 3D words and manages their lifetime. LoadContent loads the
 * letter model and indexes its meshes by character. LoadSubtitles builds a description for each
 * keyword, placed at a position from a random sequence seeded by the story. Update spawns the next
 * description as a Word once the timer reaches its time, and removes words the camera has passed
 * or whose shatter time is above 0.3. Live words are registered with the renderer as "Word " plus
 * their index. CollisionWithBox reports a hit and records words not yet collected. Reset
 * unregisters all words and rewinds the timer and cursor.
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
using Microsoft.Xna.Framework.Media;
#endregion

namespace Moon_Taxi {
    public class WordManager : Renderable {
        private MoonTaxi game;

        /// <summary>
        /// A value type: copies taken from the list, such as the one AddWordEntity edits, do not
        /// write back into it.
        /// </summary>
        public struct wordDescription {
            public float time;
            public string letters;
            public Vector3 position;
            public bool positionIsRelativeToCamera;
            public Vector3 rotation;
            public bool collected;
            public int id;
            public int storyID;
            public bool shown;
        }
        public List<wordDescription> wordDescriptions = new List<wordDescription>();
        public WordScroller scroller;
        /// <summary>
        /// Maps a spawn time in seconds, compared against `timer`, to the word text.
        /// </summary>
        public Dictionary<float, string> keywords;
        private float timer = 0f;

        private Model model;
        private Dictionary<string, ModelMesh> letterMeshes;
        /// <summary>
        /// Index of the next description Update will consider; only that one entry is checked each
        /// frame.
        /// </summary>
        private int wordDescriptionCursor;
        public List<Word> wordEntities;
        ContentManager content;
        public Vector3 upperBounds;
        public Vector3 lowerBounds;

        Random random = new Random();

        public WordManager(MoonTaxi game) {
            this.game = game;
            scroller = new WordScroller(game);
            // Only the X and Y bounds are used for placement; the Z bound is read but depth is set
            // from the camera instead.
            upperBounds = new Vector3(game.config.SettingGroups["words"].Settings["baseUpperBoundsX"].GetValueAsFloat(), game.config.SettingGroups["words"].Settings["baseUpperBoundsY"].GetValueAsFloat(), game.config.SettingGroups["words"].Settings["baseUpperBoundsZ"].GetValueAsFloat());
            lowerBounds = new Vector3(game.config.SettingGroups["words"].Settings["baseLowerBoundsX"].GetValueAsFloat(), game.config.SettingGroups["words"].Settings["baseLowerBoundsY"].GetValueAsFloat(), game.config.SettingGroups["words"].Settings["baseLowerBoundsZ"].GetValueAsFloat());
        }

        public void LoadContent(ContentManager content) {
            this.content = content;
            model = content.Load<Model>("Miramob3d");

            // This will rename the "at" object to "@"
            var specialNames = new Dictionary<string, string>() {
                { "at", "@" },
                { "exclamation", "!" },
                { "pound", "#" },
                { "dollar", "$" },
                { "percent", "%" },
                { "ampersand", "&" },
                { "astrisk", "*" },
                { "single_quote", "'" },
                { "double_quote", "\"" },
                { "backtick", "`" },
                { "colon", ":" },
                { "slash", "/" },
                { "equals", "=" },
                { "question_mark", "?" },
            };

            // Mesh names missing from the table are used as they are; Dictionary.Add throws if two
            // meshes end up with the same key.
            letterMeshes = new Dictionary<string, ModelMesh>();
            foreach (ModelMesh mesh in model.Meshes) {
                if (specialNames.ContainsKey(mesh.Name))
                    letterMeshes.Add(specialNames[mesh.Name], mesh);
                else
                    letterMeshes.Add(mesh.Name, mesh);
            }
        }

        public List<wordDescription> GetWordsByStory(StoryDescription story) {
            List<wordDescription> wordDescriptions = new List<wordDescription>();

            // Seeding with the story's wordSeed makes the layout repeat for the same story. The
            // field is replaced, so AddWordEntity's retries continue the same sequence.
            random = new Random(story.wordSeed);
            keywords = content.Load<Dictionary<float, string>>(story.subtitleResource);

            float xsize = (upperBounds.X - lowerBounds.X);
            float ysize = (upperBounds.Y - lowerBounds.Y);

            int wordDescriptionIndex = 0;
            wordDescription desc;
            foreach (KeyValuePair<float, string> pair in keywords) {
                desc = new wordDescription();
                desc.id = wordDescriptionIndex;
                desc.storyID = story.id;
                desc.shown = false;
                // The id is the keyword's position in enumeration order, and saved collection
                // state is looked up by story id and that index, so ids depend on the keyword
                // order.
                desc.collected = game.playerData.IsCollected(story.id, desc.id);

                desc.letters = pair.Value;
                desc.time = pair.Key;
                desc.rotation = Vector3.Zero;
                // Random.Next(n) gives 0 to n-1. With X bounds of -100 and 100, x falls between
                // -100 and 99.
                desc.position = new Vector3(
                    (random.Next((int)xsize) + lowerBounds.X),
                    (random.Next((int)ysize) + lowerBounds.Y),
                    game.camera.Eye.Z - 1200
                    );
                desc.positionIsRelativeToCamera = true;

                wordDescriptions.Add(desc);
                wordDescriptionIndex++;
            }
            return wordDescriptions;
        }

        public void LoadSubtitles(StoryDescription story) {
            wordDescriptions = GetWordsByStory(story);
        }

        /// <summary>
        /// Initialize must come before Position because the setter writes to the Movement that
        /// Initialize creates. SetString must come before the overlap test because it builds the
        /// collision box.
        /// </summary>
        private void AddWordEntity(wordDescription wd) {
            Word word = new Word(game);
            word.Initialize(letterMeshes);
            if (wd.positionIsRelativeToCamera)
                wd.position = wd.position + game.camera.Eye;
            
            word.Position = wd.position;
            word.movement.drag = new Vector3(0, 0, 1);
            word.SetString(wd.letters.ToUpper());
            word.model = model;
            word.collected = wd.collected;
            word.id = wd.id;

            
            // Attemps to avoid asteroid collisions on generation. 
            // Tries up to @MAX times before giving up.
            Asteroids ast = (Asteroids)game.vis.all_renderables["asteroids"];
            int MAX = 50;
            int t = 0;
            // The word is moved up to 50 times to a new X and Y around the camera. If it still
            // overlaps an asteroid after the 50th try, it is kept at that last spot.
            while (ast.CollisionWithBox(word.collisionBox) != null) {
                float xsize = (upperBounds.X - lowerBounds.X);
                float ysize = (upperBounds.Y - lowerBounds.Y);
                word.Position = new Vector3(
                        (random.Next((int)xsize) + lowerBounds.X + game.camera.Eye.X),
                        (random.Next((int)ysize) + lowerBounds.Y + game.camera.Eye.Y),
                        game.camera.Eye.Z - 1200
                        );
                word.SetCollisionBox();
                t++;
                if (t >= MAX) {
                    break;
                }
            }
            
            wordEntities.Add(word);
            // Keys are unique within a story because ids are description indices; Reset and Update
            // use the same key format to remove the word.
            game.vis.register("Word " + word.id.ToString(), word);
            game.vis.activate("Word " + word.id.ToString());
        }

        public Word CollisionWithBox(BoxCollider.CollisionBox box) {
            foreach (Word word in wordEntities) {
                // The first word whose box intersects and is not shattering is returned. word.id
                // indexes wordDescriptions, so the list must still be the one the word came from.
                if (word.collisionBox.BoxIntersect(box) && word.shatterState != Word.shatterStates.SHATTERING) {
                    if (!word.collected)
                        game.stories.wordsCollectedButNotSaved.Add(wordDescriptions[word.id]);
                    return word;
                }
            }
            return null;
        }

        public void Initialize() {
            Reset();
            scroller.Initialize();
            game.vis.register("scroller", scroller);
        }

        public void Reset() {
            // The list is null only before the first Reset, which Initialize performs.
            if (wordEntities != null) {
                foreach (Word word in wordEntities) {
                    game.vis.deactivate("Word " + word.id.ToString());
                    game.vis.unregister("Word " + word.id.ToString());
                }
            }

            keywords = new Dictionary<float, string>();
            wordEntities = new List<Word>();
            wordDescriptions.Clear();
            wordDescriptionCursor = 0;
            timer = 0;
        }

        public override void Update(GameTime gameTime) {
            // While paused, the timer stops and no words are spawned or removed.
            if (!game.paused) {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                timer += elapsed;
                wordDescription desc;
                // At most one word spawns per frame. Two keywords with the same time therefore
                // appear on consecutive frames.
                if (wordDescriptions.Count() > 0 && wordDescriptions.Count() > wordDescriptionCursor) {
                    desc = wordDescriptions[wordDescriptionCursor];
                    if (desc.time <= timer && !desc.shown) {
                        AddWordEntity(desc);
                        wordDescriptionCursor++;
                    }
                }

                List<Word> wordsToDestroy = new List<Word>();
                foreach (Word word in wordEntities) {
                    // Words are placed ahead of the camera at lower Z. Once the eye's Z drops
                    // below a word's Z the camera has passed it, and a shatter time above 0.3 ends
                    // the word as well.
                    if (game.camera.Eye.Z < word.position.Z || word.time > 0.3f)
                        wordsToDestroy.Add(word);
                }
                // Removal runs in a second loop because changing a List while a foreach runs over
                // it throws.
                foreach (Word word in wordsToDestroy) {
                    wordEntities.Remove(word);
                    game.vis.deactivate("Word " + word.id.ToString());
                    game.vis.unregister("Word " + word.id.ToString());
                }
            }
        }
    }
}
