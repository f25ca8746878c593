/*
 * Collects supply-demand relations produced during forecast assignment. Each accepted relation
 * goes into a flat list, which output reads as a copy, and into a per-supply index keyed by the
 * supply's GetKey. The per-demand dictionary is created empty. Registered as a transient service,
 * so each resolution gets an empty pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Services;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Relations;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Relations
{
    [Serializable]
    [Service(FallbackType = typeof(ForecastSupplyDemandPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ForecastSupplyDemandPool
    {
        protected List<ForeSupplyDemandRelation> RelationList { get; set; }

        protected Dictionary<string, List<ForeSupplyDemandRelation>> DicDemandRelation { get; set; }

        protected Dictionary<string, List<ForeSupplyDemandRelation>> DicSupplyRelation { get; set; }


        public ForecastSupplyDemandPool()
        {
            RelationList = new List<ForeSupplyDemandRelation>();
            DicDemandRelation = new Dictionary<string, List<ForeSupplyDemandRelation>>();
            DicSupplyRelation = new Dictionary<string, List<ForeSupplyDemandRelation>>();
        }
        
        /// <summary>
        /// Only Normal demands matched to Forecast supplies are recorded; any other pairing returns
        /// without a relation. DemandManagementId and ForecastId must have values, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        public virtual void AddSupplyDemandRelation(ForeDemandInfo di, ForeSupplyInfo si, decimal relationQty, bool isLocked = false)
        {
            if (di.DemandType != DemandSourceType.Normal || si.SupplyType != SupplySourceType.Forecast ) return;
            ForeSupplyDemandRelation relation = new ForeSupplyDemandRelation();
            relation.DemandSourceType = di.DemandType;
            relation.SupplySourceType = si.SupplyType;
            relation.DemandId = di.DemandManagementId.Value;
            relation.SupplyId = si.ForecastId.Value;
            relation.RelationQty = relationQty;
            relation.SupplyItemId = si.ItemId;
            relation.IsLocked = isLocked;
            // The demand's SaleOrderCoe is kept as the relation's per-unit factor.
            relation.UnitQty = di.SaleOrderCoe;
            RelationList.Add(relation);
            AddSupplyDemandRelation(DicSupplyRelation, si.GetKey(), relation);
        }

        /// <summary>
        /// Appends to the list stored under the key, creating that list on the first use of the
        /// key.
        /// </summary>
        protected virtual void AddSupplyDemandRelation(Dictionary<string, List<ForeSupplyDemandRelation>> dicRelation, string key, ForeSupplyDemandRelation relation)
        {
            List<ForeSupplyDemandRelation> list = null;
            if (dicRelation.TryGetValue(key, out list) == false)
            {
                list = new List<ForeSupplyDemandRelation>();
                dicRelation.Add(key, list);
            }
            list.Add(relation);
        }

        public virtual List<ForeSupplyDemandRelation> GetRelationBySupplyId(string supplyKey)
        {
            return GetRelations(DicSupplyRelation, supplyKey);
        }

        /// <summary>
        /// Returns the stored list itself, so changes by the caller affect the pool. A missing key
        /// yields a new empty list that is not stored.
        /// </summary>
        protected virtual List<ForeSupplyDemandRelation> GetRelations(Dictionary<string, List<ForeSupplyDemandRelation>> dicRelation, string key)
        {
            List<ForeSupplyDemandRelation> list = null;
            if (dicRelation.TryGetValue(key, out list))
            {
                return list;
            }
            return new List<ForeSupplyDemandRelation>();
        }

        public List<ForeSupplyDemandRelation> GetRelationListBySupplyInfoType(SupplySourceType type)
        {
            return RelationList.Where(x => x.SupplySourceType == type).ToList();
        }

        /// <summary>
        /// Returns a copy, so callers can add to or remove from it without changing the pool.
        /// </summary>
        public List<ForeSupplyDemandRelation> GetRelationList()
        {
            return RelationList.ToList();
        }

        public virtual bool HasSupplyDemandRelation()
        {
            return RelationList.Count > 0;
        }
    }

    /// <summary>
    /// One allocation: RelationQty units of the supply item from a forecast lot (SupplyId) given to
    /// a demand identified by its DemandManagementId.
    /// </summary>
    [Serializable]
    public class ForeSupplyDemandRelation
    {
        public DemandSourceType DemandSourceType { get; set; }
        public SupplySourceType SupplySourceType { get; set; }
        public double DemandId { get; set; }
        public double SupplyId { get; set; }
        public decimal RelationQty { get; set; }
        public double SupplyItemId { get; set; }

        public bool IsLocked { get; set; }

        public decimal UnitQty { get; set; }
    }
}
