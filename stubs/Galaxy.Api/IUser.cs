// Stand-in for Galaxy.Api.IUser (GOG Galaxy SDK): the local user. No Galaxy client runs here and the game never signs in,
// so the user stays signed out.
using System;

namespace Galaxy.Api
{
    public class IUser
    {
        internal bool SignedIn { get; private set; }

        // The local user's id, the same on every run for the same account on this machine.
        public GalaxyID GetGalaxyID()
        {
            // Unlike Galaxy, hashes the OS user name.
            ulong id = 14695981039346656037UL;
            foreach (char c in Environment.UserName)
            {
                id = (id ^ c) * 1099511628211UL;
            }
            return new GalaxyID(id);
        }
    }
}
