/*
 * Base of an interstitial ad. A subclass shows the ad and calls RaiseComplete when it ends.
 */
using System;

namespace Dalmevan.Sauce.Internal.Ads
{
    internal abstract class InterstitialAd
    {
        /// <summary>
        /// Called once, for the next show only.
        /// </summary>
        public Action OnComplete;

        public abstract bool IsLoaded();

        public abstract void Show();

        public abstract void Destroy();

        protected void RaiseComplete()
        {
            // The field is cleared before invoking, so a handler set inside the call serves the
            // next show.
            var handlers = OnComplete;
            OnComplete = null;
            handlers?.Invoke();
        }
    }
}
