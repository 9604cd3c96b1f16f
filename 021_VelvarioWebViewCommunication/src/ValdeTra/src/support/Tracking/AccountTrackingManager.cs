/*
 * One shared instance keeps the current tracking id. Boot gives it a random id if none is set yet,
 * sign-in and refresh take the id they are given, and sign-out swaps in a fresh random one. Every
 * actual change raises AccountTrackingIdChanged with the old and new ids.
 */
using System;

namespace ValdeTra.src.support.Tracking
{
    /// <summary>
    /// Holds the id analytics and error reports are sent under; it follows the signed-in account.
    /// </summary>
    public class AccountTrackingManager
    {
        public static AccountTrackingManager Instance { get; } = new AccountTrackingManager();

        public event EventHandler<AccountTrackingIdChangedEventArgs> AccountTrackingIdChanged;

        public Guid AccountTrackingId { get; private set; }

        public void OnApplicationBoot()
        {
            // Sets an id only while it is still Guid.Empty, so a second boot, or a boot after
            // sign-in, keeps the id. Boot raises no change event.
            if (AccountTrackingId == Guid.Empty)
                AccountTrackingId = Guid.NewGuid();
        }

        public void OnSignIn(Guid accountTrackingId) => SetAccountTrackingId(accountTrackingId);

        public void OnSignOut() => SetAccountTrackingId(Guid.NewGuid());

        public void OnApplicationRefreshAccountTrackingId(Guid accountTrackingId) => SetAccountTrackingId(accountTrackingId);

        void SetAccountTrackingId(Guid accountTrackingId)
        {
            var oldTrackingId = AccountTrackingId;
            // Setting the id it already holds raises nothing, so listeners see only real changes.
            if (oldTrackingId == accountTrackingId)
                return;
            AccountTrackingId = accountTrackingId;
            AccountTrackingIdChanged?.Invoke(this, new AccountTrackingIdChangedEventArgs(oldTrackingId, accountTrackingId));
        }
    }

    public class AccountTrackingIdChangedEventArgs : EventArgs
    {
        public readonly Guid OldTrackingId;
        public readonly Guid NewTrackingId;

        public AccountTrackingIdChangedEventArgs(Guid oldTrackingId, Guid newTrackingId)
        {
            OldTrackingId = oldTrackingId;
            NewTrackingId = newTrackingId;
        }
    }
}
