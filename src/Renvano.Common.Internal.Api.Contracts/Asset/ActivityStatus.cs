/*
 * Active is zero, so an unset status defaults to Active.
 */
namespace Renvano.Common.Internal.Api.Contracts.Asset
{
    public enum ActivityStatus
    {
        Reset = 99,
        Active = 0,
        Inactive = -1,
        Archived = -2,
        Deleted = -999
    }
}
