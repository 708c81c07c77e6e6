/*
 * Builds the concrete MitevikPrincipal for a given user name.
 */
using System.Security.Principal;
using Mitevik.Base.Application.Security;

namespace Mitevik.Base.Application.Security
{
    public interface IMitevikPrincipalProvider
    {
        MitevikPrincipal GetPrincipal(string userName);
    }
}
