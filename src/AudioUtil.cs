/*
 * Picks sound-effect keys that match the ones AudioData maps to clips: a random variant for block
 * hits and input successes, and a star-count variant for line passes.
 */
using UnityEngine;

public static class AudioUtil
{
    public static string GetRandomBlockHit()
    {
        // The int overload of Random.Range excludes its maximum, so this yields 0, 1 or 2 and the
        // default branch is never reached.
        int randomIndex = Random.Range(0, 3);
        switch (randomIndex)
        {
            case 0:
                return "blockhit1";
            case 1:
                return "blockhit2";
            case 2:
                return "blockhit3";
            default:
                return "blockhit3";
        }
    }

    public static string GetRandomInputSuccess()
    {
        int randomIndex = Random.Range(0, 5);
        switch (randomIndex)
        {
            case 0:
                return "inputsuccess1";
            case 1:
                return "inputsuccess2";
            case 2:
                return "inputsuccess3";
            case 3:
                return "inputsuccess4";
            case 4:
                return "inputsuccess5";
            default:
                return "inputsuccess5";
        }
    }

    /// <summary>
    /// Star counts 1 to 3 pick the matching clip; 0, negatives and anything above 3 all fall to
    /// "linepassed3".
    /// </summary>
    public static string GetLinePassed(int starCount)
    {
        switch (starCount)
        {
            case 1:
                return "linepassed1";
            case 2:
                return "linepassed2";
            case 3:
                return "linepassed3";
            default:
                return "linepassed3";
        }
    }
}
