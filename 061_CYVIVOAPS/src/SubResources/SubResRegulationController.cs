/*
 * Queries SubResRegulation records for the criteria screen, for flat projections, for a key lookup
 * and for reference checks. The list query adds one Where for each non-empty criterion text. For
 * the item and resource filters, when the text resolves to an existing item or resource, rows with
 * a null ItemId or WipResourceId are kept as well. The key lookup feeds the duplicate rule. The
 * two count methods report whether any regulation points at a given strategy or process tech.
 */
using CYVIVO.Items;
using CYVIVO.Resources.WipResources;
using System;
using System.Collections.Generic;
using CYVIVO;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Data;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.APS.SubResources.ViewModel;

namespace CYVIVO.APS.SubResources
{
    public class SubResRegulationController : DomainController
    {
        /// <summary>
        /// Builds a filtered, ordered and paged list. Each non-empty filter adds another Where to
        /// the same query q.
        /// </summary>
        public virtual EntityList<SubResRegulation> GetSubResRegulationList(SubResRegulationCriteria criteria)
        {
            IEntityQueryer<SubResRegulation> q = Query<SubResRegulation>();
            if (criteria.ProcessTechCode.IsNotEmpty())
            {
                q.Where(p => p.ProcessTech.Code.Contains(criteria.ProcessTechCode));
            }
            if (criteria.ProcessTechName.IsNotEmpty())
            {
                q.Where(p => p.ProcessTech.Name.Contains(criteria.ProcessTechName));
            }
            if (criteria.ItemCode.IsNotEmpty())
            {
                // Example: ItemCode "A1". If GetItemFromCode returns an item, a row passes when
                // its item code contains "A1" or its ItemId is null. If no item is returned, only
                // rows whose code contains "A1" pass.
                var item = Service.Resolve<ItemController>().GetItemFromCode(criteria.ItemCode);
                if (item == null) q.Where(p => p.Item.Code.Contains(criteria.ItemCode));
                else q.Where(p => p.Item.Code.Contains(criteria.ItemCode) || p.ItemId == null);
            }
            if (criteria.ItemName.IsNotEmpty())
            {
                var item = Service.Resolve<ItemController>().GetItemFromName(criteria.ItemName);
                if (item == null) q.Where(p => p.Item.Name.Contains(criteria.ItemName));
                else q.Where(p => p.Item.Name.Contains(criteria.ItemName) || p.ItemId == null);
            }
            if (criteria.WipResourceCode.IsNotEmpty())
            {
                // Resource filters follow the same pattern, but code and name are looked up
                // through two different controller methods.
                var resource = Service.Resolve<WipResourceController>().GetScheResourceByResCode(criteria.WipResourceCode);
                if (resource == null) q.Where(p => p.WipResource.Code.Contains(criteria.WipResourceCode));
                else q.Where(p => p.WipResource.Code.Contains(criteria.WipResourceCode) || p.WipResourceId == null);
            }
            if (criteria.WipResourceName.IsNotEmpty())
            {
                var resource = Service.Resolve<WipResourceController>().GetWipResourceByName(criteria.WipResourceName);
                if (resource == null) q.Where(p => p.WipResource.Name.Contains(criteria.WipResourceName));
                else q.Where(p => p.WipResource.Name.Contains(criteria.WipResourceName) || p.WipResourceId == null);
            }
            // Eager loading brings back the strategy, its detail list and the view properties
            // together with each regulation.
            var eo = new EagerLoadOptions();
            eo.LoadWith(SubResRegulation.SubResStrategyProperty);
            eo.LoadWith(SubResStrategy.SubResStrategyDtlListProperty);
            eo.LoadWithViewProperty();
            // Ordering and paging both come from the criteria object.
            return q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, eo);
        }

        public virtual List<SubResRegulationModel> GetSubResRegulationInfos()
        {

            // Projects six id and type columns and maps them by name onto SubResRegulationModel.
            var result = Query<SubResRegulation>().Select(p => new
            {
                ProcessTechId = p.ProcessTechId,
                ItemId = p.ItemId,
                WipResourceId = p.WipResourceId,
                ResourceGroupId = p.ResourceGroupId,
                ResourceType = p.ResourceType,
                SubResStrategyId = p.SubResStrategyId
            }).ToList<SubResRegulationModel>().ToList();

            return result;
        }

        public virtual List<SubResRegulationInfo> GetAllSubResRegulationRelations()
        {

            // Left joins run from regulation to strategy detail by strategy id, then to
            // SubResource, then to SubResourceType. This gives one row per detail, and a
            // regulation without details still yields a row.
            var result = Query<SubResRegulation>()
                .LeftJoin<SubResStrategyDtl>((a, b) => a.SubResStrategyId == b.SubResStrategyId)
                .LeftJoin<SubResStrategyDtl, SubResource>((b, c) => b.SubResourceId == c.Id)
                .LeftJoin<SubResource, SubResourceType>((b, c) => b.SubResourceTypeId == c.Id)
                .Select<SubResource, SubResourceType>((a, c, d) => new
                {
                    ProcessTechId = a.ProcessTechId,
                    ItemId = a.ItemId,
                    SubResStrategyId = a.SubResStrategyId,
                    MouldId = c.Id,
                    AutomationType = d.AlgorithmMarking,
                    WipResourceId = a.WipResourceId,
                    ResourceGroupId = a.ResourceGroupId
                })
                .ToList<SubResRegulationInfo>();

            return result.ToList();
        }


        public virtual SubResRegulation GetSubResRegulation(double? itemId, double processTechId, double? resourceId, string resourceType)
        {
            // Matches on all four key fields at once and returns the first hit, or null if there
            // is none.
            return Query<SubResRegulation>().Where(p => p.ItemId == itemId && p.ProcessTechId == processTechId && p.WipResourceId == resourceId && p.ResourceType == resourceType).FirstOrDefault();
        }

        /// <summary>
        /// True when at least one regulation uses the strategy, counting rows with that
        /// SubResStrategyId.
        /// </summary>
        public virtual bool IsReferencedBySubResRegulation(double subResStrategyId)
        {
            var result = Query<SubResRegulation>().Where(p => p.SubResStrategyId == subResStrategyId).Count();
            if (result > 0)
                return true;
            return false;
        }

        public virtual bool SubResRegulationIsReferenceProcessTech(double processTechId)
        {
            // Same count-based check, applied to ProcessTechId.
            int result = Query<SubResRegulation>().Where(p => p.ProcessTechId == processTechId).Count();
            if (result > 0)
                return true;
            return false;
        }
    }
}
