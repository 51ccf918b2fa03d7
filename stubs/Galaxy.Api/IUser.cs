// Stand-in for Galaxy.Api.IUser (GOG Galaxy SDK): sign-in of the local user. No Galaxy client runs here, so sign-in is refused
// unless the environment variable GALAXY_SIGNIN_ALLOWED is "1" or "true".
using System;

namespace Galaxy.Api
{
    public class IUser
    {
        internal bool SignedIn { get; private set; }

        public void SignInGalaxy(bool requireOnline = false, IAuthListener listener = null)
        {
            string allowed = Environment.GetEnvironmentVariable("GALAXY_SIGNIN_ALLOWED");
            if (allowed != "1" && !string.Equals(allowed, "true", StringComparison.OrdinalIgnoreCase))
            {
                SignedIn = false;
                listener?.OnAuthFailure(IAuthListener.FailureReason.FAILURE_REASON_GALAXY_SERVICE_NOT_AVAILABLE);
                return;
            }

            SignedIn = true;
            listener?.OnAuthSuccess();
        }

        // The local user's id, the same on every run for the same account on this machine.
        public GalaxyID GetGalaxyID()
        {
            ulong id = 14695981039346656037UL;
            foreach (char c in Environment.UserName)
            {
                id = (id ^ c) * 1099511628211UL;
            }
            return new GalaxyID(id);
        }
    }
}
