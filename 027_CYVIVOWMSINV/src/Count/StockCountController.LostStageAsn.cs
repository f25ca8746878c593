/*
 * Builds and inserts a receiving ASN for a lost-stage stock count. Each count line with a positive
 * difference becomes an ASN line received at the warehouse's stage location, using the item's
 * default package rule and that rule's master detail. The ASN is inserted first. A working-hour
 * record is then created against the ASN number and the number of the source count plan.
 */
using System.Linq;
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Items;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Rbac;
using Newtonsoft.Json;
using CYVIVO;
using System.Data.SqlClient;
using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Recheck.Common;
using OrderType = CYVIVO.Core.Enums.OrderType;


namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
	/// Controller class for StockCountController.
	/// </summary>
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// Does nothing unless CountType is LostStage; Bill.Warehouse and Bill.CreateById must then
        /// be set, and CreateById.Value throws if it has no value.
        /// </summary>
        private void CreateLostStageAdjustmentAsn(StockCount Bill)
        {
            if(Bill.CountType == CountType.LostStage)
            {
                // The stage location is looked up once and reused as the receive location of every
                // ASN line.
                var slStage = this.locaCtl.GetStageOfWarehouse(Bill.Warehouse.Id, null, true, false);
                var asn = new Asn
                {
                    Category = AsnCategory.Normal,
                    AsnType = AsnType.WMS,
                    Remark = Bill.Remark,
                    OrderNo = Bill.No,
                    AsnDetailList = new HashList<AsnDetail>()
                };

                int lineNo = 1;
                // Lines with rule NoAdjustment, or with a difference that is null, 0 or negative,
                // are skipped; a difference of 3 passes.
                Bill.StockCountDetailList.Where(p => p.DiffCountStockRule != DiffCountStockRule.NoAdjustment && p.DiffCountQty.HasValue && p.DiffCountQty > 0).ForEach(p =>
                {
                    // A missing default rule or master detail throws ValidationException with the
                    // item code, which stops before InsertAsn runs.
                    var packRule = this.packCtl.GetDefaultItemPackageRuleByItemId(p.ItemId);
                    if (packRule == null)
                        throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(new object[] { p.Item.Code }));
                    var masterPackRul = this.packCtl.GetMasterItemPackageRuleDetail(packRule.Id);
                    if (masterPackRul == null)
                        throw new ValidationException("物料【{0}】需要配置包装规则".L10nFormat(new object[] { p.Item.Code }));
                    var asnDetail = new AsnDetail();
                    asnDetail.LineNo = (++lineNo).ToString();
                    asnDetail.OrderNo = Bill.No;
                    asnDetail.ReceiveStorageLocation = slStage;
                    asnDetail.ItemId = p.ItemId;
                    asnDetail.Lot = BaseAsnDetail.LotProperty.Name;
                    asnDetail.ItemPackageRuleId = packRule.Id;
                    asnDetail.ItemPackageRuleDetailId = masterPackRul.Id;
                    // Expected and actual quantity both take the difference, so a difference of 5
                    // gives 5 and 5.
                    asnDetail.ExpectQty = p.DiffCountQty.Value;
                    asnDetail.ActualQty = p.DiffCountQty.Value;
                    asnDetail.AsnState = AsnState.Created;
                    asnDetail.Lpn = p.Lpn;
                    asnDetail.ItemExtProp = p.ItemExtProp;
                    asnDetail.ItemExtPropName = p.ItemExtPropName;
                    asn.AsnDetailList.Add(asnDetail);
                });
                this.asnCtl.InsertAsn(asn);

                //获取来源单据Code
                string srcBillCode = "";
                // The location count plan takes precedence when both plans are set; with neither,
                // the source code stays empty.
                if (Bill.LocationCountPlan != null)
                {
                    srcBillCode = Bill.LocationCountPlan.No;
                }
                else if (Bill.ItemCountPlan != null)
                {
                    srcBillCode = Bill.ItemCountPlan.No;
                }

                //创建工时记录
                if (asn != null && asn.AsnDetailList != null && asn.AsnDetailList.Count > 0)
                {
                    //创建工时
                    CreateWorkingHour(OrderType.InStoreTask, asn.No, Bill.Warehouse.Id, Bill.CreateById.Value, srcBillCode, ref asn);
                }
            }
        }

    }
}
