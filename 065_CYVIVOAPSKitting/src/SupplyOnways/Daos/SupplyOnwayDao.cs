/*
 * Reads and writes in-transit supply rows, which record quantities expected to arrive from
 * purchase orders. There are three read paths: an item and warehouse filter that eager-loads
 * related entities, a paged criteria search, and projections into SupplyData or SupplyOnwayInfo
 * for planning. UploadAdvicesToOnway turns purchase advices into new in-transit rows and deletes
 * those advices in the same transaction. SyncSupplyOnway replaces the whole table with a given
 * list. The methods share no state beyond the base DAO's query and DB access, so they can be
 * called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;
using CYVIVO.APS.Kitting.SupplyOnways.Models;
using CYVIVO.APS.Common;
using CYVIVO.EventMessages;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.PurchaseAdvices;
using CYVIVO.APS.Kitting.SupplyOnways;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.APS.Kitting.SupplyOnways.Daos
{
    public class SupplyOnwayDao : BaseDao<SupplyOnway>
    {
        /// <summary>
        /// 查询在途料件数据
        /// </summary>
        /// <param name="itemIds">料件ids</param>
        /// <param name="warehouseIds">仓库ids</param>
        public virtual EntityList<SupplyOnway> QueryDatas(List<double> itemIds, List<double> warehouseIds)
        {
            var q = this.Query();
            // A null or empty id list adds no item filter, so every item's rows are returned.
            if (null != itemIds&&itemIds.Count>0)
                q.Where(x => itemIds.Contains(x.ItemId));
            if (null != warehouseIds&&warehouseIds.Count>0)
            {
                // The ids are copied into a nullable list so Contains can be compared against the
                // nullable WarehouseId. Rows with no warehouse are always kept, so warehouseIds
                // [3] returns rows with WarehouseId 3 or null.
                var warehouseIdnull = new List<double?>();
                warehouseIds.ForEach(x => warehouseIdnull.Add(x));
                q.Where(x => warehouseIdnull.Contains(x.WarehouseId) ||null== x.WarehouseId);
            }
            return q.ToList(null, new EagerLoadOptions().LoadWith(SupplyOnway.WarehouseProperty)
                .LoadWith(SupplyOnway.SupplierProperty)
                .LoadWith(SupplyOnway.ItemProperty));
        }


        /// <summary>
        /// 查询在途料件数据
        /// </summary>
        public virtual EntityList<SupplyOnway> QueryDatas(SupplyOnwayCriteria criteria)
        {
            var q = Query();
            if (!criteria.ItemCode.IsNullOrEmpty())
            {
                // The Item join is made only when an item code is given; the code filter is a
                // substring match.
                q.Join<Item>((x, y) => x.ItemId == y.Id);
                q.Where<Item>((x, y) => y.Code.Contains(criteria.ItemCode));
            }
            if (criteria.ItemType.HasValue)
            {
                q.Where(p => p.Item.Type == criteria.ItemType.Value);
            }
            if (!criteria.DocNumber.IsNullOrEmpty())
            {
                q.Where(p => p.DocNumber.Contains(criteria.DocNumber));
            }
            if (!criteria.SpecialNo.IsNullOrEmpty())
            {
                q.Where(p => p.SpecialNo.Contains(criteria.SpecialNo));
            }
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <param name="ids">采购单ids</param>
        public virtual EntityList<SupplyOnway> GetOnWaySupplys(List<double> ids)
        {
            var q = this.Query();
            // A null list applies no filter and returns all rows.
            if (null != ids)
                q.Where(x => ids.Contains(x.Id));
            return q.ToList();
        }

        /// <summary>
        /// 获取在途料件信息
        /// </summary>
        /// <param name="itemIds">料件ids</param>
        public virtual List<SupplyData> GetOnWaySupplyData(List<double> itemIds)
        {
            // SplitContains hands the item ids to the lambda in batches as tmpIds and combines the
            // lists it returns. Only rows with a delivery date and a positive Quantity are taken.
            var result = DataProcessEx.SplitContains(itemIds, tmpIds =>
            {
                return this.Query().Join<Item>((a, b) => a.ItemId == b.Id).Where(p => p.ExpectedDeliveryDate != null && p.Quantity>0 && tmpIds.Contains(p.ItemId))
                        .Select((a, b) => new
                        {
                            OrderId = a.Id,
                            OrderCode = a.DocNumber,
                            LineNo = a.DocLine,
                            ItemId = a.ItemId,
                            ItemCode = b.Code,
                            Qty = a.Quantity - a.AllottedQty,
                            Delivery = a.ExpectedDeliveryDate,
                            ProjectNo = a.SpecialNo,
                            WarehouseId = a.WarehouseId
                        }).ToList(p => new SupplyData(p.OrderId, p.OrderCode, p.LineNo, p.ItemId, p.ItemCode, p.Qty, p.Delivery, p.ProjectNo, p.WarehouseId)).ToList();
            });
                result.ForEach(p => p.SupplyType = DemandSupplyType.OnWaySupply);
            // Rows without a document number get the item code plus a suffix instead, for example
            // "A01" becomes "A01(在途)".
            result.ForEach(p => { if (string.IsNullOrEmpty(p.OrderCode)) p.OrderCode = p.ItemCode + "(在途)"; });
            DateTime tmpTime = DateTime.Now.AddYears(-1);
            // A delivery date more than one year before now is replaced with today's date at
            // midnight. A date 13 months back is reset, while one 11 months back is kept.
            result.Where(p => p.Delivery< tmpTime).ForEach(p=> p.Delivery = DateTime.Now.Date);
            return result;

        }

        /// <summary>
        /// 上传采购建议
        /// </summary>
        /// <param name="adviceIds">采购建议Ids</param>
        public virtual string UploadAdvicesToOnway(List<double> adviceIds)
        {
            try
            {
                // Advice ids that match no row are skipped silently, because only the loaded
                // advices are converted.
                EntityList<PurchaseAdvice> advices = adviceIds.SplitContains(tempAdviceIds => DB.Query<PurchaseAdvice>().Where(p => tempAdviceIds.Contains(p.Id)).ToList());
                EntityList<SupplyOnway> supplyOnways = new EntityList<SupplyOnway>();
                foreach (var advice in advices)
                {
                    var supply = new SupplyOnway();
                    supply.DocNumber = advice.Code;
                    // Each advice becomes a PO-type supply with nothing allotted, its demand
                    // quantity as the in-transit quantity and its proposed arrival date as the
                    // expected delivery.
                    supply.SupplyType = SupplyType.PO;
                    supply.ItemId = advice.ItemId;
                    supply.ItemExtProp = advice.ItemExtProp;
                    supply.ItemExtPropName = advice.ItemExtPropName;
                    supply.SupplierId = advice.SupplierId;
                    supply.AllottedQty = 0;
                    supply.Quantity = advice.DemandQty;
                    supply.ExpectedDeliveryDate = advice.ProposedArrivalDate;
                    supply.SaleOrder = advice.SaleOrder;
                    supplyOnways.Add(supply);
                }
                // The save and the delete share one transaction on the APS common connection.
                // Complete is reached only after both succeed, so a failure in either step leaves
                // the scope uncompleted.
                using (var scope = DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName))
                {
                    ToolController toolController = AppRuntime.Service.Resolve<ToolController>();
                    toolController.CustomBatchSave(supplyOnways, false);
                    // Deletes the uploaded advices in batches of 1000 ids.
                    adviceIds.SplitDataExecute(adviceId => DB.Delete<PurchaseAdvice>().Where(p => adviceId.Contains(p.Id)).Execute(), 1000);
                    scope.Complete();
                    return "全部上传成功"; ;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one while loading advices, is returned as a failure
                // message instead of being thrown.
                return "上传失败!\r\n" + ex.Message;
            }

        }

        /// <summary>
        /// 获取在途料件信息
        /// </summary>
        public List<SupplyOnwayInfo> GetAllSupplyOnwayInfo()
        {

            // Left joins keep rows that have no warehouse or supplier; in the projection, b is the
            // warehouse and c is the supplier, following the join order. Quantity is the full
            // amount here, not reduced by AllottedQty.
            var result = Query().LeftJoin<Warehouse>((a, b) => a.WarehouseId == b.Id)
                .LeftJoin<Supplier>((a, b) => a.SupplierId == b.Id)
                .Where(a => a.Quantity > 0 && a.ExpectedDeliveryDate != null).Select((a, b, c) => new
                {
                    a.Id,
                    a.ItemId,
                    a.ItemExtProp,
                    a.ItemExtPropName,
                    a.ExpectedDeliveryDate,
                    a.Quantity,
                    a.WarehouseId,
                    WarehouseCode = b.Code,
                    a.SupplierId,
                    SupplierCode = c.Code,
                    a.SpecialNo,
                    a.DocNumber,
                    a.DocLine,
                    a.SupplyType
                })
                .ToList<SupplyOnwayInfo>();

            return result;
        }

        /// <summary>
        /// 更新在途数据
        /// </summary>
        public virtual string SyncSupplyOnway(EntityList<SupplyOnway> supplyOnways)
        {
            try
            {
                // Deletes every existing in-transit row and then saves the given list, so after
                // Complete the table holds exactly supplyOnways. An exception returns its message
                // and skips the success text.
                using (var scope = DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName))
                {
                    //清空在途料件
                    DB.Delete<SupplyOnway>().Execute();
                    //保存新数据
                    RepositoryFactory.Save(supplyOnways);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "同步在途物料信息成功！".L10N();
        }


        /// <summary>
        /// 根据销售订单号检查在途是否还有数量
        /// </summary>
        /// <param name="saleNo"></param>
        public virtual bool ExsitSupplyOnWayBySaleNo(string saleNo)
        {
            // Any row with this sale order counts, whatever its Quantity; the method returns true
            // for one or more rows.
            int count = Query().Where(p => p.SaleOrder == saleNo).Count();
            return count > 0;

        }

    }
}
