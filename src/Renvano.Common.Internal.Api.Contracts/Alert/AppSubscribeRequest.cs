/*
 * Subscribe body with a registration token plus alert, asset and asset-group ids; each id is zero
 * when unset.
 */
namespace Renvano.Common.Internal.Api.Contracts.Alert
{
    public class AppSubscribeRequest
    {
        public string RegistrationToken { get; set; }
        public long AlertID { get; set; }
        public long AssetID { get; set; }
        public long AssetGroupID { get; set; }
    }
}
