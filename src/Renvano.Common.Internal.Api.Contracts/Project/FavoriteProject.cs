/*
 * Body that sets or clears the favorite flag on one project.
 */
namespace Renvano.Common.Internal.Api.Contracts.Project
{
    public class FavoriteProject
    {
        public long ProjectID { get; set; }
        public bool Favorite { get; set; }
    }
}
