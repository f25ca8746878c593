using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 库存分配/调整对外接口
    /// </summary>
    public interface IAllocate
    {
        /// <summary>根据发货计划生成库存分配单，返回分配单ID</summary>
        List<double> CreateInvAllocateByShipPlan(List<InvAllotParam> allotParams);

        /// <summary>ASN完成后生成库存调整</summary>
        void AsnCreateFinishInventoryAdjust(double asnId);

        /// <summary>发运单完成后生成库存调整</summary>
        void SOCreateFinishInventoryAdjust(double soId);

        /// <summary>校验拣货数量不超过送货明细的样本数</summary>
        void ValiPickSoDetailSampleQty(double asnDeliveryDtlId, decimal qty);

        /// <summary>更新送货明细的样本拣货数</summary>
        void UpdatePickSoDetailSampleQty(List<double?> asnDeliveryDtlIds, int state);
    }
}
