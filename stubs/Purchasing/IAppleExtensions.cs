// Stand-in for UnityEngine.Purchasing.IAppleExtensions (Unity IAP): the App Store's restore of past purchases.
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
