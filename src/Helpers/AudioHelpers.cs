/*
 * Measures the overall RMS level of a wav file and plays a word over masking noise at a requested
 * signal-to-noise ratio. PlayWord measures the word and the noise, derives a gain that moves the
 * file's SNR to currentSnr, and writes and remeasures a scaled copy only for the log. It then
 * mixes the scaled word with a noise segment and plays it, returning only once playback stops.
 */
using System;
using System.Diagnostics;
using System.IO;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using WordsInNoise.Models;

namespace WordsInNoise.Helpers;

public static class AudioHelpers
{
    /// <summary>
    /// The buffer holds one second of samples per channel for each read. The sum is divided by the
    /// total samples read. A silent file gives rms 0 and db of negative infinity.
    /// </summary>
    public static AudioCalculation CalculateTrackDecibel(string audioPath)
    {
        float max = 0;
        double db, rms;

        using (var fileReader = new AudioFileReader(audioPath))
        {
            var buffer = new float[fileReader.WaveFormat.SampleRate];
            double sum = 0;
            long count = 0;

            int read;
            do
            {
                read = fileReader.Read(buffer, 0, buffer.Length);
                count += read;

                for (var n = 0; n < read; n++)
                {
                    var abs = Math.Abs(buffer[n]);
                    if (abs > max)
                        max = abs;

                    var sample = (double)buffer[n];
                    sum += sample * sample;
                }
            } while (read > 0);

            // Example: samples 0.5 and -0.5 give sum 0.5, count 2, rms 0.5 and db about -6.02; an
            // empty file leaves count 0, so both come out NaN.
            rms = Math.Sqrt(sum / count);
            db = 20 * Math.Log10(rms);
        }

        return new AudioCalculation { Decibels = db, Rms = rms };
    }

    public static void PlayWord(ListItem word, string noiseFilename, ref WaveOutEvent outputDeviceWave,
        ref WaveOutEvent outputDeviceNoise, ref MMDevice defaultDevice, ref float leftVolume,
        ref float rightVolume, double startSnr, ref double currentSnr, ref int wordCount)
    {
        Debug.WriteLine(word.Word);

        // The word text names the wav file, looked up under the current directory rather than the
        // program's folder.
        var wordPath = $"{Directory.GetCurrentDirectory()}/Audio/Words/{word.Word}.wav";
        var noisePath = noiseFilename ?? "";
        var outputFile = $"{Directory.GetCurrentDirectory()}/Audio/Words/mixed.wav";

        var wordFile = new AudioFileReader(wordPath);
        var noiseFile = new AudioFileReader(noisePath);

        var wordsCalculation = CalculateTrackDecibel(wordPath);
        var noiseCalculation = CalculateTrackDecibel(noisePath);

        Debug.WriteLine($"wave: {wordsCalculation.Decibels}");
        Debug.WriteLine($"noise: {noiseCalculation.Decibels}");

        var correctionFactor = word.CorrectionFactor;
        // The word level plus its correction, less the noise level.
        var fileSnr = wordsCalculation.Decibels + correctionFactor - noiseCalculation.Decibels;
        Debug.WriteLine($"SNR: {fileSnr}");

        // Example: word -20 dB, correction 1 and noise -25 dB give fileSnr 6; with currentSnr 10
        // the diff is 4 and the factor is 10^(4/20), about 1.58.
        var snrDiff = currentSnr - fileSnr;
        Debug.WriteLine($"SNR Diff: {snrDiff}");

        var factor = Math.Pow(10, snrDiff / 20);
        Debug.WriteLine($"Factor: {factor}");

        // This 16-bit copy is only remeasured for the log below; playback uses wordFile.
        using (var wavFileSource = new AudioFileReader(wordPath))
        {
            wavFileSource.Volume = (float)factor;
            var mixingSampleProvider = new MixingSampleProvider(new[] { wavFileSource });
            WaveFileWriter.CreateWaveFile16(outputFile, mixingSampleProvider);
        }

        wordsCalculation = CalculateTrackDecibel(outputFile);
        noiseCalculation = CalculateTrackDecibel(noisePath);

        fileSnr = wordsCalculation.Decibels + correctionFactor - noiseCalculation.Decibels;
        Debug.WriteLine($"SNR final: {fileSnr}");

        Debug.WriteLine("-------------------");


        // Every mixer input must match this format, 22050 Hz mono float, or adding it throws.
        var mixer = new MixingSampleProvider(WaveFormat.CreateIeeeFloatWaveFormat(22050, 1));
        wordFile.Volume = (float)factor;
        // The noise runs from its start for the word's length plus 300 ms, so the word sits at the
        // head of a longer noise segment.
        var trimmedNoise = new OffsetSampleProvider(noiseFile)
        {
            SkipOver = TimeSpan.FromMilliseconds(0),
            Take = TimeSpan.FromMilliseconds(wordFile.TotalTime.TotalMilliseconds + 300)
        };

        mixer.AddMixerInput((ISampleProvider)wordFile);
        mixer.AddMixerInput(trimmedNoise);

        Debug.WriteLine("INIT");
        // The mixer stops returning samples once both inputs run out, which stops the device and
        // lets the loop below exit.
        outputDeviceWave.Init(mixer, false);
        outputDeviceWave.Play();
        File.Delete(outputFile);

        // Busy-waits on the UI thread until playback stops, so the window does not respond during
        // a word. The saved ear volumes are restored after each word.
        while (true)
        {
            if (outputDeviceWave != null)
            {
                if (outputDeviceWave.PlaybackState is PlaybackState.Stopped)
                {
                    defaultDevice.AudioEndpointVolume.Channels[0].VolumeLevel =
                        leftVolume; //Restore default volume after test
                    defaultDevice.AudioEndpointVolume.Channels[1].VolumeLevel =
                        rightVolume; //Restore default volume after test

                    wordCount += 1;
                    break;
                }
            }
        }

        // Disposed only after playback stops, since the device reads them until then.
        wordFile.Dispose();
        noiseFile.Dispose();
    }
}
