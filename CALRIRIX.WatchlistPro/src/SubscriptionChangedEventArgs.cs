/*
 * Carries a subscription status, an expired-slot flag and a message as event data. All three are
 * set once in the constructor and held in readonly fields behind get-only properties, so every
 * handler given the same instance reads the same values.
 */
using CALRIRIX.Business.Pricing.Common;
using System;

namespace CALRIRIX.WatchlistPro
{
    public class SubscriptionChangedEventArgs : EventArgs
    {
        public SubscriptionChangedEventArgs(SubscriptionStatus subscriptionStatus, bool isSlotExpired, string message)
        {
            _subscriptionStatus = subscriptionStatus;
            _isSlotExpired = isSlotExpired;
            _message = message;
        }

        public SubscriptionStatus SubscriptionStatus { get => _subscriptionStatus; }
        public bool IsSlotExpired { get => _isSlotExpired; }
        public string Message { get => _message; }

        private readonly SubscriptionStatus _subscriptionStatus;
        private readonly bool _isSlotExpired;
        private readonly string _message;
    }
}
