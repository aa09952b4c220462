/// <summary>
/// Vibration strengths, Light at 0 rising through Medium to Heavy.
/// </summary>
public enum VibrateLevel
{
    Light = 0,
    Medium,
    Heavy
}
