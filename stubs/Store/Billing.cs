// Stand-in for the app store's billing: every purchase is answered unpaid, unless the running test
// itself called ApprovePurchases() first; nothing else can switch approval on.
using System;

namespace Store
{
    public static class Billing
    {
        static bool approvePurchases;

        /// <summary>For tests only: from now on, in this process, purchases are approved.</summary>
        public static void ApprovePurchases() { approvePurchases = true; }

        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid = approvePurchases;
            UnityEngine.Debug.Log(string.Format("[store] purchase {0}: {1}", productId, paid ? "approved" : "unpaid"));
            onResult?.Invoke(productId, paid);
        }
    }
}
