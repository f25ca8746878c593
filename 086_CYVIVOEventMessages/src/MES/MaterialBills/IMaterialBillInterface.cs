/*
 * Declares two overloads that edit the material bill details of a production note by item, net
 * quantity and onhand move id. The overloads differ only in whether a Lot string is passed.
 */
using CYVIVO.EventMessages.MES.MaterialBills;
using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.MaterialBills
{
    [Service(FallbackType = typeof(DefaultIMaterialBillInterface))]
    public interface IMaterialBillInterface
    {
        /// <summary>
        /// 编辑用料清单
        /// </summary>
        /// <param name="ProductionNoteId">加工单ID</param>
        /// <param name="ItemId">料品ID</param>
        /// <param name="Qty">净使用量</param>
        /// <param name="Lot">Lot</param>
        /// <param name="OnhandMoveId">实物移动ID</param>
        void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, string Lot, double OnhandMoveId);

        /// <summary>
        /// Use this overload when there is no lot value; its other parameters match the overload
        /// above.
        /// </summary>
        void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, double OnhandMoveId);
    }

}
