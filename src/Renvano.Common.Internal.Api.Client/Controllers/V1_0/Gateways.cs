/*
 * Wraps the internal API's gateway endpoints as typed asynchronous calls. Each method builds a
 * route and an optional name/value parameter dictionary. It then hands them to
 * HttpClientHelper.GetAsync together with the base URI from the injected URI provider and the
 * injected client configuration. The helper's task is returned without being awaited. The class
 * holds no state beyond the two providers set in the constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Renvano.Common.Api.Client;
using Renvano.Common.Internal.Api.Client.Helpers;
using Renvano.Common.Internal.Api.Contracts.V1_0.Gateways;

namespace Renvano.Common.Internal.Api.Client.Controllers.V1_0
{
    /// <summary>
    /// No method changes the readonly fields, so one instance can serve any number of calls.
    /// </summary>
    public class Gateways
    {
        /// <summary>
        /// Supplies the base URI and the per-endpoint routes; the Settings route is used as a
        /// format string that takes the gateway ID.
        /// </summary>
        private readonly IGatewaysUriProvider _gatewaysUriProvider;
        private readonly IApiClientConfigProvider _configProvider;

        /// <summary>
        /// Neither argument is checked for null here, so a null URI provider fails only at the
        /// first call that reads from it.
        /// </summary>
        public Gateways(IGatewaysUriProvider gatewaysUriProvider, IApiClientConfigProvider configProvider)
        {
            _gatewaysUriProvider = gatewaysUriProvider;
            _configProvider = configProvider;
        }

        /// <summary>
        /// Both filters are optional; with the defaults the parameter dictionary stays empty and no
        /// filter entries are passed to the helper.
        /// </summary>
        public Task<GatewaysReadListDto> ReadListAsync(GatewaysReadListTunnelStatus tunnelStatus = GatewaysReadListTunnelStatus.Missing, long? companyId = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Missing is the "no filter" marker and is never sent.
            if (tunnelStatus != GatewaysReadListTunnelStatus.Missing)
            {
                // The enum name becomes lowercase text with spaces removed; for example, a member
                // named OnlineOnly would become onlineonly.
                parameters["tunnelStatus"] = tunnelStatus.ToString().Replace(" ", string.Empty).ToLower();
            }
            // A null companyId leaves the key out entirely rather than sending an empty value.
            if (companyId.HasValue)
            {
                parameters["companyId"] = companyId.Value.ToString();
            }

            return HttpClientHelper.GetAsync<GatewaysReadListDto>(_gatewaysUriProvider.ParentBaseUri,
                                                                  _gatewaysUriProvider.List,
                                                                  parameters,
                                                                  _configProvider,
                                                                  true);
        }

        /// <summary>
        /// Uses the same tunnel-status conversion as ReadListAsync but offers no company filter,
        /// reading the Companies route into a CompaniesReadListDto.
        /// </summary>
        public Task<CompaniesReadListDto> ReadCompaniesAsync(GatewaysReadListTunnelStatus tunnelStatus = GatewaysReadListTunnelStatus.Missing)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (tunnelStatus != GatewaysReadListTunnelStatus.Missing)
            {
                parameters["tunnelStatus"] = tunnelStatus.ToString().Replace(" ", string.Empty).ToLower();
            }

            return HttpClientHelper.GetAsync<CompaniesReadListDto>(_gatewaysUriProvider.ParentBaseUri,
                                                                   _gatewaysUriProvider.Companies,
                                                                   parameters,
                                                                   _configProvider,
                                                                   true);
        }

        /// <summary>
        /// string.Format places the ID into the Settings route, so that route must hold a {0}
        /// placeholder; a null dictionary is passed because there are no extra parameters.
        /// </summary>
        public Task<GatewayReadSettingsDto> ReadSettingsAsync(long gatewayID)
        {
            return HttpClientHelper.GetAsync<GatewayReadSettingsDto>(_gatewaysUriProvider.ParentBaseUri,
                                                                     string.Format(_gatewaysUriProvider.Settings, gatewayID),
                                                                     null,
                                                                     _configProvider,
                                                                     true);
        }

        /// <summary>
        /// The serial number is passed through unchanged, with no null or empty check, as the only
        /// parameter.
        /// </summary>
        public Task<OwningCompanyReadDto> ReadOwningCompanyAsync(string serialNumber)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                ["serialNumber"] = serialNumber
            };

            return HttpClientHelper.GetAsync<OwningCompanyReadDto>(_gatewaysUriProvider.ParentBaseUri,
                                                                   _gatewaysUriProvider.OwningCompany,
                                                                   parameters,
                                                                   _configProvider,
                                                                   true);
        }
    }
}
