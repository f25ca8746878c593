/*
 * Builds a first-inspection bill from a FirstInspBillEvent and saves it. GenerateFirstInspBill
 * first runs CreateInspBill, which copies the event fields, loads the work order and looks up an
 * inspection mode through a catalog keyed by the work order's type. It then runs ValidationBill,
 * which rejects a bill with no inspection mode, and only then saves. Numbering and lookups come
 * from other controllers resolved from AppRuntime.Service.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Common;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Defects.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.Items.Items;
using CYVIVO.PQC.Common;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using CYVIVO.Utils;
using System;
using System.Linq;
using System.Text;


namespace CYVIVO.PQC.FirstInspBills.InspBarcodes
{
    /// <summary>
    /// 首检控制类
    /// </summary>
    public class FirstInspController : DomainController, ICreateFirstInspBill
    {
        #region ICreateFirstInspBill 接口
        /// <summary>
        /// Catalog type under which the work-order-type label is looked up to find the inspection
        /// mode name.
        /// </summary>
        private const string CatalogType = "WO_INSP_MODE";


        /// <summary>
        /// 生成首检单
        /// </summary>
        /// <param name="billEvent"></param>
        public void GenerateFirstInspBill(FirstInspBillEvent billEvent)
        {
            var bill = CreateInspBill(billEvent);
            // Runs before saving, so a bill whose inspection mode could not be resolved is never
            // persisted.
            ValidationBill(bill);
            RF.Save(bill);
        }

        /// <summary>
        /// 对单据的必要信息进行校验
        /// </summary>
        /// <param name="bill"></param>
        /// <exception cref="ValidationException"></exception>
        private void ValidationBill(FirstInspBill bill)
        {
            if (bill.InspectionMode == null)
            {
                throw new ValidationException("无法找到检验方式".L10N());
            }
        }


        private FirstInspBill CreateInspBill(FirstInspBillEvent billEvent)
        {
            var bill = new FirstInspBill();
            bill.No = AppRuntime.Service.Resolve<FirstInspBillController>().GetFirstInspBillNo();
            bill.WorkOrderId = billEvent.WorkOrderId;
            var workOrder = RF.GetById<WorkOrder>(billEvent.WorkOrderId);
            if (workOrder == null)
            {
                throw new EntityNotFoundException(typeof(WorkOrder), billEvent.WorkOrderId);
            }

            var catalog = AppRuntime.Service.Resolve<CatalogController>().GetCatalog(CatalogType,workOrder.Type.EnumToLabel());
            // If no catalog entry matches this work order type, InspectionMode stays null and
            // ValidationBill later throws.
            if (catalog != null)
            {
                bill.InspectionMode = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionMode(catalog.Name);
            }

            bill.ItemId = billEvent.ItemId;
            bill.Qty = billEvent.Qty;
            bill.WorkShopId = billEvent.ShopId;
            bill.LineId = billEvent.ResourceId;
            bill.WorkGroupId = billEvent.WorkGroupId;
            bill.CreateDate = billEvent.CollectionDate;
            bill.InspLogId = billEvent.InspLogId;
            bill.ReceiveRecordNo = billEvent.InspNo;
            // ProcessIds is set only for a non-empty list; otherwise it keeps its default.
            if (billEvent.ProcessIdList.IsNotEmpty())
                bill.ProcessIds = string.Join(",", billEvent.ProcessIdList);
            StringBuilder content = new StringBuilder();
            foreach (var item in billEvent.Barcodes)
            {
                content.Append(item + ",");
            }
            // Each barcode gets a trailing comma and Trim strips commas at both ends: ["A","B"]
            // gives "A,B," and then "A,B"; no barcodes give an empty string.
            bill.FirstInspBillBarcodes = content.ToString().Trim(',');
            bill.InspectionStatus = InspectionStatus.Done;
            bill.FactoryId = billEvent.FactoryId;

            return bill;
        }


        #endregion ICreateFirstInspBill 接口

    }
}
