using UnityEngine;

public static class dcUtil
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Plays only while the sound setting is on.
    /// </summary>
    public static void PlaySound(AudioSource source)
    {
        if (source != null && MonoSingleton<GameInfo>.Instance.UseSound)
            source.Play();
    }

    /// <summary>
    /// Vibrates only while the vibration setting is on.
    /// </summary>
    public static void Vibrate(VibrateLevel level)
    {
        if (MonoSingleton<GameInfo>.Instance.UseVibrate)
            Handheld.Vibrate();
    }
}
