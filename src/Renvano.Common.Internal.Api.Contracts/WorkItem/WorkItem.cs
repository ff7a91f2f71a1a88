/*
 * Supplies relative work item routes for listing by user or by project, reading one item's detail
 * and updating status. Each route is UrisHelper.AssembleUri applied to the lowercased class name
 * and the property's own name, so renaming either one changes the route. ParentBaseUri is held
 * apart and is not part of any route.
 */
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.WorkItem
{
    public interface IWorkItemUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string AllByUser { get; }
        string AllByProject { get; }
        string Detail { get; }
        string StatusUpdate { get; }
    }

    public class WorkItem : IWorkItemUriProvider
    {
        public string ParentBaseUri { get; private set; }

        public string Base => GetType().Name.ToLower();
        public string AllByUser => UrisHelper.AssembleUri(Base, nameof(AllByUser));
        public string AllByProject => UrisHelper.AssembleUri(Base, nameof(AllByProject));
        public string Detail => UrisHelper.AssembleUri(Base, nameof(Detail));
        public string StatusUpdate => UrisHelper.AssembleUri(Base, nameof(StatusUpdate));

        public WorkItem(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
