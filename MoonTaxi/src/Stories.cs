/*
 * Builds a catalogue of stories from the "stories" group of the game config. Each setting's key
 * names a story folder, and its integer array gives the required dust and the asteroid limit. For
 * each story it reads that folder's config.ini into a StoryDescription, asks game.words for the
 * story's words and counts the collected ones, then sums the totals over all stories. Stories are
 * keyed by load order starting at 0, and currentStory picks one for getCurrentStory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyConfig;


namespace Moon_Taxi
{
	public class Stories
	{
		public List<WordManager.wordDescription> wordsCollectedButNotSaved;
		private Dictionary<int, StoryDescription> stories;
		private int currentStory;
		MoonTaxi game;
		int count;

		public int totalWordCount;
		public int collectedWordCount;

		public Stories(MoonTaxi game)
		{
			this.game = game;
			stories = new Dictionary<int, StoryDescription>();
			wordsCollectedButNotSaved = new List<WordManager.wordDescription>();
		}

		public void LoadContent(ContentManager content)
		{

		}		

		/// <summary>
		/// The id is count before it is incremented, so stories get ids 0, 1, 2 in config order.
		/// Literal backslash-n sequences in the text become newlines, and performers is read as an
		/// array from the same "performer" setting.
		/// </summary>
		void ReadStoryConfig(string storyName, int requiredDust, int asteroidLimit)
		{
			string path = "Content\\stories\\" + storyName + "\\config.ini";
			ConfigFile storyConfig = new ConfigFile(path);

			StoryDescription sd = new StoryDescription();
			sd.id = this.count;
			sd.name = storyName;
			sd.title = storyConfig.SettingGroups["details"].Settings["title"].GetValueAsString().Replace("\\n", "\n");
			sd.description = storyConfig.SettingGroups["details"].Settings["description"].GetValueAsString().Replace("\\n", "\n");
			sd.author = storyConfig.SettingGroups["details"].Settings["author"].GetValueAsString().Replace("\\n", "\n");
			sd.performer = storyConfig.SettingGroups["details"].Settings["performer"].GetValueAsString().Replace("\\n", "\n");
			sd.performers = storyConfig.SettingGroups["details"].Settings["performer"].GetValueAsStringArray();
			sd.length = storyConfig.SettingGroups["details"].Settings["length"].GetValueAsString();
			sd.volume = 1.0f;
			sd.asteroidSeed = storyConfig.SettingGroups["details"].Settings["asteroidSeed"].GetValueAsInt();
			sd.wordSeed = storyConfig.SettingGroups["details"].Settings["wordSeed"].GetValueAsInt();
			sd.requiredDust = requiredDust;
			sd.asteroidLimit = asteroidLimit;
			// For a story named abc this yields "stories/abc/abc ssa".
			sd.subtitleResource = "stories/" + sd.name + "/" + sd.name + " ssa";
			sd.words = game.words.GetWordsByStory(sd);
			sd.totalWords = sd.words.Count();
			sd.collectedWords = 0;
			foreach (WordManager.wordDescription wd in sd.words)
			{
				if (wd.collected)
				{
					sd.collectedWords++;
				}
			}

			this.stories.Add(sd.id, sd);
			count++;
		}

		/// <summary>
		/// Clears and rebuilds the catalogue, so a second call re-reads every config and recounts.
		/// Each stories setting must hold at least two integers, or values[1] throws.
		/// </summary>
		public void Initialize()
		{
			this.stories.Clear();
			count = 0;

			string groupName = "stories";
			
			foreach (KeyValuePair<string, Setting> kvp in game.config.SettingGroups[groupName].Settings)
			{
				int[] values = kvp.Value.GetValueAsIntArray();
				ReadStoryConfig(kvp.Key, values[0], values[1]);
			}

			totalWordCount = 0;
			collectedWordCount = 0;
			foreach (KeyValuePair<int, StoryDescription> kvp in stories)
			{
				totalWordCount += kvp.Value.totalWords;
				collectedWordCount += kvp.Value.collectedWords;
			}
		}

		public List<WordManager.wordDescription> getWordsForStory(int id)
		{
			// Queries the word manager again rather than returning the sd.words captured at load,
			// so it reflects words collected since. An unknown id throws KeyNotFoundException, as
			// it does in getStory and getCurrentStory.
			return game.words.GetWordsByStory(this.stories[id]);
		}

		public StoryDescription getStory(int id)
		{
			return this.stories[id];
		}

		public StoryDescription getCurrentStory()
		{
			return this.stories[this.currentStory];
		}

		public int Count()
		{
			return stories.Count();
		}

		public void SetCurrentStory(int id)
		{
			this.currentStory = id;
		}

	}


}
