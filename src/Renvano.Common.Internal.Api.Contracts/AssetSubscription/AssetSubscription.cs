/*
 * Returns fixed relative routes for subscribing to and unsubscribing from single assets and asset
 * groups. Each route concatenates the literal Base with a path and lowercases the result, for
 * example assetsubscription/subscribetoasset. Base itself stays mixed-case and is not in the
 * interface, and ParentBaseUri is stored apart from the routes.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.AssetSubscription
{
    public interface IAssetSubscriptionUriProvider
    {
        string ParentBaseUri { get; }
        string SubscribeAsset { get; }
        string UnsubscribeAsset { get; }
        string SubscribeAssetGroup { get; }
        string UnsubscribeAssetGroup { get; }
    }
    public class AssetSubscription : IAssetSubscriptionUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => "AssetSubscription";
        /// <summary>
        /// The path segment differs from the property name, so renaming the property leaves the
        /// route unchanged.
        /// </summary>
        public string SubscribeAsset => (Base + "/SubscribeToAsset").ToLower();
        public string UnsubscribeAsset => (Base + "/UnsubscribeFromAsset").ToLower();
        public string SubscribeAssetGroup => (Base + "/SubscribeToAssetGroup").ToLower();
        public string UnsubscribeAssetGroup => (Base + "/UnsubscribeFromAssetGroup").ToLower();

        public AssetSubscription(string BaseUri)
        {
            ParentBaseUri = BaseUri;
        }
    }
}
