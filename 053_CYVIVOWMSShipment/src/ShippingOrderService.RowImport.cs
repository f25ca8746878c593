/*
 * Builds shipping order detail lines and allocation rows from imported on-hand stock rows and
 * saves both in one WMS transaction, pairing models, details and allocations by list position.
 */
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.WMS.Shipment.ViewModels;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService
    {
        /// <summary>
        /// 维护出库单明细和分配表数据（按行导入）：每行库存建一行明细（指定库位、批次，数量为导入数量），
        /// 每行的分配对应它自己的明细
        /// </summary>
        public virtual void SaveSoDtlAndSoAssignData2(ShippingOrder so, List<SelectOnhandViewModel> models)
        {
            using (var transaction = DbAccesserFactory.TransactionScope("WMS"))
            {
                var soDb = RF.GetById<ShippingOrder>(so.Id);
                var soDtls = CreateSoDtlDataByOnhand(soDb, models, false);
                // Pairs by index and stops at the shorter list, so with 3 details and 2 models the
                // third detail keeps its created quantity.
                for (var i = 0; i < soDtls.Count && i < models.Count; i++)
                {
                    if (models[i].ExpectQty.HasValue) soDtls[i].ExpectQty = models[i].ExpectQty.Value;
                }
                if (soDtls.Any()) RF.Save(soDtls);

                var soAssigns = CreateSoAssignData(soDb, models, soDtls, false);
                // Details are saved first so their ids exist here, and allocation i is linked to
                // detail i.
                for (var i = 0; i < soAssigns.Count && i < soDtls.Count; i++)
                {
                    soAssigns[i].ShippingOrderDetailId = soDtls[i].Id;
                }
                if (soAssigns.Any()) RF.Save(soAssigns);
                transaction.Complete();
            }
        }
    }
}
