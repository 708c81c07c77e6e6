/*
 * Identity for a user name that always reports itself as authenticated, with a fixed
 * authentication type. Only code in the same assembly can create one.
 */
using System.Security.Principal;

namespace Mitevik.Base.Application.Security
{
	public class MitevikIdentity : IIdentity
	{
		private readonly string user;

		internal MitevikIdentity( string user )
		{
			this.user = user;
		}

		public string AuthenticationType
		{
			get { return "DatabaseAuthentication"; }
		}

		public bool IsAuthenticated
		{
			get { return true; }
		}

		public string Name
		{
			get { return user; }
		}
	}
}
