/*
 * Data access for MSA plans: it pages through equipment accounts that can serve as measuring
 * instruments and searches plans by their own fields and by the fields of their analysis bills.
 * GetMsaPlanList first queries stability, deviation, linearity and GRR bills by bill number and
 * planned period and gathers their MsaPlanId values. It then filters plans by code, name, type,
 * dimension, equipment and creator, limited to those ids when bill criteria were given. Both
 * searches sort or page through the criteria's paging info and eager-load view properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MSA.DeviationAnalysis;
using CYVIVO.MSA.GrrAnalysis;
using CYVIVO.MSA.LinearAnalysis;
using CYVIVO.MSA.StabilityAnalysis;
using CYVIVO.Core.Enums;

namespace CYVIVO.MSA.Plans
{
    public class MsaPlanDao : BaseDao<MsaPlan>
    {
        /// <summary>
        /// Returns one page of equipment accounts whose model's equipment type has a TypeCategory
        /// equal to the catalog's Code. Scrapped accounts and accounts in the 维修 use state are left
        /// out, and a non-empty keyword must appear as a substring of the account's code or name.
        /// </summary>
        public virtual EntityList<EquipAccount> GetMeasuringEquipAccount(Catalog catalogType, PagingInfo pagingInfo, string keyword)
        {
            // The second join starts from the model, so the category test applies to the type of
            // each account's model.
            var accounts = DB.Query<EquipAccount>()
                .Join<Equipments.EquipModels.EquipModel>((x, y) => x.EquipModelId == y.Id)
                .Join<Equipments.EquipModels.EquipModel, Equipments.EquipTypes.EquipType>((y, z) => y.EquipTypeId == z.Id && z.TypeCategory == catalogType.Code)
                .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains(keyword) || p.Name.Contains(keyword))
                .Where(p => p.UseState != AccountUseState.Scrapped && p.UseState != AccountUseState.维修)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return accounts;
        }

        /// <summary>
        /// Bill number and planned period filter the bills, not the plans, and the period counts
        /// only when both BeginValue and EndValue are set. A period with one end missing is ignored
        /// as if none were given.
        /// </summary>
        public virtual EntityList<MsaPlan> GetMsaPlanList(MsaPlansCriteria criteria)
        {
            var msaBillIds = new List<double>();
            var stabilityBills = new EntityList<StabilityAnalysisBill>();
            var devationBills = new EntityList<DeviationAnalysisBill>();
            var linearityBills = new EntityList<LinearAnalysisBill>();
            var grrBills = new EntityList<GrrAnalysisBill>();
            // When neither a bill number nor a full period is given, no bill is queried, the four
            // lists stay empty, and ids ends up empty.
            if ((criteria.PlanStartTime.BeginValue != null && criteria.PlanStartTime.EndValue != null) || !criteria.No.IsNullOrEmpty())
            {
                // Both period bounds are exclusive, so a bill whose PlanTime equals BeginValue or
                // EndValue is not matched. The same filters are repeated for each of the four bill
                // types below.
                stabilityBills = DB.Query<StabilityAnalysisBill>()
                    .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No))
                    .WhereIf(criteria.PlanStartTime.BeginValue != null && criteria.PlanStartTime.EndValue != null,
                        p => p.PlanTime > criteria.PlanStartTime.BeginValue && p.PlanTime < criteria.PlanStartTime.EndValue)
                    .ToList();
                devationBills = DB.Query<DeviationAnalysisBill>()
                    .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No))
                    .WhereIf(criteria.PlanStartTime.BeginValue != null && criteria.PlanStartTime.EndValue != null,
                        p => p.PlanTime > criteria.PlanStartTime.BeginValue && p.PlanTime < criteria.PlanStartTime.EndValue)
                    .ToList();
                linearityBills = DB.Query<LinearAnalysisBill>()
                    .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No))
                    .WhereIf(criteria.PlanStartTime.BeginValue != null && criteria.PlanStartTime.EndValue != null,
                        p => p.PlanTime > criteria.PlanStartTime.BeginValue && p.PlanTime < criteria.PlanStartTime.EndValue)
                    .ToList();
                grrBills = DB.Query<GrrAnalysisBill>()
                    .WhereIf(!criteria.No.IsNullOrEmpty(), p => p.No.Contains(criteria.No))
                    .WhereIf(criteria.PlanStartTime.BeginValue != null && criteria.PlanStartTime.EndValue != null,
                        p => p.PlanTime > criteria.PlanStartTime.BeginValue && p.PlanTime < criteria.PlanStartTime.EndValue)
                    .ToList();
            }


            // Ids from all four bill kinds are merged, and a plan that has bills of several kinds
            // is reduced to one entry by Distinct below.
            msaBillIds.AddRange(stabilityBills?.Select(c => c.MsaPlanId));
            msaBillIds.AddRange(devationBills?.Select(c => c.MsaPlanId));
            msaBillIds.AddRange(linearityBills?.Select(c => c.MsaPlanId));
            msaBillIds.AddRange(grrBills?.Select(c => c.MsaPlanId));

            // For example, a stability bill and a GRR bill both pointing to plan 5 give ids [5].
            var ids = msaBillIds.Distinct().ToList();
            // A bill number or complete planned period that matches no bill means no plan can match,
            // so an empty list is returned without querying plans.
            if (ids.IsNullOrEmpty() && (criteria.No.IsNotEmpty() || (criteria.PlanStartTime.BeginValue != null && criteria.PlanStartTime.EndValue != null)))
                return new EntityList<MsaPlan>();

            // The equipment and creator filters are switched on by the reference properties but
            // compare the id values EquipAccountId and CreateById.
            var plans = DB.Query<MsaPlan>()
                .WhereIf(!criteria.Code.IsNullOrEmpty(), p => p.Code.Contains(criteria.Code))
                .WhereIf(!criteria.Name.IsNullOrEmpty(), p => p.Name.Contains(criteria.Name))
                .WhereIf(criteria.MsaType != null , p => p.MsaType == criteria.MsaType)
                .WhereIf(criteria.AnalysisDimension.HasValue, p => p.AnalysisDimension == criteria.AnalysisDimension)
                .WhereIf(criteria.EquipAccount != null, p => p.EquipAccountId == criteria.EquipAccountId)
                .WhereIf(criteria.CreateBy != null, p => p.CreateBy == criteria.CreateById);
                // Because of the early return above, an empty ids here can only mean no bill
                // criteria were given, so the plan query is left without an id filter.
                if (ids.IsNotEmpty())
                {
                    // Builds an expression that tests whether a plan's Id is in ids, using
                    // parameter name x and member Id.
                    plans.Where(ExpressionEx.CreateContainsExpression<MsaPlan>(ids, "x", "Id"));
                }

                // Sorting follows criteria.OrderInfoList before the page given by
                // criteria.PagingInfo is taken.
                return plans.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
