/*
 * Plain data structs with no behaviour of their own: a level entry pairs a description with
 * subtitle and audio resource names, and a story entry bundles display text, credits, word counts,
 * dust and asteroid figures, volume, resources, seeds and its word list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi
{
    public struct LevelDescription
    {
        public string description;
        public string subtitleResource;
        public string audioResource;
    }

    public struct StoryDescription
    {
        public int id;
        
        public string name;
        public string title;
        public string description;
        public string author;
        public string performer;
        public string[] performers;
        public string length;

        public int totalWords;
        public int collectedWords;

        public int requiredDust;
        public int asteroidLimit;

        public float volume;

        public string subtitleResource;
		public string audioResource;

        public int asteroidSeed;
        public int wordSeed;

        /// <summary>
        /// Each element carries a storyID and id, which PlayerData joins with a space to key the
        /// player's collected words.
        /// </summary>
        public List<WordManager.wordDescription> words;
    }
}
