/*
 * Gives no-op defaults for both UpdateMaterialBillDetail overloads, which differ only by the lot
 * string; neither changes anything.
 */
namespace CYVIVO.EventMessages.MES.MaterialBills
{
    public class DefaultIMaterialBillInterface : IMaterialBillInterface
    {
        public void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, string Lot, double OnhandMoveId)
        {
        }

        public void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, double OnhandMoveId)
        {
        }
    }
}
