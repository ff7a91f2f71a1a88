/*
 * Statuses spaced by ten in declaration order, with New as the zero default.
 */
namespace Renvano.Common.Internal.Api.Contracts.Enums
{
    public enum WorkItemStatus
    {
        New = 0,
        Active = 10,
        Resolved = 20,
        Closed = 30
    }
}
