/*
 * Stores the current user, loaded by the service only when its cache is null.
 */
using Renvano.Common.Internal.Authentication.Models;

namespace Renvano.Common.Internal.Authentication;

public interface IAuthenticationStorage
{
    Task<CurrentUserData?> LoadCurrentUserAsync();
    Task<bool> StoreCurrentUserAsync(CurrentUserData currentUser);
    Task<bool> ClearCurrentUserAsync();
}
