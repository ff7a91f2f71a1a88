using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Account;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Account related logic.
    /// </summary>
    public class Account
    {
        private readonly IAccountUriProvider _accountUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Account(IAccountUriProvider accountUriProvider, IApiClientConfigProvider configProvider)
        {
            _accountUriProvider = accountUriProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// Retrieves JWT token based on username and password.
        /// </summary>
        public Task<LoginUserResponse> LoginUserAsync(LoginUserRequest request)
        {
            // Login calls pass false because no valid session token exists yet at this point.
            return HttpClientHelper.PostAsync<LoginUserRequest, LoginUserResponse>(_accountUriProvider.ParentBaseUri, _accountUriProvider.LoginUser, request, _configProvider, false);
        }

        /// <summary>
        /// Retrieves JWT token based on username and password and two-factor authenticated.
        /// </summary>
        public Task<LoginWith2faResponse> LoginWith2faAsync(LoginWith2faRequest request)
        {
            return HttpClientHelper.PostAsync<LoginWith2faRequest, LoginWith2faResponse>(_accountUriProvider.ParentBaseUri, _accountUriProvider.LoginWith2fa, request, _configProvider, false);
        }

        /// <summary>
        /// Retrieves refreshed JWT token based on authentication and refresh token.
        /// </summary>
        public Task<LoginRefreshResponse> LoginRefreshAsync(LoginRefreshRequest request)
        {
            // Refresh also passes false, since the current token is expected to have expired by
            // the time a refresh is needed.
            return HttpClientHelper.PostAsync<LoginRefreshRequest, LoginRefreshResponse>(_accountUriProvider.ParentBaseUri, _accountUriProvider.LoginRefresh, request, _configProvider, false);
        }

        public Task<LogoutUserResponse> LogoutUserAsync(LogoutUserRequest request)
        {
            // Logout passes false, so it can still be sent after the session token has expired.
            return HttpClientHelper.PostAsync<LogoutUserRequest, LogoutUserResponse>(_accountUriProvider.ParentBaseUri, _accountUriProvider.LogoutUser, request, _configProvider, false);
        }
    }
}
