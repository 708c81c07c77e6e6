// Stand-in for the FM2P sign-in service (the IAuthenticationProvider of the FM2P server and its
// LDAP directory), which can't be had here. It signs in the user name it is given, with no password
// check and no roles, and reaches no server. It grants no licence: licences stay with Licensing.
// Compiled into Mitevik.Base; the IAuthenticationProvider setting of app.config names it.
using System;
using System.Collections.Generic;
using Mitevik.Base.Application.Security;

namespace Mitevik.Stubs
{
    public class LocalAuthenticationProvider : IAuthenticationProvider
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
            throw new NotSupportedException("The local sign-in keeps no passwords.");
        }

        public ConnectionState ConnectionStatus
        {
            get { return ConnectionState.CantConnectToServer; }
        }

        public bool UseClientIdentity
        {
            get { return true; }
        }
    }
}
