namespace Dalmevan.Sauce.Internal.Ads
{
    /// <summary>Stored in PlayerPrefs as an int, so the values must stay 0 and 1.</summary>
    internal enum MediationType
    {
        None = 0,
        Mopub = 1
    }
}
