/*
 * Imports the rows of an Excel sheet as lines of an existing work-order feed shipping order.
 * CreaetColumnValid registers type checks for the four columns in ColumnNameList.
 * ProcessBusinessDataHandle then reads each row by column position, loads the parent order and
 * fetches work-order on-hand stock for that order's warehouse, shipper and work order. Each item,
 * lot and production-lot key must be unique in the sheet and must match exactly one stock record.
 * The matched records carry the sheet's quantity and are passed to the shipping order service,
 * which validates them and then saves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Shipment.WorkFeedSO;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Packages;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.Common;

namespace CYVIVO.WMS.Shipment.Shipment.ImportHandles
{
    /// <summary>
    /// 上料子表导入
    /// </summary>
    [Service(ServiceLifeStyle = ServiceLifeStyle.Transient, FallbackType = typeof(FeedSODetailImportHandle))]
    public class FeedSODetailImportHandle : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Filled by CreaetColumnValid and keyed by the column names; it stays null until that
        /// method runs.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Builds a new dictionary on each call, so a second call does not fail on duplicate keys,
        /// and returns the handle itself so the call can be chained. Keys are taken from
        /// ColumnNameList by position, so the list must keep its four entries in this order.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.String, true, true));
            // Only the quantity column is checked as a decimal. ProcessBusinessDataHandle still
            // reads it back as a string and converts it with Convert.ToDecimal.
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.Decimal, true, true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.String, true, true));
            // The production-lot column is the only one registered with false as the second
            // argument.
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(CYVIVO.Common.ImportHelper.ImportDataType.String, false, true));
            return this;
        }

        /// <summary>
        /// 列名
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string> {
            "物料编码",
            "订货数",
            "指定批次号",
            "生产批次"
        };

        /// <summary>
        /// The class holds only lists and a dictionary, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch returns at once. So does any batch in which a row already has text in
            // the import message column, which means one flagged row stops every row in the call.
            if (drs.Length == 0)
                return;
            //判断是否验证过
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;
            // The projection is deferred, so it is evaluated again by each loop below and by the
            // nested Where inside them. Values are located by their position in ColumnNameList.
            var vList = drs.Select(g => new
            {
                ItemCode = g.Field<string>(ColIndex("物料编码")),
                ExpectQty = g.Field<string>(ColIndex("订货数")),
                LotCode = g.Field<string>(ColIndex("指定批次号")),
                LotAtt04 = g.Field<string>(ColIndex("生产批次")),
                mainDataItem = g
            });
            // The parent id is read from the first row only, so all rows in one call are treated
            // as belonging to one order. A non-numeric id leaves parId at 0.
            var parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            var parId = 0.0;
            double.TryParse(parentId, out parId);
            var shippOrder = RF.GetById<ShippingOrder>(parId, new EagerLoadOptions().LoadWithViewProperty());
            if (shippOrder == null)
            {
                throw new ValidationException("获取工单发料主表信息失败".L10N());
            }
            //查询库存
            var seletCriteria = new SelectOnhandWoCritreia()
            {
                WarehouseId = shippOrder.ShippingWareHouseId,
                ShipperCode = shippOrder.ShipperCode,
                WorkOrderId = shippOrder.WorkOrderId
            };
            var onhandlist = AppRuntime.Service.Resolve<ShippingOrderController>().GetSelectOnhandWoViewModelsIm(seletCriteria);
            if (onhandlist == null)
            {
                throw new ValidationException("没有工单库存信息".L10N());
            }

            foreach (var mainDataItem in vList)
            {
                // The count includes the current row itself, so more than one match means the
                // sheet repeats the key. Example: two rows that both have item A, lot L1 and
                // production lot P1 give a count of 2, and the import throws.
                var seletOnhandWo = vList.Where(p => p.ItemCode == mainDataItem.ItemCode && p.LotCode == mainDataItem.LotCode
                && p.LotAtt04 == mainDataItem.LotAtt04).ToList();
                //物料（序列号）、批号、数量，每个应该只存在一笔
                if (seletOnhandWo.Count > 1)
                {
                    throw new ValidationException("Excel中物料编号(" + mainDataItem.ItemCode + ")+指定批次(" + mainDataItem.LotCode + ")+生产批次(" + mainDataItem.LotAtt04 + ")存在多笔数据，请检查");
                }
                // The same key must pick out exactly one on-hand record; two matches and zero
                // matches each stop the import. This loop checks every row before any view model
                // is built, so one failing row stops the whole batch.
                var onhands = onhandlist.Where(p => p.ItemCode == mainDataItem.ItemCode && p.LotCode == mainDataItem.LotCode
                && p.LotAtt04 == mainDataItem.LotAtt04).ToList(); ;
                if (onhands.Count > 1)
                {
                    throw new ValidationException("批次和标签库存根据物料编号(" + mainDataItem.ItemCode + ")+指定批次(" + mainDataItem.LotCode + ")+生产批次(" + mainDataItem.LotAtt04 + ")存在多笔数据，请检查");
                }
                if (onhands.Count == 0)
                {
                    throw new ValidationException("根据物料编号(" + mainDataItem.ItemCode + ")+指定批次(" + mainDataItem.LotCode + ")+生产批次(" + mainDataItem.LotAtt04 + ")未查到数据，请检查".L10N());
                }
            }
            var selectOnhands = new List<SelectOnhandViewModel>();
            foreach (var mainDataItem in vList)
            {
                // FirstOrDefault cannot return null here, because the loop above has already
                // required exactly one match for every row.
                var mOnhand = onhandlist.Where(p => p.ItemCode == mainDataItem.ItemCode && p.LotCode == mainDataItem.LotCode
                && p.LotAtt04 == mainDataItem.LotAtt04).FirstOrDefault();
                // Every stock field is copied from the matched record. Only ExpectQty comes from
                // the sheet, converted from its string form, so a value Convert.ToDecimal cannot
                // parse throws here.
                var mAdd = new SelectOnhandViewModel
                {
                    AvailableQty = mOnhand.AvailableQty,
                    ItemId = mOnhand.ItemId,
                    ItemCode = mOnhand.ItemCode,
                    ItemName = mOnhand.ItemName,
                    ItemExtProp = mOnhand.ItemExtProp,
                    ItemExtPropName = mOnhand.ItemExtPropName,
                    ItemUnitName = mOnhand.ItemUnitName,
                    StorageLocationId = mOnhand.StorageLocationId, //储位
                    LocCode = mOnhand.LocCode, //储位编码
                    Lpn = mOnhand.Lpn,
                    LotId = mOnhand.LotId,
                    LotCode = mOnhand.LotCode,
                    OnhandState = mOnhand.OnhandState,
                    StorerCode = mOnhand.StorerCode,
                    ProjectNo = mOnhand.ProjectNo,
                    TaskNo = mOnhand.TaskNo,
                    LotAtt01 = mOnhand.LotAtt01,
                    LotAtt02 = mOnhand.LotAtt02,
                    LotAtt03 = mOnhand.LotAtt03,
                    LotAtt04 = mOnhand.LotAtt04,
                    LotAtt05 = mOnhand.LotAtt05,
                    Qty = mOnhand.Qty,
                    AllottedQty = mOnhand.AllottedQty,
                    FreezingQty = mOnhand.FreezingQty,
                    CreateBy = mOnhand.CreateBy,
                    CreateDate = mOnhand.CreateDate,
                    UpdateBy = mOnhand.UpdateBy,
                    UpdateDate = mOnhand.UpdateDate,
                    OnhandId = mOnhand.OnhandId,
                    WoBomQty = mOnhand.WoBomQty,
                    ReservationNo = mOnhand.ReservationNo,
                    ReservationLineNo = mOnhand.ReservationLineNo,
                    IssuedQty = mOnhand.IssuedQty,
                    ExpectQty = Convert.ToDecimal(mainDataItem.ExpectQty)
                };
                selectOnhands.Add(mAdd);
            }
            var shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            // Both calls receive the loaded order and the whole batch. Validation comes first, so
            // the save is reached only if validation returns normally.
            shippingOrderService.ValidationSelectOnhand(shippOrder, selectOnhands);
            shippingOrderService.SaveSoDtlAndSoAssignData2(shippOrder, selectOnhands);
        }
        /// <summary>
        /// 列坐标
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList, and the DataRow lookup that
            // uses this index rejects -1. Names passed here must therefore match the list exactly.
            return ColumnNameList.IndexOf(columnName);
        }

    }
}
