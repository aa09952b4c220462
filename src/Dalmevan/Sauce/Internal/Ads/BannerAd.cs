using System;

namespace Dalmevan.Sauce.Internal.Ads
{
    internal abstract class BannerAd
    {
        /// <summary>Gets the banner height; the subscribers are called once, for the next show only.</summary>
        public event Action<float> OnAdShown;

        public abstract void Show();

        public abstract void Hide();

        public abstract void Destroy();

        protected void RaiseAdShown(float height)
        {
            var handlers = OnAdShown;
            OnAdShown = null;
            handlers?.Invoke(height);
        }
    }
}
