using UnityEngine;

namespace Dalmevan.Sauce.Internal.IAP
{
    /// <summary>Premium (no banner, no interstitial) is kept in PlayerPrefs, so it lasts across launches.</summary>
    internal static class DalmevanPremium
    {
        internal const string PremiumProductId = "com.evtator.colorroad.premium";

        private const string kPremium = "DalmevanPremium";

        public static bool IsPremium()
        {
            return PlayerPrefs.GetInt(kPremium, 0) == 1;
        }

        /// <summary>Only for a premium purchase the store approved.</summary>
        internal static void SetPremium()
        {
            PlayerPrefs.SetInt(kPremium, 1);
            PlayerPrefs.Save();
        }
    }
}
