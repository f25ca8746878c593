/*
 * Serves capacity standard records to callers through several lookups: list queries filtered by a
 * criteria object or by a set of factory ids, and a lookup of one record by its key fields. It
 * also checks for duplicates and for records using a resource group, and looks up the process
 * techs tied to a resource group. Each method starts its own query through Query, and the class
 * keeps no state between calls. The criteria list method is the one reached from
 * CapacitySamCriteria.Fetch.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.CapacitySams
{
    /// <summary>
    /// 产能定额设置。
    /// </summary>
    public class CapacitySamController : DomainController
    {
        /// <summary>
        /// 获取产能定额设置列表。
        /// </summary>
        public virtual EntityList<CapacitySam> GetCapacitySamList(CapacitySamCriteria criteria)
        {
            var query = this.Query<CapacitySam>();

            if (criteria.FactoryId != null)
            {
                // The factory predicate accepts the chosen factory or records with no factory, so
                // an unset reference acts as a wildcard; the resource group, product model and
                // item predicates below follow the same pattern.
                query.Where(p => p.FactoryId == criteria.FactoryId || p.FactoryId == null);
            }
            if (criteria.ResourceGroupId != null)
            {
                query.Where(p => p.ResourceGroupId == criteria.ResourceGroupId || p.ResourceGroupId == null);
            }
            if (criteria.ProcessTechId != null)
            {
                // The process tech predicate has no null alternative, which fits the entity's
                // non-nullable process tech id.
                query.Where(p => p.ProcessTechId == criteria.ProcessTechId);
            }
            if (criteria.ProductModelId != null)
            {
                query.Where(p => p.ProductModelId == criteria.ProductModelId || p.ProductModelId == null);
            }
            if (criteria.ItemId != null && criteria.ItemId != null)
            {
                query.Where(p => p.ItemId == criteria.ItemId || p.ItemId == null);
            }
            // Applies the paging info carried by the criteria and eager-loads view properties, so
            // ProcessTechName is available on the returned records.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按工厂获取产能定额设置列表(含未指定工厂的设置)。
        /// </summary>
        public virtual EntityList<CapacitySam> GetCapacitySamList(List<double> factoryIds)
        {
            var query = this.Query<CapacitySam>();
            // A null or empty list adds no filter, so every record is returned.
            if (factoryIds != null && factoryIds.Count > 0)
            {
                // Converts to nullable doubles so Contains can compare against the nullable
                // FactoryId; for ids [1, 2] the condition keeps records of factory 1, factory 2 or
                // with no factory.
                var fIds = factoryIds.Select(p => (double?)p).ToList();
                query = query.Where(p => fIds.Contains(p.FactoryId) || p.FactoryId == null);
            }
            return query.ToList();
        }

        public virtual CapacitySam GetCapacitySam(double? factoryId, double? resGroupId, double proTechId, double? proTechModelId)
        {
            // Compares factory, resource group, process tech and product model but not item; it
            // returns null when nothing matches and only the first record when several do.
            return this.Query<CapacitySam>().Where(p => p.FactoryId == factoryId && p.ResourceGroupId == resGroupId && p.ProcessTechId == proTechId
                                                 && p.ProductModelId == proTechModelId).FirstOrDefault();
        }

        public virtual bool ExistsCapacitySam(CapacitySam capacitySam)
        {
            // Skips the record's own Id, so an existing record being checked does not count as its
            // own duplicate; any other record with the same four key values makes the result true.
            var sameName = this.Query<CapacitySam>().Where(p => p.Id != capacitySam.Id && p.FactoryId == capacitySam.FactoryId && p.ResourceGroupId == capacitySam.ResourceGroupId &&
                                                 p.ProcessTechId == capacitySam.ProcessTechId && p.ProductModelId == capacitySam.ProductModelId).Count();
            return sameName > 0;
        }

        public virtual bool ExistsResourceGroup(double resGroupId)
        {
            // True when at least one capacity record references the given resource group.
            var sameName = this.Query<CapacitySam>().Where(p => p.ResourceGroupId == resGroupId).Count();
            return sameName > 0;
        }

        public virtual EntityList<ProcessTech> GetProcessTechsByResGroupId(double resGroupId)
        {
            // Joins each process tech to its type, then that type to resource groups, and keeps
            // the given group, so the result holds the process techs whose type is the group's
            // process tech type.
            var processTechs = this.Query<ProcessTech>()
                                   .Join<ProcessTechType>((pt, ptt) => pt.ProcessTechTypeId == ptt.Id)
                                   .Join<ProcessTechType, CYVIVO.APS.Common.ResourceGroups.ResourceGroup>((ptt, rg) => ptt.Id == rg.ProcessTechTypeId)
                                   .Where<CYVIVO.APS.Common.ResourceGroups.ResourceGroup>((pt, rg) => rg.Id == resGroupId)
                                   .ToList();
            return processTechs;
        }
    }
}
