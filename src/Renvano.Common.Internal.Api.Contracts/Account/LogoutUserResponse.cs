/*
 * Empty logout result that defines no properties at all.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class LogoutUserResponse
    {
        public LogoutUserResponse()
        {

        }
    }
}
