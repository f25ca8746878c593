using System.Collections.Generic;
using CYVIVO.EventMessages.WMS.Shipment.Data;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 内包装计划对外接口
    /// </summary>
    public interface IInterPackingPlan
    {
        /// <summary>根据发货计划生成内包装计划</summary>
        void CreateInterPackingPlans(List<CreateInterPackingPlanData> datas);

        /// <summary>更新物料包装规格</summary>
        void UpdateItemPackingSpec(CreateShipmentPackingData data);

        /// <summary>校验发货计划的内包装状态</summary>
        bool ValidateInterPackingState(List<double> planIds);
    }
}
