/// <summary>
/// Has one value, NONE (0), which is also the default for a field of this type.
/// </summary>
public enum SkinType
{
    NONE = 0
}
