/*
 * Asset group record; AssetTypeID may be null, Settings is a raw string, and Status defaults to
 * Active.
 */
namespace Renvano.Common.Internal.Api.Contracts.Asset
{
    public class AssetGroup
    {
        public long ID { get; set; }
        public long? AssetTypeID { get; set; }
        public string Name { get; set; }
        public string Settings { get; set; }
        public ActivityStatus Status { get; set; }
    }
}
