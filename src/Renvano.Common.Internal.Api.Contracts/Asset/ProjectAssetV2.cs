/*
 * Links a project to an asset by their ids, with a name and a dashboard URL.
 */
namespace Renvano.Common.Internal.Api.Contracts.Asset
{
    public class ProjectAssetV2
    {
        public long ID { get; set; }
        public long ProjectID { get; set; }
        public long AssetID { get; set; }
        public string Name { get; set; }
        public string DashboardUrl { get; set; }
    }
}
