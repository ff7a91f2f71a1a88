/*
 * Holds tokens saved after a successful login or refresh.
 */
namespace Renvano.Common.Internal.Authentication.Models;

public class CurrentUserData
{
    public string Email
    {
        get; set;
    }
    public string Token
    {
        get; set;
    }
    public string RefreshToken
    {
        get; set;
    }
    /// <summary>
    /// Compared with UTC now; refreshing starts three minutes before it.
    /// </summary>
    public DateTime TokenValidUntil
    {
        get; set;
    }
}
