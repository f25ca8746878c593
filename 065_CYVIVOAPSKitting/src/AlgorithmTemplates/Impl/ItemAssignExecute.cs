/*
 * Allocates available supply to demand detail lines in the order the list gives them. Each line's
 * parent demand comes from the demand pool, and lines that are already marked or have nothing left
 * to cover are skipped. For the rest, the supply pool returns candidate supplies matching the
 * item, its properties and the demand's start date, and they are consumed one at a time until the
 * line is covered. Every allocation updates both quantities and is recorded in the supply-demand
 * pool. ExecuteData must run first, because it stores the manager that the other methods read the
 * pools through.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpPriorAssigns;
using CYVIVO.APS.Kitting.MrpPriorAssigns.Models;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 物料需求与供给执行分配
    /// </summary>
    public class ItemAssignExecute : IMrpExecute
    {
        /// <summary>
        /// Tag OR-ed into each covered line's AssignMode and passed with every recorded relation;
        /// subclasses can override it to label their allocations differently.
        /// </summary>
        protected virtual AssignMode CurrAssignMode
        {
            get => AssignMode.MainItemAssignProcess;
        }

        protected MrpTemplate KittingManager { get; set; }


        public virtual void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            KittingManager = kittingManager;
            foreach (var demandDetail in demandDetailList)
            {
                var demand = KittingManager.DemandPool.GetDemandInfo(demandDetail.GetDemandKey());
                if (CanAssign(demand, demandDetail) == false)
                {
                    continue;
                }
                AssignItem(demand, demandDetail, dicSupply);
            }
        }

        /// <summary>
        /// A line is skipped when it is already marked as fully assigned or its remaining quantity
        /// is exactly zero.
        /// </summary>
        protected virtual bool CanAssign(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            //已完成验证且剩余需求为0
            if (demandDetail.AssignMarking || demandDetail.RemainQty == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 对需求项进行物料分配
        /// </summary>
        protected virtual void AssignItem(DemandInfo demand, DemandDetailInfo demandDetail, Dictionary<double, List< SupplyInfo>> dicSupply)
        {
            var demandItemId = demandDetail.ItemId;
            // Supplies are tried in the order the pool returns them, and the loop stops at the
            // first one that completes the line.
            var supplies = KittingManager.SupplyPool.GetSupplyInfo(demandItemId, demandDetail.PropertyInfoList, demand.RequireStartDate, dicSupply);
            foreach (var supply in supplies)
            {
                // The whole remaining supply is offered at rate 1, so one supply unit covers one
                // demand unit.
                if (AssignItemBySupplyInfo(demand, demandDetail, supply, supply.RemainSupplyQty ,1))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the line ends up covered. The offer is first capped at the
        /// supply's remaining quantity and then at the remaining demand. Example: with an offer of
        /// 30, a rate of 2 and 10 demand left, 30 / 2 = 15 exceeds 10, so 20 supply units cover 10
        /// demand units.
        /// </summary>
        protected virtual bool AssignItemBySupplyInfo(DemandInfo demand, DemandDetailInfo demandDetail, SupplyInfo supply, decimal wishSupplyQty, decimal supplyRate = 1)
        {
            bool result = false;
            decimal demandRemainQty = demandDetail.RemainQty;
            if (demandRemainQty == 0)
            {
                return true;
            }
            if (wishSupplyQty > supply.RemainSupplyQty)
            {
                wishSupplyQty = supply.RemainSupplyQty;
            }
            if (wishSupplyQty <= 0)
            {
                return result;
            }
            //需分配需求数=供应数/转换比例
            decimal demandAssignQty = wishSupplyQty / supplyRate;
            decimal demandAssignQtyActual = demandAssignQty;
            decimal supplyAssignQty = wishSupplyQty;
            if (demandAssignQty > demandRemainQty)
            {
                supplyAssignQty = demandRemainQty * supplyRate;
                demandAssignQtyActual = demandRemainQty;
            }
            supply.AssignQty += supplyAssignQty;
            demandDetail.AssignQty += demandAssignQtyActual;
            demandDetail.AssignMode |= this.CurrAssignMode;
            //供需关系维护
            KittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, demandDetail, supply, supplyAssignQty, demandAssignQtyActual, CurrAssignMode, false);
            // Coverage is judged by required quantity against accumulated assigned quantity, not
            // by the remaining quantity.
            result = demandDetail.RequireQty <= demandDetail.AssignQty;
            demandDetail.AssignMarking = result;
            return result;
        }
    }

    /// <summary>
    /// 物料需求的常规分配
    /// </summary>
    [Serializable]
    [MonitorPoint("主物料需求分配", "对需求主物料进行供给分配", InterfaceType.Executing, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class MainItemAssignExecute : ItemAssignExecute
    {
        public MainItemAssignExecute() : base()
        {
        }
    }
}
