/// <summary>
/// NONE is the normal game; UI only shows the ready screen and TESTMAP puts the test maps in every
/// segment slot.
/// </summary>
public enum DEVMODE
{
    NONE = 0,
    UI,
    TESTMAP
}
