/*
 * Describes one event notification tied to a project asset. It is flattened so that the event
 * definition, asset, asset group and asset type each appear as an id and a name, along with the
 * subject and a subscribed flag.
 */
namespace Renvano.Common.Internal.Api.Contracts.Events
{
    public class EventNotificationAssetDto
    {
        public long EventDefinitionID { get; set; }
        public string EventDefinitionName { get; set; }
        public long ProjectID { get; set; }
        public long ProjectAssetID { get; set; }
        public long AssetID { get; set; }
        public string AssetName { get; set; }
        public long AssetGroupID { get; set; }
        public string AssetGroupName { get; set; }
        public long AssetTypeID { get; set; }
        public string AssetTypeName { get; set; }
        public long EventNotificationID { get; set; }
        public string Subject { get; set; }
        public bool Subscribed { get; set; }
    }
}
