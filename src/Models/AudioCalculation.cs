/*
 * Level of a track: the RMS over all samples and 20·log10 of it.
 */
namespace WordsInNoise.Models;

public class AudioCalculation
{
    public double Decibels { get; set; }
    public double Rms { get; set; }
}
