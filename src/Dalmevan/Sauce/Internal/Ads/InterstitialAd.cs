using System;

namespace Dalmevan.Sauce.Internal.Ads
{
    internal abstract class InterstitialAd
    {
        /// <summary>
        /// A plain field, not an event: DalmevanAds hands its value to the other ad network. Called once,
        /// for the next show only.
        /// </summary>
        public Action OnComplete;

        public abstract bool IsLoaded();

        public abstract void Show();

        public abstract void Destroy();

        protected void RaiseComplete()
        {
            var handlers = OnComplete;
            OnComplete = null;
            handlers?.Invoke();
        }
    }
}
