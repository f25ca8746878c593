/*
 * Domain controller that loads FeedingListImportSolution entities for a list of Ids.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.CSM;
using CYVIVO.Core;
using CYVIVO.Elec.Core.WipResources;

namespace CYVIVO.Elec.Core.Solutions
{
    public class ImportSolutionController : DomainController
    {
        /// <summary>
        /// 【必做】根据ID查询方案
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<FeedingListImportSolution> GetFeedingListImportSolutionList(List<double> ids)
        {
            // SplitContains calls the lambda with lists of Ids (tmpIds). Each call runs a query
            // that keeps solutions whose Id is in that list.
            return ids.SplitContains((tmpIds) =>
            {
                return this.Query<FeedingListImportSolution>().Where(p => tmpIds.Contains(p.Id)).ToList();
            });
        }
    }

}
