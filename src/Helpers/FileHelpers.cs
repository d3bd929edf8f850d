/*
 * Loads a numbered word list from a text file and maps masker names to noise file paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace WordsInNoise.Helpers;

public static class FileHelpers
{
    public static Dictionary<int, ListItem> GetWords(string listName)
    {
        var list = new Dictionary<int, ListItem>();

        // Example: "List 3" becomes list3.txt under Audio/Lists.
        var filename = listName.ToLower().Replace(" ", "") + ".txt";

        var words = File.ReadAllLines($"{Directory.GetCurrentDirectory()}/Audio/Lists/" + filename);

        var cont = 1;
        foreach (var item in words)
        {
            // Each line needs at least four space-separated fields: the first is the word and the
            // fourth its correction, parsed with en-US rules so a dot is the decimal separator; a
            // shorter line throws.
            var output = item.Split(new[] { ' ' });

            list.Add(cont,
                new ListItem
                {
                    Word = output[0],
                    CorrectionFactor = Convert.ToDouble(output[3], new CultureInfo("en-US", false).NumberFormat)
                });

            cont++;
        }

        return list;
    }

    public static string GetNoiseFile(string maskerName)
    {
        switch (maskerName)
        {
            case "Filtered babble":
                return $"{Directory.GetCurrentDirectory()}/Audio/Noise/filtered babble.wav";

            case "Speech noise":
                return $"{Directory.GetCurrentDirectory()}/Audio/Noise/SpchNz.wav";
        }

        // Any other masker name gives an empty path.
        return "";
    }
}
