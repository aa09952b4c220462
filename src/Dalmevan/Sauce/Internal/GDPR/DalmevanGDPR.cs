namespace Dalmevan.Sauce.Internal.GDPR
{
    /// <summary>Nothing asks the player yet, so both answers stay false unless set.</summary>
    internal static class DalmevanGDPR
    {
        internal static bool GdprApplicable;
        internal static bool AdsConsent;

        public static bool IsGdprApplicable()
        {
            return GdprApplicable;
        }

        public static bool HasAdsConsent()
        {
            return AdsConsent;
        }
    }
}
