/*
 * Body naming, by id, the project to change to.
 */
namespace Renvano.Common.Internal.Api.Contracts.Project
{
    public class ChangeProject
    {
        public long ProjectID { get; set; }
    }
}
