/*
 * Covers each remaining demand detail for manufactured or plan-order items by creating a new
 * pre-assigned supply for exactly the remaining quantity. ExecuteData keeps the manager, looks up
 * each detail's parent demand, then calls CanAssign and AssignItemToSupplyInfo. That method builds
 * the supply through CreateReplenishSupplyInfo, marks the detail as assigned, and registers the
 * supply and the supply-demand relation in the manager's pools. Virtual members let subclasses
 * change the assign mode, the supply source type and the eligibility rules.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 超发执行接口2
    /// </summary>
    public class ReplenishExecute : IMrpExecute
    {
        /// <summary>
        /// 当前需求来源
        /// </summary>
        protected virtual AssignMode CurrAssignMode => AssignMode.ProductSuggestProcess;
        /// <summary>
        /// 供给来源
        /// </summary>
        protected virtual SupplySourceType SupplyType => SupplySourceType.ProductAdvice;
        /// <summary>
        /// 齐套分配管理器
        /// </summary>
        protected MrpTemplate KittingManager { get; set; }


        /// <summary>
        /// 公开调用方法
        /// </summary>
        /// <param name="demandDetailList">需求明细列表</param>
        /// <param name="dicSupply">供给字典</param>
        /// <param name="kittingManager">供给需求管理器</param>
        public virtual void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            // Stored before the loop because the protected helpers read the pools and the id
            // helper from this property, not from a parameter.
            this.KittingManager = kittingManager;

            //产品受订件的结构驱动处理
            foreach (var demandDetail in demandDetailList)
            {
                // The parent demand is fetched from the demand pool by the detail's demand key and
                // passed along with the detail.
                var demand = this.KittingManager.DemandPool.GetDemandInfo(demandDetail.GetDemandKey());
                // A detail that fails the check is skipped, and the loop goes on with the next
                // one.
                if (!this.CanAssign(demand, demandDetail))
                    continue;

                this.AssignItemToSupplyInfo(demand, demandDetail);
            }
        }

        /// <summary>
        /// 判断是否可进行分配
        /// </summary>
        /// <param name="demand">父项需求</param>
        /// <param name="demandDetail">子项需求</param>
        /// <returns></returns>
        protected virtual bool CanAssign(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            // A detail with nothing remaining has nothing to replenish.
            if (demandDetail.RemainQty == decimal.Zero)
                return false;
            //分配
            if (demandDetail.ItemSourceType != CYVIVO.Items.ItemSourceType.MANUFACTURE && demandDetail.ItemSourceType != CYVIVO.Items.ItemSourceType.PLAN_ORDER)
            {
                // Only MANUFACTURE and PLAN_ORDER items qualify; any other source type is left
                // unassigned here.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将剩余数量分配给物料
        /// </summary>
        /// <param name="demand">父项需求</param>
        /// <param name="demandDetail">子项需求</param>
        /// <returns></returns>
        protected virtual void AssignItemToSupplyInfo(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            // The whole remaining quantity is taken at once: with RemainQty 7, the new supply gets
            // 7 available and 7 assigned, and the detail's AssignQty rises by 7.
            decimal requireQty = demandDetail.RemainQty;
            // Repeats the zero guard so the method creates no empty supply even when called
            // without CanAssign.
            if (requireQty == decimal.Zero)
                return;

            // The supply is created before the detail is marked, because the relation registered
            // below needs both.
            var supplyInfo = this.CreateReplenishSupplyInfo(demand, demandDetail, requireQty);

            //将此需求分配标记
            demandDetail.AssignQty += requireQty;
            // The mode is OR-ed in, so flags already set on this detail by earlier assignments are
            // kept.
            demandDetail.AssignMode |= this.CurrAssignMode;
            demandDetail.AssignMarking = true;

            //添加此补货供给至供给池
            this.KittingManager.SupplyPool.AddSupplyInfo(supplyInfo);
            //添加分配关系至分配关系池
            this.KittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, demandDetail, supplyInfo,
                            requireQty, requireQty, this.CurrAssignMode, false);
        }

        /// <summary>
        /// 创建产品补货供给
        /// </summary>
        /// <param name="demand">需求</param>
        /// <param name="demandDetail">需求明细</param>
        /// <param name="requireQty">需求数量</param>
        /// <returns></returns>
        protected virtual SupplyInfo CreateReplenishSupplyInfo(DemandInfo demand, DemandDetailInfo demandDetail, decimal requireQty)
        {
            var supplyInfo = new SupplyInfo(isPreAssign: true);
            // Each supply draws a new id from the manager's id helper, keyed by the
            // MrpAssignSupply type.
            supplyInfo.SupplyId = this.KittingManager.GenerateIdHelper.GetNewId<MrpAssignSupply>();
            supplyInfo.SupplyType = this.SupplyType;
            // The product BOM id is copied only for product-advice supplies; a subclass with
            // another SupplyType leaves it unset.
            if (this.SupplyType == SupplySourceType.ProductAdvice)
            {
                supplyInfo.ProductBomId = demandDetail.ProductBomId;
            }
            supplyInfo.ItemId = demandDetail.ItemId;
            supplyInfo.ItemCode = demandDetail.ItemCode;
            supplyInfo.ItemName = demandDetail.ItemName;
            //超发建议使用需求时间
            supplyInfo.SupplyDate = demand.RequireStartDate;
            // Available and assigned quantities both equal the demand, so this single relation
            // uses the supply up completely; its date is the parent demand's start date.
            supplyInfo.AvailableQty = requireQty;
            supplyInfo.Priority = 100;
            supplyInfo.AssignQty = requireQty;

            //物料扩展属性编码与名称
            supplyInfo.ItemExtProp = demandDetail.ItemExtProp;
            supplyInfo.ItemExtPropName = demandDetail.ItemExtPropName;
            // The supply's property list gets one entry per detail property, each produced by that
            // property's Copy.
            foreach (var detailProperty in demandDetail.PropertyInfoList)
            {
                var itemProperty = detailProperty.Copy();
                supplyInfo.PropertyInfoList.Add(itemProperty);
            }
            return supplyInfo;
        }
    }
}
