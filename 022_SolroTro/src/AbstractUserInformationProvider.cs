/*
 * Abstract source of the current user's tracking id, login state, email, token and platform; the
 * clients below send its email and token in request bodies.
 */
using System;

namespace SolroTro.src
{
    public abstract class AbstractUserInformationProvider
    {
        public abstract Guid TrackingId { get; }
        public abstract bool UserIsLoggedIn { get; }
        public abstract string UpsEmail { get; }
        public abstract string UpsToken { get; }
        public abstract string Platform { get; }
    }
}
