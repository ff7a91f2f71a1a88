/*
 * Produces relative routes for listing projects, listing alerts, changing project and marking
 * favorites. Each route comes from UrisHelper.AssembleUri with the lowercased class name and the
 * property name. Because nameof supplies the segment, renaming a property renames its route.
 * ParentBaseUri is stored apart from these routes.
 */
using System;
using Renvano.Common.Api.Contracts;

namespace Renvano.Common.Internal.Api.Contracts.Project
{
    public interface IProjectUriProvider
    {
        string ParentBaseUri { get; }
        string Base { get; }

        string All { get; }
        string AllAlerts { get; }
        string ChangeProject { get; }
        string FavoriteProject { get; }
    }

    public class Project : IProjectUriProvider
    {
        public string ParentBaseUri { get; private set; }
        public string Base => GetType().Name.ToLower();
        public string All => UrisHelper.AssembleUri(Base, nameof(All));
        public string AllAlerts => UrisHelper.AssembleUri(Base, nameof(AllAlerts));
        public string ChangeProject => UrisHelper.AssembleUri(Base, nameof(ChangeProject));
        public string FavoriteProject => UrisHelper.AssembleUri(Base, nameof(FavoriteProject));

        public Project(string parentBaseUri)
        {
            ParentBaseUri = parentBaseUri;
        }
    }
}
