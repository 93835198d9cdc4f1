// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its session trees: the branch mapping table of each session tree
// branch, put (an empty table takes the branch's table away), got back and listed by branch.
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        private readonly SortedDictionary<string, BranchMappingTable> branchMappingTables =
            new SortedDictionary<string, BranchMappingTable>(System.StringComparer.Ordinal);

        private void RegisterSessionTreeServices()
        {
            Handle(StandardServices.PUT_BRANCH_MAPPING_TABLE, (session, request) =>
            {
                var table = (BranchMappingTable)request;
                if (string.IsNullOrWhiteSpace(table.SessionTreeBranch))
                {
                    throw new ServiceFailure(ErrorReason.INVALID_BRANCH_MAPPING, "Empty session tree branch");
                }
                var invalid = table.BranchMappings.FirstOrDefault(mapping =>
                    string.IsNullOrWhiteSpace(mapping.SessionFilter) || string.IsNullOrWhiteSpace(mapping.TopicTreeBranch));
                if (invalid != null)
                {
                    throw new ServiceFailure(ErrorReason.INVALID_BRANCH_MAPPING,
                        "Branch mapping " + invalid + " of '" + table.SessionTreeBranch + "' has an empty session filter or topic tree branch");
                }
                lock (branchMappingTables)
                {
                    if (table.BranchMappings.Count == 0)
                    {
                        branchMappingTables.Remove(table.SessionTreeBranch);
                    }
                    else
                    {
                        branchMappingTables[table.SessionTreeBranch] = table;
                    }
                }
                return null;
            });
            Handle(StandardServices.GET_BRANCH_MAPPING_TABLE, (session, request) =>
            {
                var branch = (string)request;
                lock (branchMappingTables)
                {
                    return branchMappingTables.TryGetValue(branch, out var table)
                        ? table
                        : new BranchMappingTable(branch, new List<IBranchMapping>());
                }
            });
            Handle(StandardServices.GET_SESSION_TREE_BRANCHES_WITH_MAPPINGS, (session, request) =>
            {
                lock (branchMappingTables)
                {
                    return new SessionTreeBranchList(branchMappingTables.Keys.ToList());
                }
            });
        }
    }
}
