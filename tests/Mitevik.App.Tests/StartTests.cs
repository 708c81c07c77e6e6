using System;
using System.Threading;
using Mitevik.Base.Application.Security;
using Xunit;

namespace AppTests
{
    /// <summary>
    /// The start's sign-in. A successful sign-in ends in MitevikPrincipal.SetSecurityPrincipal,
    /// which cannot run under Mono: there, setting Thread.CurrentPrincipal also fills the domain's
    /// default principal, so AppDomain.SetThreadPrincipal always throws "principal already
    /// present". Only the refusal runs here.
    /// </summary>
    public class StartTests
    {
        private class RefusingProvider : IAuthenticationProvider
        {
            public Fm2pUser Authenticate(string userName, string password, string version, bool localOnly = false) => null;
            public Fm2pUser Authenticate(string userName, string password, bool localOnly = false) => null;
            public void ChangePassword(string userName, string oldPassword, string newPassword) { }
            public ConnectionState ConnectionStatus => ConnectionState.Connected;
            public bool UseClientIdentity => true;
        }

        [Fact]
        public void SignIn_RefusedByTheProvider_SetsNoPrincipal()
        {
            var before = Thread.CurrentPrincipal;

            var principal = SignIn.Authenticate(new RefusingProvider(), "ann", "secret", false);

            Assert.Null(principal);
            Assert.Same(before, Thread.CurrentPrincipal);
            Assert.IsNotType<MitevikPrincipal>(Thread.CurrentPrincipal);
        }
    }
}
