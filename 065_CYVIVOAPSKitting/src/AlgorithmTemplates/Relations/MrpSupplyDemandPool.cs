/*
 * Records quantity allocations between demand details and supplies, and undoes them. Each
 * SupplyDemandRelation is stored once in RelationList and indexed twice, by demand-detail key and
 * by supply key, and both indexes point at the same object. Adding a relation only records
 * quantities. Removing one through either index rolls back AssignQty on both the detail and the
 * supply, then calls the opposite remove method to drop the mirrored entry from the other index.
 * CurrExecuteNo gives each relation a sequence number in the order it was added.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Relations
{
    [Serializable]
    [Service(FallbackType = typeof(MrpSupplyDemandPool), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class MrpSupplyDemandPool
    {
        /// <summary>
        /// 执行编号
        /// </summary>
        protected int CurrExecuteNo { get; set; }

        /// <summary>
        /// 关系集合
        /// </summary>
        protected List<SupplyDemandRelation> RelationList { get; set; }

        /// <summary>
        /// 按需求ID=》Supply
        /// </summary>
        protected Dictionary<string, List<SupplyDemandRelation>> DicDemandRelation { get; set; }

        /// <summary>
        /// 按供应ID=》Demand
        /// </summary>
        protected Dictionary<string, List<SupplyDemandRelation>> DicSupplyRelation { get; set; }

        public MrpSupplyDemandPool()
        {
            // Numbering starts at 1, so the first relation added gets ExecuteNo 1, the second 2,
            // and so on.
            CurrExecuteNo = 1;
            RelationList = new List<SupplyDemandRelation>();
            DicDemandRelation = new Dictionary<string, List<SupplyDemandRelation>>();
            DicSupplyRelation = new Dictionary<string, List<SupplyDemandRelation>>();
        }

        /// <summary>
        /// 载入
        /// </summary>
        public virtual void Load()
        {
        }

        /// <summary>
        /// 加载供需关系
        /// </summary>
        public virtual void AddSupplyDemandRelation(DemandInfo di, DemandDetailInfo ddi, SupplyInfo si, decimal supplyQty, decimal demandQty, AssignMode assignMode, bool isLocked = false, bool isCalculate = true)
        {
            // Both sides are flagged IsFilterRange before the relation is recorded.
            ddi.IsFilterRange = true;
            si.IsFilterRange = true;
            SupplyDemandRelation relation = new SupplyDemandRelation();
            // Post-increment: the relation takes the current number and the counter moves on for
            // the next call.
            relation.ExecuteNo = this.CurrExecuteNo++;
            relation.Demand = di;
            relation.DemandDetail = ddi;
            relation.Supply = si;
            // This method never changes AssignQty, but the removal methods subtract SupplyQty from
            // it, so the caller is expected to have added supplyQty already. In that case this
            // value is the amount available before this allocation. Example: AvailableQty 100 and
            // AssignQty 30, with this 30 included, gives a remainder of 70, plus 30 = 100.
            relation.SupplyAvailableQty = si.RemainSupplyQty + supplyQty;
            relation.SupplyQty = supplyQty;
            relation.DemandQty = demandQty;
            relation.AssignMode = assignMode;
            relation.IsLocked = isLocked;
            relation.IsCalculate = isCalculate;

            this.RelationList.Add(relation);

            // Both dictionaries receive the same relation instance, so a quantity change made
            // through one lookup is visible through the other.
            AddSupplyDemandRelation(this.DicDemandRelation, ddi.GetDemandDetailKey(), relation);
            AddSupplyDemandRelation(this.DicSupplyRelation, si.GetKey(), relation);
        }

        protected virtual void AddSupplyDemandRelation(Dictionary<string, List<SupplyDemandRelation>> dicRelation, string key, SupplyDemandRelation relation)
        {
            List<SupplyDemandRelation> relations = null;
            // The first relation for a key creates that key's list; later relations for the same
            // key are appended to it.
            if (!dicRelation.TryGetValue(key, out relations))
            {
                relations = new List<SupplyDemandRelation>();
                dicRelation.Add(key, relations);
            }
            relations.Add(relation);
        }

        /// <summary>
        /// 移除关系(根据需求删除)
        /// </summary>
        /// <param name="demandDetailInfos"></param>
        public virtual void RemoveRelationByDemand(List<DemandDetailInfo> demandDetailInfos)
        {
            // Runs with the default arguments, so only unlocked relations are removed, across
            // every supply. A null list throws.
            demandDetailInfos.ForEach(p => RemoveRelationByDemandDetail(p));
        }

        /// <summary>
        /// 移除关系(根据需求明细删除)
        /// </summary>
        /// <param name="ddi"></param>
        public virtual void RemoveRelationByDemandDetail(DemandDetailInfo ddi, SupplyInfo si = null, bool isLocked = false)
        {
            List<SupplyDemandRelation> relation = null;
            if (this.DicDemandRelation.TryGetValue(ddi.GetDemandDetailKey(), out relation))
            {
                // The index advances only when nothing is removed, because Remove shifts the next
                // element into slot i.
                for (int i = 0; i < relation.Count;)
                {
                    SupplyDemandRelation oneRelation = relation[i];
                    // With isLocked true, every relation matches whatever its lock state; with
                    // false, only unlocked ones match. When si is given, it is compared by
                    // reference.
                    if ((isLocked || isLocked == oneRelation.IsLocked) && (si == null || si == oneRelation.Supply))
                    {
                        //取消锁定不能修改明细已分配数量
                        if (oneRelation.SupplyQty > 0)
                        {
                            oneRelation.DemandDetail.AssignQty -= oneRelation.DemandQty;
                            // Quantities are zeroed before the cascade call. The mirrored removal
                            // then sees SupplyQty 0, skips its own rollback and its call back
                            // here, and only detaches the entry, so nothing is subtracted twice.
                            oneRelation.DemandQty = 0;

                            oneRelation.Supply.AssignQty -= oneRelation.SupplyQty;
                            oneRelation.SupplyQty = 0;
                            // Detaches the same pairing from the supply index. That call also
                            // removes the relation from RelationList, so the removal below is a
                            // no-op in that case.
                            RemoveRelationBySupply(oneRelation.Supply, oneRelation.DemandDetail, isLocked);
                        }

                        relation.Remove(oneRelation);
                        RelationList.Remove(oneRelation);
                        // When a specific supply was requested, only the first matching relation
                        // is removed.
                        if (si != null)
                        {
                            break;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// 移除关系(根据供应删除)
        /// </summary>
        /// <param name="si"></param>
        public virtual void RemoveRelationBySupply(SupplyInfo si, DemandDetailInfo ddi = null, bool isLocked = false)
        {
            List<SupplyDemandRelation> relation = null;
            if (this.DicSupplyRelation.TryGetValue(si.GetKey(), out relation))
            {
                for (int i = 0; i < relation.Count;)
                {
                    SupplyDemandRelation oneRelation = relation[i];
                    // Mirrors RemoveRelationByDemandDetail with the roles swapped; ddi is compared
                    // by reference.
                    if ((isLocked || isLocked == oneRelation.IsLocked) && (ddi == null || ddi == oneRelation.DemandDetail))
                    {
                        //取消锁定不能修改明细已分配数量
                        if (oneRelation.SupplyQty > 0)
                        {
                            oneRelation.DemandDetail.AssignQty -= oneRelation.DemandQty;
                            oneRelation.DemandQty = 0;

                            oneRelation.Supply.AssignQty -= oneRelation.SupplyQty;
                            oneRelation.SupplyQty = 0;
                            // Because SupplyQty and DemandQty are already zero, the called method
                            // only unlinks the demand-side entry and stops at its first match.
                            RemoveRelationByDemandDetail(oneRelation.DemandDetail, oneRelation.Supply, isLocked);
                        }

                        relation.Remove(oneRelation);
                        RelationList.Remove(oneRelation);
                        if (ddi != null)
                        {
                            break;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        ///获取关系(根据需求明细Id)
        /// </summary>
        /// <param name="demandDetailKey"></param>
        /// <returns></returns>
        public virtual List<SupplyDemandRelation> GetRelationByDemandDetailId(string demandDetailKey)
        {
            return GetRelations(this.DicDemandRelation, demandDetailKey);
        }

        /// <summary>
        ///获取关系(根据供应Id)
        /// </summary>
        /// <param name="supplyKey"></param>
        /// <returns></returns>
        public virtual List<SupplyDemandRelation> GetRelationBySupplyId(string supplyKey)
        {
            return GetRelations(this.DicSupplyRelation, supplyKey);
        }

        protected virtual List<SupplyDemandRelation> GetRelations(Dictionary<string, List<SupplyDemandRelation>> dicRelation, string key)
        {
            List<SupplyDemandRelation> relations = null;
            if (dicRelation.TryGetValue(key, out relations))
            {
                // Returns the stored list itself, so changes a caller makes to it alter the pool's
                // index.
                return relations;
            }
            // A missing key yields a new empty list rather than null, and it is not added to the
            // dictionary.
            return new List<SupplyDemandRelation>();
        }

        /// <summary>
        /// 根据供应类型查询供需关系
        /// </summary>
        public List<SupplyDemandRelation> GetRelationListBySupplyInfoType(SupplySourceType type)
        {
            // Scans every relation and builds a new list. A relation whose Supply is null would
            // throw here.
            return RelationList.Where(x => x.Supply.SupplyType == type).ToList();
        }

        /// <summary>
        /// 获取全部供需关系
        /// </summary>
        public List<SupplyDemandRelation> GetRelationList()
        {
            // Returns a shallow copy: the list can be changed freely, but the relation objects are
            // shared with the pool.
            return RelationList.ToList();
        }

        /// <summary>
        /// 是否存在关系
        /// </summary>
        /// <returns></returns>
        public virtual bool HasSupplyDemandRelation()
        {
            return this.RelationList.Count > 0;
        }
    }
}
