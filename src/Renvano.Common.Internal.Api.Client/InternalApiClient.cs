using Renvano.Common.Api.Client;
using Renvano.Common.Internal.Api.Client.Controllers;
using Renvano.Common.Internal.Api.Client.Controllers.V1_0;
using Renvano.Common.Internal.Api.Contracts;


namespace Renvano.Common.Internal.Api.Client
{
    /// <summary>
    /// Client for accessing FUTURE Web Internal API endpoints.
    /// </summary>
    public class InternalApiClient : ApiClient
    {
        /// <summary>
        /// Controller for gateway BLE encryption keys.
        /// </summary>
        public Gateway Gateway { get; set; }

        /// <summary>
        /// Controller for account related logic.
        /// </summary>
        public Account Account { get; set; }

        /// <summary>
        /// Controller for alert related logic.
        /// </summary>
        public Alert Alert { get; set; }

        /// <summary>
        /// Controller for retrieving Application Registration Token.
        /// </summary>
        public AppRegistrationToken AppRegistrationToken { get; set; }

        /// <summary>
        /// Controller for retrieving projects information.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Controller for retrieving Alert work items.
        /// </summary>
        public WorkItem WorkItem { get; set; }

        /// <summary>
        /// Controller for gateway logs/diagnostics.
        /// </summary>
        public Gateways Gateways { get; set; }

        /// <summary>
        /// Controller for event notifications.
        /// </summary>
        public EventNotification EventNotification { get; set; }

        /// <summary>
        /// Controller for the role and permission assigned with the requsted user.
        /// </summary>
        public Authorization Authorization;

        /// <summary>
        /// Controller for Asset group and individual asset subscriptions.
        /// </summary>
        public AssetSubscription AssetSubscription { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InternalApiClient()
            : this(new InternalUris("https://api-internal.vendor.example", "https://portal.vendor.example"), null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InternalApiClient(InternalUris internalUris, IApiClientConfigProvider configProvider)
            : base(internalUris, configProvider)
        {
            // Each controller receives the same config provider as the base client, so every call
            // uses the same user agent and token source. A null provider (as the parameterless
            // constructor passes) means requests go out without a user agent or bearer header.
            Gateway = new Gateway(internalUris.Gateway, configProvider);
            Account = new Account(internalUris.Account, configProvider);
            Alert = new Alert(internalUris.Alert, configProvider);
            AppRegistrationToken = new AppRegistrationToken(internalUris.AppRegistrationToken, configProvider);
            Project = new Project(internalUris.Project, configProvider);
            WorkItem = new WorkItem(internalUris.WorkItem, configProvider);
            // Gateways and Gateway are separate controllers built from separate URI providers; one
            // does not stand in for the other.
            Gateways = new Gateways(internalUris.Gateways, configProvider);
            EventNotification = new EventNotification(internalUris.EventNotification, configProvider);
            AssetSubscription = new AssetSubscription(internalUris.AssetSubscription, configProvider);
            // Authorization is a public field, not a property, but it is assigned here like the
            // others.
            Authorization = new(internalUris.Authorization, configProvider);
        }
    }
}
