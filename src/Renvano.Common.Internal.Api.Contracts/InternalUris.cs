/*
 * Gathers the internal route providers under one object derived from Uris. The constructor takes a
 * main base URI and an auth base URI, each with a default, and gives Account the auth host while
 * every other provider gets BaseUri. Providers store that host in ParentBaseUri next to relative
 * routes that leave it out. All provider properties are settable, and nothing rebuilds them if a
 * host changes after construction.
 */
using Renvano.Common.Api.Contracts;
using Renvano.Common.Internal.Api.Contracts.Account;
using Renvano.Common.Internal.Api.Contracts.Alert;
using Renvano.Common.Internal.Api.Contracts.Project;
using Renvano.Common.Internal.Api.Contracts.WorkItem;
using Renvano.Common.Internal.Api.Contracts.V1_0.Gateways;
using Renvano.Common.Internal.Api.Contracts.User;
using Renvano.Common.Internal.Api.Contracts.AppRegistrationToken;
using Renvano.Common.Internal.Api.Contracts.Gateway;
using Renvano.Common.Internal.Api.Contracts.Events;
using Renvano.Common.Internal.Api.Contracts.AssetSubscription;
using Renvano.Common.Internal.Api.Contracts.Authorization;

namespace Renvano.Common.Internal.Api.Contracts
{
    public class InternalUris : Uris
    {
        /// <summary>
        /// Used as the default for authBaseUri; being const, its value is compiled into each
        /// calling site.
        /// </summary>
        public const string DefaultAuthBaseUri = "https://auth.platform.example";

        /// <summary>
        /// Virtual with a protected setter, so a subclass override is what the constructor assigns
        /// and reads, before the subclass constructor body runs.
        /// </summary>
        public virtual string AuthBaseUri { get; protected set; }

        public Gateway.Gateway Gateway { get; set; }
        public Account.Account Account { get; set; }
        public Alert.Alert Alert { get; set; }
        public AppRegistrationToken.AppRegistrationToken AppRegistrationToken { get; set; }
        public Project.Project Project { get; set; }
        public WorkItem.WorkItem WorkItem { get; set; }
        public AssetSubscription.AssetSubscription AssetSubscription { get; set; }
        public Authorization.Authorization Authorization { get; set; }

        public V1_0.Gateways.Gateways Gateways { get; set; }
        /// <summary>
        /// Typed as the interface, unlike its neighbours, so any IEventNotificationUriProvider can
        /// be assigned.
        /// </summary>
        public IEventNotificationUriProvider EventNotification { get; set; }

        public InternalUris(string baseUri = "https://api.platform.example", string authBaseUri = DefaultAuthBaseUri) : base(baseUri)
        {
            AuthBaseUri = authBaseUri;
            Gateway = new Gateway.Gateway(BaseUri);
            // Must follow the AuthBaseUri assignment, or Account would be built with that value
            // still unset.
            Account = new Account.Account(AuthBaseUri);
            Alert = new Alert.Alert(BaseUri);
            AppRegistrationToken = new AppRegistrationToken.AppRegistrationToken(BaseUri);
            Project = new Project.Project(BaseUri);
            WorkItem = new WorkItem.WorkItem(BaseUri);
            
            Gateways = new V1_0.Gateways.Gateways(BaseUri);
            EventNotification = new EventNotification(BaseUri);
            
            AssetSubscription = new AssetSubscription.AssetSubscription(BaseUri);
            Authorization = new Authorization.Authorization(BaseUri);
        }
    }
}
