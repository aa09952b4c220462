using System;

namespace Dalmevan.Sauce.Internal.Ads
{
    internal abstract class RewardedVideoAd
    {
        /// <summary>Gets true when the video was watched to the end; called once, for the next show only.</summary>
        public event Action<bool> OnComplete;

        public abstract bool IsLoaded();

        public abstract void Show();

        public abstract void Destroy();

        protected void RaiseComplete(bool completed)
        {
            var handlers = OnComplete;
            OnComplete = null;
            handlers?.Invoke(completed);
        }
    }
}
