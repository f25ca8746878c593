/*
 * Appends one receipt (ASN) detail line to the lost-stage ASN being built, from a stock count
 * detail. It looks up the item's package rules, numbers the line from the builder's shared lineNo
 * counter, receives it into slStage, and books the count difference as both expected and actual
 * quantity.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac;
using CYVIVO.EventMessages;
using CYVIVO.WorkFlow;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Core.Items;
using CYVIVO.LES;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 库存盘点控制器
    /// </summary>
    public partial class StockCountController : DomainController
    {
        private sealed partial class LostStageAsnBuilder
        {
            internal void AddAsnDetail(StockCountDetail p)
            {
                // The default rule is needed first because the master rule detail is found from
                // its Id.
                var itemPackageRule = scope.source.packCtl.GetDefaultItemPackageRuleByItemId(p.ItemId);
                // Missing package setup stops the whole ASN build with a validation error naming
                // the item code.
                if (itemPackageRule == null) throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(p.Item.Code));
                var masterItemPackageRule = scope.source.packCtl.GetMasterItemPackageRuleDetail(itemPackageRule.Id);//获取主要包装规则
                if (masterItemPackageRule == null) throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(p.Item.Code));
                // Prefix increment numbers lines in call order: lineNo 3 gives "4".
                // DiffCountQty.Value throws if the difference is null.
                AsnDetail asnDetail = new AsnDetail()
                {
                    LineNo = (++lineNo).ToString(),
                    OrderNo = scope.source.bill.No,
                    ReceiveStorageLocation = slStage,
                    ItemId = p.ItemId,
                    Lot = AsnDetail.LotProperty.Name,
                    ItemPackageRuleId = itemPackageRule.Id,
                    ItemPackageRuleDetailId = masterItemPackageRule.Id,
                    ExpectQty = p.DiffCountQty.Value,
                    ActualQty = p.DiffCountQty.Value,
                    AsnState = AsnState.Normal,
                    Lpn = p.Lpn,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName
                };
                // The detail goes onto the shared asn, so call order sets line order.
                asn.AsnDetailList.Add(asnDetail);
            }
        }
    }
}
