/*
 * Connection states and the contract for authenticating users and changing passwords.
 */
using System.Security.Principal;

namespace Mitevik.Base.Application.Security
{
    public enum ConnectionState
    {
        Connected,
        CantConnectToServer,
        CantConnectToDatabase
    }

    public interface IAuthenticationProvider
    {
        /// <summary>
        /// localOnly defaults to false; the other overload omits the version string.
        /// </summary>
        Fm2pUser Authenticate(string userName, string password, string version, bool localOnly = false);
        Fm2pUser Authenticate(string userName, string password, bool localOnly = false);
        void ChangePassword(string userName, string oldPassword, string newPassword);
        /// <summary>
        /// Reports whether the server or the database could be reached.
        /// </summary>
        ConnectionState ConnectionStatus { get; }
        bool UseClientIdentity { get; }
    }
}
