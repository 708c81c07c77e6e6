/*
 * Builds a principal from a user record and keeps that record as its backing store. Most user
 * properties read and write straight through to the record, and ToFm2pUser returns that same
 * object. The static SetSecurityPrincipal methods install a principal on the current thread and as
 * the app domain's default thread principal. Role checks pass for any role when IsAdministrator is
 * set; otherwise the role is looked up in the record's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;

namespace Mitevik.Base.Application.Security
{
    public class MitevikPrincipal : IMitevikPrincipal, IPrincipal
    {
        private Fm2pUser user;

        private IIdentity identity;

        public MitevikPrincipal()
        {
        }

        public MitevikPrincipal(Fm2pUser user)
            : this(user.UserId, user.UserDisplayName, user.Domain, user.User, user.Roles, user.MustChangePassword, user.CanChangePassword, user.Properties)
        {
        }

        public MitevikPrincipal(Guid userId, string userDisplayName, string domain, string user, IList<string> roles, bool mustChangePassword, bool canChangePassword, Dictionary<string, string> properties)
        {
            // Builds a new record from the parts. The properties go into a new dictionary, so
            // later changes to the caller's dictionary do not reach this principal; a null
            // dictionary throws ArgumentNullException.
            this.user = new Fm2pUser(userId, userDisplayName, domain, user, roles, mustChangePassword, canChangePassword);

            this.user.Properties = new Dictionary<string, string>(properties);

            // The identity takes its name from the user argument and does not follow later changes
            // to User.
            identity = new MitevikIdentity(user);

            // The Roles setter replaces the record's list with a copy, so the caller's list is not
            // shared.
            Roles = roles;
        }

        public static MitevikPrincipal SetSecurityPrincipal(Guid userId, string userDisplayName, string domain, string user, IList<string> roles, bool mustChangePassword, bool canChangePassword, Dictionary<string, string> properties)
        {
            var principal = new MitevikPrincipal(userId, userDisplayName, domain, user, roles, mustChangePassword, canChangePassword, properties);

            Thread.CurrentPrincipal = principal;
            // SetThreadPrincipal sets the principal given to threads created later in this app
            // domain. A second call in the same domain throws PolicyException.
            AppDomain.CurrentDomain.SetThreadPrincipal(principal);

            return principal;
        }

        public static void SetSecurityPrincipal(MitevikPrincipal principal)
        {
            Thread.CurrentPrincipal = principal;
            AppDomain.CurrentDomain.SetThreadPrincipal(principal);
        }

        public bool IsInRole(string role)
        {
            // Administrators pass every role check, even for roles not in their list.
            return IsAdministrator || user.Roles.Contains(role);
        }

        public void AddRole(string role)
        {
            // Adding a role that is already present does nothing, so this method adds no
            // duplicates.
            if (!user.Roles.Contains(role))
            {
                user.Roles.Add(role);
            }
        }

        public void RemoveRole(string role)
        {
            if (user.Roles.Contains(role))
            {
                user.Roles.Remove(role);
            }
        }

        public Fm2pUser ToFm2pUser()
        {
            return user;
        }

        public override string ToString()
        {
            // For example, user "op1" gives "op1~" followed by the GUID in its default hyphenated
            // form.
            return user.User + @"~" + UserId.ToString();
        }

        public IIdentity Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        public Guid UserId
        {
            get { return user.UserId; }
            set { user.UserId = value; }
        }

        public string UserDisplayName
        {
            get { return user.UserDisplayName; }
            set { user.UserDisplayName = value; }
        }

        public string Domain
        {
            get { return user.Domain; }
            set { user.Domain = value; }
        }

        public string User
        {
            get { return user.User; }
            set { user.User = value; }
        }

        /// <summary>
        /// Password and IsAdministrator live only on the principal, not in the user record, so
        /// ToFm2pUser does not carry them.
        /// </summary>
        public string Password { get; set; }

        public bool IsAdministrator { get; set; }

        /// <summary>
        /// Reading returns the record's live list, so changes made to it affect role checks;
        /// setting stores a copy.
        /// </summary>
        public IList<string> Roles
        {
            get { return user.Roles; }
            set { user.Roles = new List<string>(value); }
        }

        public bool MustChangePassword
        {
            get { return user.MustChangePassword; }
        }

        public bool CanChangePassword
        {
            get { return user.CanChangePassword; }
        }
    }
}
