/*
 * Tests how FileHelpers maps masker names to noise files and list names to word lists read from
 * the Audio folder, and opens every word and noise recording to check its sample rate and channel
 * count.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using NAudio.Wave;
using WordsInNoise.Helpers;
using Xunit;

namespace WordsInNoise.Tests;

public class FileHelpersTests
{
    [Theory]
    [InlineData("Filtered babble", "filtered babble.wav")]
    [InlineData("Speech noise", "SpchNz.wav")]
    [InlineData("White noise", null)]
    public void GetNoiseFile_GivesTheMaskerUnderAudioNoise(string masker, string file)
    {
        // An unknown masker yields an empty string rather than null, and the expected path is
        // joined with forward slashes.
        var expected = file == null ? "" : $"{Directory.GetCurrentDirectory()}/Audio/Noise/{file}";

        Assert.Equal(expected, FileHelpers.GetNoiseFile(masker));
    }

    [Theory]
    [InlineData("List 1", "cake")]
    [InlineData("List 2", "bean")]
    [InlineData("List 3", "jar")]
    [InlineData("List 4", "pool")]
    [InlineData("List 5", "wall")]
    [InlineData("List 6", "fern")]
    [InlineData("List 7", "pen")]
    [InlineData("List 8", "bag")]
    public void SessionData_EveryListHasItsWordsAndRecordingsInTheMixerFormat(string listName, string firstWord)
    {
        var words = FileHelpers.GetWords(listName);

        Assert.Equal(Enumerable.Range(1, 5), words.Keys);
        Assert.Equal(firstWord, words[1].Word);
        // Every list is expected to carry the same five correction factors in key order.
        Assert.Equal(new[] { 0.5, -0.25, 1.0, 0.75, -0.5 }, words.Values.Select(w => w.CorrectionFactor));
        var files = words.Values.Select(w => $"Audio/Words/{w.Word}.wav")
            .Append(FileHelpers.GetNoiseFile("Filtered babble"))
            .Append(FileHelpers.GetNoiseFile("Speech noise"));
        foreach (var file in files)
        {
            using var reader = new AudioFileReader(file);
            Assert.Equal(22050, reader.WaveFormat.SampleRate);
            Assert.Equal(1, reader.WaveFormat.Channels);
        }
    }

    [Fact]
    public void GetWords_ReadsTheFactorAsEnUsAndRefusesShortLines()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE uses a comma decimal separator, so "1.25" reads as 1.25 only if parsing
            // ignores the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // "List rules" maps to listrules.txt, and the fourth field of a line is the correction
            // factor.
            File.WriteAllText("Audio/Lists/listrules.txt", "tree 1 1 1.25\n");
            Assert.Equal(1.25, FileHelpers.GetWords("List rules")[1].CorrectionFactor);

            File.WriteAllText("Audio/Lists/listrules.txt", "tree 1 1.25\n");
            // With only three fields, the missing fourth one surfaces as IndexOutOfRangeException
            // rather than a format error.
            Assert.Throws<IndexOutOfRangeException>(() => FileHelpers.GetWords("List rules"));
        }
        finally
        {
            // Restores the culture so later tests in the same process are unaffected.
            CultureInfo.CurrentCulture = culture;
            File.Delete("Audio/Lists/listrules.txt");
        }
    }
}
