/*
 * Holds the player's saved values (a dust amount, a Y-axis inversion flag and a word-to-count
 * dictionary) in a form XmlSerializer can write and read. The dictionary is marked XmlIgnore
 * because XmlSerializer cannot handle Dictionary, and the _x_collectedWords array property stands
 * in for it in the XML, so both properties read and write one shared backing dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Moon_Taxi
{
	public class PlayerDataSerializable
	{
		public int dust { get; set; }
		
		public bool invertYAxis { get; set; }

		Dictionary<string, int> _collectedWords = new Dictionary<string, int>();

		public void Initialize()
		{
			this.dust = 0;
			
		}

		public PlayerDataSerializable()
		{
			Initialize();
		}

		[XmlIgnore()]
		public Dictionary<string, int> collectedWords
		{
			get { return _collectedWords; }
			set { _collectedWords = value; }
		}


		/// <summary>
		/// On save, the getter copies each pair into a fresh DictionaryEntry array of the same
		/// size. On load, the setter clears the dictionary and re-adds every entry with casts back
		/// to string and int, so a repeated key in the XML makes Add throw.
		/// </summary>
		[XmlArray("collectedWords")]
		[XmlArrayItem("collectedWordsLine", Type = typeof(System.Collections.DictionaryEntry))]
		public System.Collections.DictionaryEntry[] _x_collectedWords
		{
			get
			{
				System.Collections.DictionaryEntry[] _entryArray = new System.Collections.DictionaryEntry[collectedWords.Count];
				int index = 0; 
				foreach(KeyValuePair<string, int> kvp in collectedWords)
				{
					System.Collections.DictionaryEntry de = new System.Collections.DictionaryEntry();
					de.Key = kvp.Key;
					de.Value = kvp.Value;
					_entryArray[index] = de;
					index++;
				}
				return _entryArray;
			}

			set
			{
				this.collectedWords.Clear();
				for (int i = 0; i < value.Length; i++)
				{
					this.collectedWords.Add((string)value[i].Key, (int)value[i].Value);
				}
			}
		}
				



	}
}
