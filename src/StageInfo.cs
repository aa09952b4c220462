/// <summary>
/// One entry of StageManager.stageModeList.
/// </summary>
[System.Serializable]
public class StageInfo
{
}
