/*
 * Adds an issued quantity to one material bill detail and saves it. The detail is found by its
 * bill's production note and move and by its item. One overload also matches on lot code; the
 * other ignores lot.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.MaterialBills;


namespace CYVIVO.MES.MaterialStocks
{
    public class MaterialBillDetailController : DomainController, IMaterialBillInterface
    {
        /// <summary>
        /// 更新明细
        /// </summary>
        /// <param name="ProductionNoteId">工单Id</param>
        /// <param name="ItemId">物料Id</param>
        /// <param name="Qty">本次发料数量</param>
        public void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, string Lot, double OnhandMoveId)
        {
            // A detail counts as a lot match when it has a lot whose code equals Lot, or when it
            // has no lot at all. If several details match, FirstOrDefault keeps only the first.
            var item = Query<MaterialBillDetail>().Where(m => m.MaterialBill.ProductionNoteId == ProductionNoteId && m.MaterialBill.OnhandMoveId == OnhandMoveId && m.ItemId == ItemId && ((m.LotId != null && m.Lot.Code == Lot) || m.LotId == null)).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (item == null) throw new System.InvalidOperationException("No material bill detail matches the production note, move, item and lot.");
            // Issued quantity accumulates: a detail at 5 that receives Qty 3 is saved with 8.
            item.IssuedQty = item.IssuedQty + Qty;
            RepositoryFactory.Save(item);
        }

        /// <summary>
        /// 更新明细
        /// </summary>
        /// <param name="ProductionNoteId">工单Id</param>
        /// <param name="ItemId">物料Id</param>
        /// <param name="Qty">本次发料数量</param>
        /// <param name="OnhandMoveId">发料搬运单Id</param>
        public void UpdateMaterialBillDetail(double ProductionNoteId, double ItemId, decimal Qty, double OnhandMoveId)
        {
            var item = Query<MaterialBillDetail>().Where(m => m.MaterialBill.ProductionNoteId == ProductionNoteId && m.MaterialBill.OnhandMoveId == OnhandMoveId && m.ItemId == ItemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (item == null) throw new System.InvalidOperationException("No material bill detail matches the production note, move and item.");
            item.IssuedQty = item.IssuedQty + Qty;
            RepositoryFactory.Save(item);
        }
    }
}
