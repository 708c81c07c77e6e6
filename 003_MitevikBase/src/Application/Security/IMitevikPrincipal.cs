/*
 * Principal carrying user id, domain, user name, password, mutable roles and password-change
 * flags.
 */
using System.Security.Principal;

namespace Mitevik.Base.Application.Security
{
    public interface IMitevikPrincipal : IPrincipal
    {
        IIdentity Identity { get; }
        System.Guid UserId { get; }
        string Domain { get; }
        string User { get; }
        string Password { get; }

        bool IsInRole(string role);
        /// <summary>
        /// Roles can be added or removed at runtime, not only queried.
        /// </summary>
        void AddRole(string role);
        void RemoveRole(string role);

        bool MustChangePassword { get; }
        bool CanChangePassword { get; }
    }
}
