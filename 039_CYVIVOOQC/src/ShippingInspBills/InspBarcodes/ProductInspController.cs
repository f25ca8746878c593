/*
 * Turns an inspection bill event into a saved finished-product inspection bill plus its
 * serial-number rows. GenerateShippingBill runs CreateInspBill, which loads the work order, picks
 * the inspection mode from a catalog keyed by work order type and fills the bill. It then runs
 * ValidationBill and CreateShippingBillBarcodes, and saves the bill before the barcodes. Because
 * the bill id is generated in memory before either save, barcode rows can point to it in advance.
 */
using System.Collections.Generic;
using CYVIVO.CSM.Customers;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.OQC.Common;
using CYVIVO.Resources.WipResources;
using CYVIVO.Utils;

namespace CYVIVO.OQC.ShippingInspBills.InspBarcodes
{
    using CYVIVO.Common.Catalogs;
    using CYVIVO.Core.WorkOrders;
    using CYVIVO.QMS.Common;

    public partial class ProductInspController : DomainController, ICreateShippingBill
    {
        /// <summary>
        /// 工单生产类型对应的检验方式分类
        /// </summary>
        private const string CatalogType = "WO_INSP_MODE";

        /// <summary>
        /// 产生检验单
        /// </summary>
        /// <param name="billEvent">检验单事件</param>
        /// <returns></returns>
        public virtual string GenerateShippingBill(InspBillEvent billEvent)
        {
            //创建检验单
            ShippingInspBill bill = CreateInspBill(billEvent);
            //数据校验
            ValidationBill(bill);
            //创建SN单号
            EntityList<ShippingBillBarcode> billBarcodes = CreateShippingBillBarcodes(billEvent.Barcodes, bill.Id);

            // ValidationBill has already thrown by this point if no inspection mode was found, so
            // nothing is saved for a rejected bill. The bill is saved before the barcode rows that
            // carry its Id.
            RepositoryFactory.Save(bill);
            RepositoryFactory.Save(billBarcodes);
            return bill.No;
        }

        /// <summary>
        /// 创建检验单
        /// </summary>
        /// <param name="billEvent">检验单事件</param>
        /// <returns></returns>
        public virtual ShippingInspBill CreateInspBill(InspBillEvent billEvent)
        {
            ShippingInspBill bill = new ShippingInspBill();
            // A missing work order stops creation with EntityNotFoundException naming the
            // requested id.
            WorkOrder workOrder = RF.GetById<WorkOrder>(billEvent.WorkOrderId);

            if (workOrder == null)
                throw new EntityNotFoundException(typeof(WorkOrder), billEvent.WorkOrderId);

            // The catalog is looked up under WO_INSP_MODE by the label of the work order type. If
            // none exists, InspectionMode stays null and ValidationBill rejects the bill.
            var catalog = AppRuntime.Service.Resolve<CatalogController>().GetCatalog(CatalogType, workOrder.Type.EnumToLabel());

            if (catalog != null)
                bill.InspectionMode = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionMode(catalog.Name);

            bill.InspectionStatus = InspectionStatus.NoInspection;
            bill.WorkOrderId = billEvent.WorkOrderId;
            bill.Qty = billEvent.Qty;
            bill.ProductDate = billEvent.CollectionDate; //生产日期
            bill.EnterpriseId = billEvent.ShopId;
            bill.ResourceId = billEvent.ResourceId;
            bill.ItemId = billEvent.ProductId;
            bill.BatchNo = billEvent.BatchNo;
            bill.InspLogId = billEvent.InspLogId;
            bill.ReceiveRecordNo = billEvent.InspNo;
            bill.FactoryId = billEvent.FactoryId;
            // The number is requested only after all other fields are filled, since the controller
            // receives the whole bill.
            bill.No = AppRuntime.Service.Resolve<ShippingInspBillController>().GetShipInspBillNo(bill);
            // Generating the id before saving lets GenerateShippingBill pass bill.Id to the
            // barcode rows.
            bill.GenerateId();

            return bill;
        }

        /// <summary>
        /// 获取成品检验单SN明细表
        /// </summary>
        /// <param name="barcodes">条码信息</param>
        /// <param name="billId">检验单Id</param>
        /// <returns></returns>
        protected virtual EntityList<ShippingBillBarcode> CreateShippingBillBarcodes(List<ProductBarcodeInfo> barcodes, double billId)
        {
            EntityList<ShippingBillBarcode> billBarcodes = new EntityList<ShippingBillBarcode>();

            // Adds one row per incoming barcode, in input order. A quantity of 0 is stored as
            // null, so Qty 0 gives null and Qty 5 gives 5.
            barcodes.ForEach(
                barcode => billBarcodes.Add(new ShippingBillBarcode
                {
                    Barcode = barcode.SN,
                    Qty = barcode.Qty == 0 ? default(decimal?) : barcode.Qty,
                    BillId = billId
                }));

            return billBarcodes;
        }

        /// <summary>
        /// 验证检验单
        /// </summary>
        /// <param name="bill"></param>
        protected virtual void ValidationBill(ShippingInspBill bill)
        {
            if (bill.InspectionMode == null)
                throw new ValidationException("无法找到检验方式".L10N());
        }
    }
}
