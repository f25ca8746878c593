/*
 * Serves PulloutStandard lookups in three forms: a paged list for criteria queries, optionally
 * filtered by model; a list of standards whose Model is in a given set; and a per-model existence
 * report. The two methods that take a list of models pass that list through SplitContains, and
 * each callback queries only the subset of models it is handed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.EventMessages.QMS.InspectionStandards;
using CYVIVO.EventMessages.QMS.InspectionStandards.Models;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;


namespace CYVIVO.PQC.PulloutStandards
{
    /// <summary>
    ///拔脱性 
    /// </summary>  
    public class PulloutStandardController : DomainController, IPulloutStandard
    {
        public virtual EntityList<PulloutStandard> GetList(PulloutStandardCriteria criteria)
        {
            var query = Query<PulloutStandard>();
            // An empty Model leaves the query unfiltered, so every standard comes back, paged; a
            // non-empty one keeps rows whose Model contains it, e.g. criteria "A1" matches "XA10".
            if (criteria.Model.IsNotEmpty()) query.Where(p => p.Model.Contains(criteria.Model));

            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWithViewProperty();

            return query.ToList(criteria.PagingInfo, loadOptions);
        }

        public virtual EntityList<PulloutStandard> GetList(List<string> models)
        {
            var pulloutStandards = models.SplitContains(splitModels => Query<PulloutStandard>()
                   .Where(p => splitModels.Contains(p.Model))
                   .ToList());

            return pulloutStandards;
        }

        public List<PulloutModel> GetIsPulloutStandardExist(List<string> models)
        {
            var pulloutStandards = models.SplitContains(splitModels => Query<PulloutStandard>()
                .Where(p => splitModels.Contains(p.Model))
                .Select(p => p.Model)
                .ToList());

            var IsExists = new List<PulloutModel>();

            // One PulloutModel is produced per entry of models, in input order and with duplicates
            // included; e.g. ["A","B"] with only A stored gives A true, B false.
            foreach (var model in models)
            {
                IsExists.Add(new PulloutModel
                {                    
                    Model = model,
                    IsExist = pulloutStandards.FirstOrDefault(p => p.Model == model) != null,
                });
            }

            return IsExists;
        }
    }
}
