// Stand-in for the Framework.Web library's authorization helpers, which aren't here.
namespace Framework.Web.Types.Authorization
{
    using System.Security.Principal;

    /// <summary>
    /// Gives the identity id under which the sign-in store keeps a user: here the sign-in name.
    /// </summary>
    public static class AuthorizationSupport
    {
        /// <summary>
        /// Gets the identity id of a signed-in principal.
        /// </summary>
        /// <param name="principal">The request's user.</param>
        /// <returns>The identity id.</returns>
        public static string IdentityId(IPrincipal principal)
        {
            return principal?.Identity?.Name;
        }

        /// <summary>
        /// Gets the identity id of an authorized user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>The identity id.</returns>
        public static string IdentityId(AuthorizedUser user)
        {
            return user?.Name;
        }
    }
}
