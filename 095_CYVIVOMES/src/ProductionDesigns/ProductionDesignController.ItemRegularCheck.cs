/*
 * Checks that work order lines agree with their sale orders. It loads the production volumes the
 * lines point to, then finds for each line the sale order detail matching that volume's contract
 * number and the work order's sale order line number. A ValidationException is thrown when that
 * detail's item has MrpPerson "A02" and the work order's product code differs from the detail's
 * item code.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.SO;
using CYVIVO.SO.SaleOrders;

namespace CYVIVO.MES.ProductionDesigns
{
    public partial class ProductionDesignController : DomainController
    {
        /// <summary>
        /// 检查料号是否规格一致，加其中一条规格为A02的工单是否与订单料号一致
        /// </summary>
        /// <param name="list"></param>
        public virtual void CheckItemRegular(EntityList<ProductionWorkOrderDtl> list)
        {
            // Distinct means a volume shared by many lines is fetched only once.
            var prodVolumeDtlIds = list.Select(p => p.ProductionVolumeId).Distinct().ToList();

            var volumeList = prodVolumeDtlIds.SplitContains(splitIds =>
            {
                return base.Query<ProductionVolume>().Where(p => splitIds.Contains(p.Id)).LoadWithViewProperty().ToList();
            });
            // Each line is checked against the contract number of its own volume. With no volume
            // found, no line is checked.
            var volume = volumeList.FirstOrDefault();
            if (volume != null)
            {
                foreach (var item in list)
                {
                    var itemVolume = volumeList.FirstOrDefault(p => object.Equals(p.Id, item.ProductionVolumeId));
                    if (itemVolume == null) continue;
                    // This runs one query per line, and only the first matching detail is used.
                    var saleOrderDetail = base.Query<SaleOrderDetail>().Where(p => p.SaleOrder.Code == itemVolume.ContractNoView && p.LineNo == item.WorkOrder.SaleOrderLineNo).LoadWithViewProperty().FirstOrDefault();
                    // When no detail or item is found, the value here is null and never equals
                    // "A02", so the line passes unchecked.
                    if (saleOrderDetail?.Item?.MrpPerson == "A02")
                    {
                        if (item.WorkOrder?.Product?.Code != saleOrderDetail?.ItemCode)
                        {
                            throw new ValidationException("工单料号[{0}]和销售订单料号[{1}]不一致，请核对数据。".L10nFormat(item.WorkOrder?.Product?.Code, saleOrderDetail?.ItemCode));
                        }
                    }
                }
            }
        }
    }
}
