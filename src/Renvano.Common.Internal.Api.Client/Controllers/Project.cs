/*
 * Lists projects and a project's alerts with GETs, and posts project change and favorite requests
 * whose replies are discarded. Every call builds on the provider's ParentBaseUri, goes through
 * HttpClientHelper and uses its default token requirement. The alert query sends the project id
 * and app registration token as encoded query parameters. The two POSTs use the helper overload
 * that returns a bare Task.
 */
using Renvano.Common.Api.Client;
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.Project;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Renvano.Common.Internal.Api.Client.Controllers
{
    /// <summary>
    /// Retrieves project information.
    /// </summary>
    public class Project
    {
        private readonly IProjectUriProvider _projectUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Project(IProjectUriProvider projectUriProvider, IApiClientConfigProvider configProvider)
        {
            _projectUriProvider = projectUriProvider;
            _configProvider = configProvider;
        }
        
        /// <summary>
        /// All projects.
        /// </summary>
        public Task<AllResponse> AllAsync()
        {
            // A null parameter map means the request URI is the route alone, with no "?".
            return HttpClientHelper.GetAsync<AllResponse>(_projectUriProvider.ParentBaseUri, _projectUriProvider.All, null, _configProvider);
        }

        public Task<AllAlertsResponse> AllAlertsAsync(long projectID, string appRegistrationToken)
        {
            // projectID is turned into text for the query, so 42 and token "t" give
            // "?projectID=42&appRegistrationToken=t".
            return HttpClientHelper.GetAsync<AllAlertsResponse>(_projectUriProvider.ParentBaseUri, _projectUriProvider.AllAlerts, new Dictionary<string, string>
            {
                { "projectID", projectID.ToString() },
                { "appRegistrationToken", appRegistrationToken }
            }, _configProvider);
        }

        public Task ChangeProject(ChangeProject changeProject)
        {
            // The Task completes once a 2xx reply has been read. A non-success status throws
            // HttpRequestException.
            return HttpClientHelper.PostAsync<ChangeProject>(_projectUriProvider.ParentBaseUri, _projectUriProvider.ChangeProject, changeProject, _configProvider);
        }

        public Task FavoriteProject(FavoriteProject favoriteProject)
        {
            // Same bare-Task overload as ChangeProject, so the caller gets no response object.
            return HttpClientHelper.PostAsync<FavoriteProject>(_projectUriProvider.ParentBaseUri, _projectUriProvider.FavoriteProject, favoriteProject, _configProvider);
        }
    }
}
