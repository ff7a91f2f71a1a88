/*
 * Request body naming the email address whose invite is resent.
 */
namespace Renvano.Common.Internal.Api.Contracts.Account
{
    public class ResendInviteRequest
    {
        public string Email { get; set; }
    }
}
