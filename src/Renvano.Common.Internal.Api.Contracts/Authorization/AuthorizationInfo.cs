/*
 * Bundles the current user, the user's default project and the number of projects.
 */
using Renvano.Common.Internal.Api.Contracts.Models;
using Renvano.Common.Internal.Api.Contracts.User;

namespace Renvano.Common.Internal.Api.Contracts.Authorization
{
    public class AuthorizationInfo
    {
        public UserData CurrentUser { get; set; }
        public ProjectData DefaultProject { get; set; }
        public long AmountOfProjects { get; set; }
    }
}
