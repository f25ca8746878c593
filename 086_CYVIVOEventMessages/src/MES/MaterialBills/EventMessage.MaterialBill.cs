using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.MaterialBills
{
    /// <summary>
    /// The two overloads differ only by the Lot argument; the overload with a lot is used for raw
    /// materials.
    /// </summary>
    [Service(FallbackType = typeof(DefaultIMaterialBillInterface))]
    public interface IMaterialBillInterface
    {
        /// <summary>
        /// 更新领料单明细（原材料）
        /// </summary>
        void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, string Lot, double OnhandMoveId);

        /// <summary>
        /// 更新领料单明细（除原材料）
        /// </summary>
        void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, double OnhandMoveId);
    }
}
