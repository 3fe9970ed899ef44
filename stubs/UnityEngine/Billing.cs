// Stand-in for the app store's billing (in-app purchase) that the mall asks before it grants a
// bought product: every purchase is answered unpaid. Only a test's own call (SetNextPaid) makes
// the next purchase paid.
using System;

namespace UnityEngine
{
    public static class Billing
    {
        static bool nextPaid;

        /// <summary>For tests: the next purchase is answered paid.</summary>
        public static void SetNextPaid() { nextPaid = true; }

        public static void Purchase(Action<bool> answer)
        {
            bool paid = nextPaid;
            nextPaid = false;
            answer(paid);
        }
    }
}
