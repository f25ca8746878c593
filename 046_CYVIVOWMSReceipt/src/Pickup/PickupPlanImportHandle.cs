/*
 * Imports delivery plans from spreadsheet rows. CreaetColumnValid builds the per-column type and
 * required rules, keyed by the names in ColumnNameList. ProcessBusinessDataHandle then checks the
 * whole batch: every item code is present, no two rows share item, supplier and arrive date, and
 * every item and supplier exists. It then parses each row into a PickupPlan marked NotSync and
 * hands the list to PickupPlanController.Import in one call. Every check throws
 * ValidationException before Import is reached, so one bad row stops the whole batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// The service is registered as a singleton, so ColumnValidList is instance state shared by
    /// every caller that resolves this service.
    /// </summary>
    [Service(FallbackType = typeof(PickupPlanImportHandle), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class PickupPlanImportHandle : IDisposable, IBusinessImport
    {
        public List<string> ColumnNameList { get; set; } = new List<string>() { "物料编码", "供应商", "送货日期", "到货日期", "送货数量" };
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }


        public IBusinessImport CreaetColumnValid()
        {
            // The keys follow the ColumnNameList order. Only the delivery date column at index 2
            // is optional; the quantity column is typed as BigDecimal.
            ColumnValidList = new Dictionary<string, ValidColumn>()
            {
                {ColumnNameList[0],new ValidColumn( ImportDataType.String,true) },
                {ColumnNameList[1],new ValidColumn( ImportDataType.String,true) },
                {ColumnNameList[2],new ValidColumn( ImportDataType.Date,false) },
                {ColumnNameList[3],new ValidColumn( ImportDataType.Date,true) },
                {ColumnNameList[4],new ValidColumn( ImportDataType.BigDecimal,true) },
            };
            return this;
        }
        public void Dispose()
        {

        }
        /// <summary>
        /// Cells are read by position: 0 is the item code, 1 the supplier name, 2 the delivery
        /// date, 3 the arrive date and 4 the quantity.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            //2、业务验证
            var itemCodeList = drs.Select(t => t[0].ToString()).ToList();
            // An empty batch skips all validation and imports nothing.
            if (itemCodeList.Any())
            {
                if (itemCodeList.Any(t => t.IsNullOrEmpty()))
                {
                    throw new ValidationException($"物料编码不能为空");
                }
                // The key uses the raw arrive-date cell at index 3. For example, two rows with
                // item A, supplier S and equal column-3 values throw.
                drs.GroupBy(t => new { itemCode = t[0].ToString(), supplierName = t[1].ToString(), deliveryDate = t[3] })
                   .ForEach(t =>
                   {
                       if (t.Count() > 1)
                       {
                           throw new ValidationException($"物料[{t.Key.itemCode}]的送货日期有重复，请检查");
                       }
                   });
                // Items are fetched once for the whole batch, and all missing codes are reported
                // together. For example, codes A, B and C with only A and B found reports C.
                var itemList = AppRuntime.Service.Resolve<ItemController>().GetItems(itemCodeList);
                var exitItem = itemList.Select(t => t.Code).ToList();
                var noExit = itemCodeList.Except(exitItem);
                if (noExit.Any())
                {
                    throw new ValidationException($"物料[{string.Join(",", noExit)}]不存在");
                }
                var erp = drs.Select(t => t[1].ToString());
                if (erp.Any(x => x.IsNullOrEmpty()))
                {
                    throw new ValidationException($"供应商编码[{{0}}]不能为空");
                }
                // The supplier column holds names, which are matched against supplier Name rather
                // than a code.
                var supplierList = AppRuntime.Service.Resolve<SupplierController>().GetSuppliersByNames(erp.Distinct().ToList());
                var exitSupplier = supplierList.Select(t => t.Name).ToList();
                var noExitSupplier = erp.Except(exitSupplier);
                if (noExitSupplier.Any())
                {
                    throw new ValidationException($"供应商[{string.Join(",", noExitSupplier)}]不存在");
                }
                var pickupPlanList = new EntityList<PickupPlan>();
                //行处理
                foreach (DataRow row in drs)
                {
                    // An empty delivery-date cell leaves the value null, while a non-empty cell
                    // that fails to parse throws.
                    DateTime? deliveryDate = default;
                    if (row[2].ToString().IsNotEmpty())
                    {
                        if (!DateTime.TryParse(row[2].ToString(), out DateTime time))
                        {
                            throw new ValidationException("送货日期不是有效的格式，请检查");
                        }
                        deliveryDate = time;
                    }
                    if (!DateTime.TryParse(row[3].ToString(), out DateTime arriveDate))
                    {
                        throw new ValidationException("到货日期不是有效的格式，请检查");
                    }
                    // The quantity is parsed as a double and then cast to decimal, so digits
                    // beyond double precision are lost before the cast.
                    if (!double.TryParse(row[4].ToString(), out double qty))
                    {
                        throw new ValidationException("送货数量不是有效的格式，请检查");
                    }
                    // These lookups cannot miss, because the existence checks above already
                    // confirmed every code and name.
                    var item = itemList.FirstOrDefault(t => t.Code == row[0].ToString());
                    var supplier = supplierList.FirstOrDefault(t => t.Name == row[1].ToString());
                    // .Date drops the time of day from both dates.
                    var pickupPlan = new PickupPlan()
                    {
                        ItemId = item.Id,
                        DeliveryDate = deliveryDate == null ? null : deliveryDate.Value.Date,
                        ArriveDate = arriveDate.Date,
                        DeliveryQty = (decimal)qty,
                        ErpSyncStatus = ErpSyncStatus.NotSync,
                        SupplierId = supplier.Id,
                    };
                    pickupPlanList.Add(pickupPlan);
                }
                // Import is called only after every row has parsed, so no partial list is saved by
                // this method.
                AppRuntime.Service.Resolve<PickupPlanController>().Import(pickupPlanList);
            }
        }
    }
}
