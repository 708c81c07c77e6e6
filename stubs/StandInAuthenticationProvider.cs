// Stand-in for the FM2P server's sign-in service (and the LDAP / remote authenticators behind it),
// which cannot be had here. It signs in the user the shell names, with the client's identity and
// no password check, as a local user with no roles; it cannot change passwords. It grants no
// licence: licence checks go through Mitevik.Licensing.Abstraction as before.
using System;
using System.Collections.Generic;
using Mitevik.Base.Application.Security;

namespace Mitevik.Stubs
{
    public class StandInAuthenticationProvider : IAuthenticationProvider
    {
        public Fm2pUser Authenticate(string userName, string password, string version, bool localOnly = false)
        {
            return Authenticate(userName, password, localOnly);
        }

        public Fm2pUser Authenticate(string userName, string password, bool localOnly = false)
        {
            return new Fm2pUser(Guid.Empty, userName, Environment.UserDomainName, userName, new List<string>(), false, false);
        }

        public void ChangePassword(string userName, string oldPassword, string newPassword)
        {
            throw new NotSupportedException("The stand-in sign-in service cannot change passwords.");
        }

        public ConnectionState ConnectionStatus
        {
            get { return ConnectionState.Connected; }
        }

        public bool UseClientIdentity
        {
            get { return true; }
        }
    }
}
