/*
 * Creates and saves mixed batch records, and checks whether one exists for a product and on-hand
 * lot.
 */
using System;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.MixedBatch
{
    /// <summary>
    /// 混批记录控制器
    /// </summary>
    public class MixedBatchRecordController : DomainController
    {
        /// <summary>
        /// 添加混批记录
        /// </summary>
        public virtual MixedBatchRecord AddMixedBatchRecord(double productId, double workOrderId, string onhandLot, string lot, string colorMother, string mixedBatchNo, bool isInspection = false)
        {
            var record = new MixedBatchRecord
            {
                ProductId = productId,
                WorkOrderId = workOrderId,
                OnhandLot = onhandLot,
                Lot = lot,
                ColorMother = colorMother,
                MixedBatchNo = mixedBatchNo,
                IsInspection = isInspection,
            };
            // Saves at once and returns the same object. This method does not call
            // IsMixedBatchRecordExist, so repeated calls with the same product and lot add further
            // rows.
            RF.Save(record);
            return record;
        }

        /// <summary>
        /// 产品+库存批次是否已有混批记录
        /// </summary>
        public virtual bool IsMixedBatchRecordExist(double productId, string onhandLot)
        {
            // Counts every matching row, so any count above zero returns true.
            return Query<MixedBatchRecord>().Where(p => p.ProductId == productId && p.OnhandLot == onhandLot).Count() > 0;
        }
    }
}
