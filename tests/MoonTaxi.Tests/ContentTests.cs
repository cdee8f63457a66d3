/*
 * Checks two things about the game's content. Stories must load with the expected fields and word
 * counts. A malformed subtitle file must make the content manager throw a ContentLoadException
 * that carries the underlying cause. Both tests get a game from a Harness; the second also writes
 * its own binary file in a fresh temporary folder and loads it through a ContentManager rooted
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Moon_Taxi;
using Xunit;

namespace MoonTaxi.Tests
{
    public class ContentTests
    {
        [Fact]
        public void StoriesAreReadFromTheirConfigsInListOrder()
        {
            Harness h = new Harness();
            Stories stories = h.game.stories;
            // The word is marked collected before Initialize runs. The later asserts (word 5 of
            // story 1 collected, 1 of 6) show that loading picks up earlier player data.
            h.game.playerData.AddCollectedWord(new WordManager.wordDescription { storyID = 1, id = 5 });
            // Initialize runs twice, yet exactly three stories are asserted below, so a repeated
            // call must not add the stories again.
            stories.Initialize();
            stories.Initialize();

            Assert.Equal(new[] { (0, "takeMeToTheMoon", 0, 15), (1, "nightShift", 10, 25), (2, "longWayHome", -1, 30) },
                Enumerable.Range(0, stories.Count()).Select(stories.getStory)
                    .Select(s => (s.id, s.name, s.requiredDust, s.asteroidLimit)));
            StoryDescription night = stories.getStory(1);
            Assert.Equal("The late run past the\nasteroid belt.", night.description);
            Assert.Equal(new[] { "First Voice", "Second Voice" }, night.performers);
            Assert.Equal("stories/nightShift/nightShift ssa", night.subtitleResource);
            Assert.Equal("late", night.words[0].letters);
            Assert.True(night.words[5].collected);
            Assert.Equal((6, 1), (night.totalWords, night.collectedWords));
            Assert.Equal((18, 1), (stories.totalWordCount, stories.collectedWordCount));
        }

        /// <summary>
        /// The first case writes two entries with the same time, a repeated key. The second
        /// promises three entries but writes only two, so reading runs past the end of the file.
        /// </summary>
        [Theory]
        [InlineData(2, new float[] { 5, 5 }, typeof(ArgumentException))]
        [InlineData(3, new float[] { 5, 6 }, typeof(EndOfStreamException))]
        public void SubtitlesWithARepeatedTimeOrMissingLinesFailToLoad(float count, float[] times, Type cause)
        {
            string folder = Path.Combine(Path.GetTempPath(), "moontaxi-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(folder, "bad ssa.xnb"))))
            {
                // The layout written is a float count, then for each entry a float time and a
                // length-prefixed string from BinaryWriter.
                writer.Write(count);
                foreach (float time in times)
                {
                    writer.Write(time);
                    writer.Write("word");
                }
            }
            Harness h = new Harness();
            ContentManager content = new ContentManager(h.game.Services) { RootDirectory = folder };
            Exception e = Assert.Throws<ContentLoadException>(() => content.Load<Dictionary<float, string>>("bad ssa"));
            // The loader's own exception must arrive as the InnerException of the
            // ContentLoadException.
            Assert.IsType(cause, e.InnerException);
        }
    }
}
