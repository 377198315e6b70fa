using System;
using System.Collections;
using BrataRen.Framework.SceneAttach;
using UnityEngine;

/// <summary>
/// Delayed calls on the scene's coroutine runner, the clock, and the main camera's edges.
/// </summary>
public static class Util
{
    public static Coroutine DelayedCall(float seconds, Action action)
    {
        return SceneAttachment.AttachCoroutine(Delay(new WaitForSeconds(seconds), action));
    }

    public static Coroutine RealTimeDelayedCall(float seconds, Action action)
    {
        return SceneAttachment.AttachCoroutine(Delay(new WaitForSecondsRealtime(seconds), action));
    }

    public static Coroutine FrameDelayedCall(int frames, Action action)
    {
        return SceneAttachment.AttachCoroutine(DelayFrames(frames, action));
    }

    private static IEnumerator Delay(object wait, Action action)
    {
        yield return wait;
        action();
    }

    private static IEnumerator DelayFrames(int frames, Action action)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }

    /// <summary>
    /// Seconds since the Unix epoch.
    /// </summary>
    public static long GetTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static float GetTopYBoundaryOfMainCamera()
    {
        return Camera.main.transform.position.y + Camera.main.orthographicSize;
    }

    /// <summary>
    /// Left edge of the main camera's view.
    /// </summary>
    public static float GetBottomXBoundaryOfMainCamera()
    {
        return Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;
    }

    /// <summary>
    /// Right edge of the main camera's view.
    /// </summary>
    public static float GetTopXBoundaryOfMainCamera()
    {
        return Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect;
    }
}
