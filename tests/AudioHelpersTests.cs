/*
 * Checks the decibel level AudioHelpers reports for generated tone files. A helper writes each
 * tone as a temporary 22050 Hz mono float WAV, and a finally block deletes the files.
 */
using System;
using System.IO;
using NAudio.Wave;
using WordsInNoise.Helpers;
using Xunit;

namespace WordsInNoise.Tests;

public class AudioHelpersTests
{
    private static string WriteTrack(double seconds, float amplitude)
    {
        var path = Path.Combine(Path.GetTempPath(), $"track-{Guid.NewGuid()}.wav");
        var samples = new float[(int)(22050 * seconds)];
        for (var n = 0; n < samples.Length; n++)
            samples[n] = amplitude * (float)Math.Sin(2 * Math.PI * 440 * n / 22050);
        // The using declaration closes the writer as the method returns, so the WAV header is
        // complete before the test reads the file.
        using var writer = new WaveFileWriter(path, WaveFormat.CreateIeeeFloatWaveFormat(22050, 1));
        writer.WriteSamples(samples, 0, samples.Length);
        return path;
    }

    [Fact]
    public void CalculateTrackDecibel_GivesTheToneLevelAtAnyLengthAndSilenceAsNegativeInfinity()
    {
        var oneSecond = WriteTrack(1, 0.5f);
        var twoSeconds = WriteTrack(2, 0.5f);
        var silence = WriteTrack(1, 0f);
        try
        {
            // -9.03 is 20·log10(0.5/√2), the RMS level in dB of a sine with peak 0.5. The same
            // value is expected at two seconds.
            Assert.Equal(-9.03, AudioHelpers.CalculateTrackDecibel(oneSecond).Decibels, 2);
            Assert.Equal(-9.03, AudioHelpers.CalculateTrackDecibel(twoSeconds).Decibels, 2);
            Assert.Equal(double.NegativeInfinity, AudioHelpers.CalculateTrackDecibel(silence).Decibels);
        }
        finally
        {
            File.Delete(oneSecond);
            File.Delete(twoSeconds);
            File.Delete(silence);
        }
    }
}
