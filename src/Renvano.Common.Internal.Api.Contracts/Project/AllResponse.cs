/*
 * Wraps the list of projects returned by the project All route.
 */
using System.Collections.Generic;
using Renvano.Common.Internal.Api.Contracts.Models;

namespace Renvano.Common.Internal.Api.Contracts.Project
{
    public class AllResponse
    {
        public List<ProjectData> Projects { get; set; }
    }
}
