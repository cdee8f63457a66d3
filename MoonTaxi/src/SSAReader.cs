/*
 * Deserializes compiled content into a dictionary from float timestamps to dialogue lines, reading
 * a count and then that many timestamp-string pairs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

public class SSAReader : ContentTypeReader<Dictionary<float, string>>
{
    protected override Dictionary<float, string> Read(
        ContentReader input,
        Dictionary<float, string> existingInstance)
    {
        Dictionary<float, string> dialogue = new Dictionary<float, string>();
        float numLines = input.ReadSingle();
        // The count is read as a float, so a stored 2.5 would run three reads.
        for (int i = 0; i < numLines; i++)
        {
            float timestamp = input.ReadSingle();
            string line = input.ReadString();
            // Add throws on a repeated timestamp, so each timestamp in the data must be unique.
            dialogue.Add(timestamp, line);
        }
        return dialogue;
    }
}
