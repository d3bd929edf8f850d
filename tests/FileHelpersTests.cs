using System.IO;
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
        var expected = file == null ? "" : $"{Directory.GetCurrentDirectory()}/Audio/Noise/{file}";

        Assert.Equal(expected, FileHelpers.GetNoiseFile(masker));
    }
}
