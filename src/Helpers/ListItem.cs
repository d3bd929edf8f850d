/*
 * A list word, which names its wav file, and its dB correction.
 */
namespace WordsInNoise.Helpers
{
    public class ListItem
    {
        public string Word { get; set; }
        public double CorrectionFactor { get; set; }
    }

}
