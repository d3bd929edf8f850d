/*
 * Plain settings holder for a session: target and masker files, listener, ear choice, two flags,
 * starting SNR, step sizes and a trial limit.
 */
using System.Runtime.CompilerServices;

namespace WordsInNoise.Models;

public class AppConfiguration
{
    public string TargetFile { get; set; }

    public string MaskerFile { get; set; }

    public string ListenerName { get; set; }

    public bool IsNal { get; set; }

    public string EarSelected { get; set; }


    public bool IsOrderRandom { get; set; }
    public float StartSnr { get; set; }
    public float InitialStep { get; set; }
    public float FinalStep { get; set; }

    public int MaxTrials { get; set; }
}
