/*
 * Carries the user's identity, roles, extra properties and password flags between service and
 * client as a data contract. Both constructors give Properties an empty dictionary. The full
 * constructor stores the caller's roles list itself, not a copy. Inside this class, only that
 * constructor sets the two password flags, apart from deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mitevik.Base.Application.Security
{
    /// <summary>
    /// The signed-in user as the authentication provider returns it.
    /// </summary>
    [DataContract]
    public class Fm2pUser
    {
        public Fm2pUser()
        {
            Roles = new List<string>();
            Properties = new Dictionary<string, string>();
        }

        public Fm2pUser(Guid userId, string userDisplayName, string domain, string user, IList<string> roles, bool mustChangePassword, bool canChangePassword)
        {
            UserId = userId;
            UserDisplayName = userDisplayName;
            Domain = domain;
            User = user;
            Roles = roles;
            MustChangePassword = mustChangePassword;
            CanChangePassword = canChangePassword;
            Properties = new Dictionary<string, string>();
        }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string UserDisplayName { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public string User { get; set; }

        /// <summary>
        /// Any caller can replace this list; the parameterless constructor starts it empty.
        /// </summary>
        [DataMember]
        public IList<string> Roles { get; set; }

        [DataMember]
        public Dictionary<string, string> Properties { get; set; }

        [DataMember]
        public bool MustChangePassword { get; private set; }

        [DataMember]
        public bool CanChangePassword { get; private set; }
    }
}
