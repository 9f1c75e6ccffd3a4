// Stand-in for the app store (Google Play, App Store) that Unity IAP talks to: every purchase is answered unpaid unless a test set PayNext.
using System;

namespace UnityEngine.Purchasing
{
    public static class AppStore
    {
        // Set only by a test: the next purchase is answered paid.
        public static bool PayNext;

        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid = PayNext;
            PayNext = false;
            onResult(productId, paid);
        }
    }
}
