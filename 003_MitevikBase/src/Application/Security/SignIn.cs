using System;

namespace Mitevik.Base.Application.Security
{
    /// <summary>
    /// Signs the user in through the authentication provider the settings name, and makes the
    /// signed-in user the principal of the application. The principal can be set only once per
    /// application domain.
    /// </summary>
    public static class SignIn
    {
        /// <summary>
        /// The name is an assembly-qualified type name, as in the IAuthenticationProvider setting.
        /// </summary>
        public static IAuthenticationProvider CreateAuthenticationProvider(string typeName)
        {
            return (IAuthenticationProvider)Activator.CreateInstance(Type.GetType(typeName, true));
        }

        /// <summary>
        /// Returns null, and sets no principal, when the provider refuses the user.
        /// </summary>
        public static MitevikPrincipal Authenticate(IAuthenticationProvider authenticationProvider, string userName, string password, bool localOnly)
        {
            Fm2pUser user = authenticationProvider.Authenticate(userName, password, localOnly);
            if (user == null)
                return null;

            var principal = new MitevikPrincipal(user) { Password = password };
            MitevikPrincipal.SetSecurityPrincipal(principal);
            return principal;
        }
    }
}
