// Stand-in for MEC's global-namespace extension class MECExtensionMethods1 (Delay).
using System.Collections.Generic;
using MEC;

public static class MECExtensionMethods1
{
    /// <summary>Waits timeToDelay seconds, then runs the coroutine.</summary>
    public static IEnumerator<float> Delay(this IEnumerator<float> coroutine, float timeToDelay)
    {
        yield return Timing.WaitForSeconds(timeToDelay);
        while (coroutine.MoveNext())
            yield return coroutine.Current;
    }
}
