/*
 * Serves the blind-receipt API. Each public method gets another controller or service from
 * AppRuntime.Service, checks its input by throwing ValidationException with a localized message,
 * and maps entities into flat result objects for the caller. The lookups cover a shipper's
 * supplier, enabled task and project codes, a new pallet number, item scan flags, purchase-order
 * lines, the lot-attribute layout and serial label data. BlindCollectAsnDetail passes the
 * collected submission to BlindCollectService. The methods keep no state between calls, and none
 * checks that another ran first, so the caller decides the order of the steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Packages;
using CYVIVO.CSM.Common;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Interfaces;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using State = CYVIVO.Domain.State;
using CYVIVO.Resources.Interfaces.Models;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        #region 获取供应商编号

        /// <summary>
        /// 获取供应商编号
        /// </summary>
        /// <param name="shipperCode"></param>
        /// <returns></returns>
        [ApiService("盲收:根据货主获取供应商编号")]
        [return: ApiReturn("盲收：返回供应商编号。参数类型：string")]
        public virtual BaseData GetSupplierByShipper([ApiParameter("货主编号")]string shipperCode)
        {

            #region 业务校验

            // Only the first shipper-type customer that matches the code is used; any further
            // matches are ignored.
            var customer = AppRuntime.Service.Resolve<CustomerController>().GetCustomer(CustomerType.Shipper, shipperCode).FirstOrDefault();
            if (customer == null)
            {
                throw new ValidationException("货主【{0}】不存在系统".L10nFormat(shipperCode));
            }
            // A SupplierId of null and one of 0 both count as unmaintained, so a shipper with no
            // supplier link fails here instead of returning an empty Code and Name.
            if (customer.SupplierId == null || customer.SupplierId == 0)
            {
                throw new ValidationException("请维护货主【{0}】对应供应商".L10nFormat(shipperCode));
            }
            #endregion

            // The supplier code and name come from fields on the customer record itself, not from
            // a separate supplier lookup.
            return new BaseData
            {
                Code = customer.SupplierCode,
                Name = customer.SupplierName
            };

        }

        /// <summary>
        /// 验证任务号
        /// </summary>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        [ApiService("盲收:验证任务号")]
        public virtual void ValidateTaskNoMaintain([ApiParameter("任务号")]string taskNo)
        {
            // A code with no record passes silently. Only an existing record whose state is
            // Disabled is rejected, so enabled codes and unknown codes both return normally.
            var item = Query<TaskNoMaintain>().Where(p => p.Code == taskNo).FirstOrDefault();
            if (item != null && item.State == State.Disabled)
            {
                throw new ValidationException("任务号{0}禁用".L10nFormat(taskNo));
            }
        }

        /// <summary>
        /// 验证项目号
        /// </summary>
        /// <param name="projectNo"></param>
        /// <returns></returns>
        [ApiService("盲收:验证项目号")]
        public virtual void ValidateProjectMaintain([ApiParameter("任务号")]string projectNo)
        {
            // The same rule as for task codes applies: a missing or enabled record passes, and a
            // disabled one throws.
            var item = Query<ProjectMaintain>().Where(p => p.Code == projectNo).FirstOrDefault();
            if (item != null && item.State == State.Disabled)
            {
                throw new ValidationException("任务号{0}禁用".L10nFormat(projectNo));
            }
        }
        #endregion

        #region 获取新托盘号
        /// <summary>
        /// 获取新托盘号
        /// </summary>
        /// <returns></returns>
        [ApiService("盲收:获取新托盘号")]
        [return: ApiReturn("盲收：返回新托盘号。参数类型：string")]
        public virtual string GetNewLpn()
        {

            // Takes the first code from the list that AsnService returns for blind receipt. If
            // that list is empty, the method returns null instead of throwing.
            return AppRuntime.Service.Resolve<AsnService>().GetLpnCode(GetAsn.GetLpn_BlindReceipt).FirstOrDefault();
        }
        #endregion

        #region 获取物料相关信息
        /// <summary>
        /// 获取物料相关信息
        /// </summary>
        /// <param name="asnTypeValue">单据类型</param>
        /// <param name="orderNo">查询编号</param>
        /// <param name="keyword">查询内容</param>
        /// <returns></returns>
        [ApiService("盲收:获取物料相关信息")]
        [return: ApiReturn("盲收：返回物料相关信息。参数类型：ScanItemData")]
        public virtual ScanItemData GetScanItemData([ApiParameter("ASN类型值(必填)")]int asnTypeValue, [ApiParameter("相关单号(必填)")]string orderNo, [ApiParameter("采购订单明细Id")]double? poDetialId, [ApiParameter("物料编号(必填)")]string keyword)
        {
            #region 业务校验

            // The item must exist whatever the document type, so an unknown keyword fails before
            // any purchase-order check.
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(keyword);
            if (item == null)
            {
                throw new ValidationException("物料编号【{0}】不存在于系统".L10nFormat(keyword));
            }
            // GetHashCode on an enum value yields its underlying integer, so this compares the
            // caller's number with AsnType.PO. Other document types skip the order checks.
            if (asnTypeValue == AsnType.PO.GetHashCode())
            {
                var po = AppRuntime.Service.Resolve<PurchaseOrderController>();
                // Two lookups are made so the error can tell the cases apart. This one only asks
                // whether the order, narrowed by the detail id if one is given, has any detail.
                // The second lookup also requires that detail to be for the scanned item.
                var pod = po.GetPurchaseOrderDetail(orderNo, poDetialId);
                if (pod == null)
                {
                    throw new ValidationException("采购订单【{0}】未存在明细数据".L10nFormat(orderNo));
                }
                pod = po.GetPurchaseOrderDetail(orderNo, poDetialId, keyword);
                if (pod == null)
                {
                    throw new ValidationException("采购订单【{0}】不包含物料【{1}】".L10nFormat(orderNo, keyword));
                }
            }
            #endregion
            // Stock flags are fetched for this single item, and the result is read only at index
            // 0.
            var analyzeResult = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(new List<double>() { item.Id });


            var data = new ScanItemData
            {
                PODetailId = poDetialId,
                ItemId = item.Id,
                ItemCode = item.Code,
                ItemName = item.Name,
            };
            // When no stock data comes back, IsSerialNumber and IsBatch keep their default values
            // and SerialQty is never set.
            if (analyzeResult != null && analyzeResult.Count > 0)
            {
                // A null flag counts as false, so only an explicit true marks the item as
                // serial-tracked or batch-managed.
                data.IsSerialNumber = analyzeResult[0].IsSerialNumber.HasValue && analyzeResult[0].IsSerialNumber.Value;
                data.IsBatch = analyzeResult[0].IsBatch.HasValue && analyzeResult[0].IsBatch.Value;
                if (data.IsSerialNumber)
                {
                    // The serial quantity comes from the item's default sequence package-rule
                    // detail. With no such detail, SerialQty stays unset even for a serial item.
                    var itemPackageRuleDetails = AppRuntime.Service.Resolve<PackageController>().GetDefaultSeqPRDetail(new List<double>() { item.Id });

                    if (itemPackageRuleDetails != null && itemPackageRuleDetails.Count > 0)
                    {
                        data.SerialQty = itemPackageRuleDetails[0].Qty;
                    }
                }
            }
            return data;
        }
        #endregion

        #region 采购订单明细

        /// <summary>
        /// 采购订单明细
        /// </summary>
        /// <param name="orderNo">查询编号</param>
        /// <returns></returns>
        [ApiService("盲收:获取PO单明细")]
        [return: ApiReturn("盲收：返回采购订单明细集合。参数类型：POItemData")]
        public virtual List<POItemData> GetPOItemData([ApiParameter("相关单号(必填)")]string orderNo)
        {
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWith(PurchaseOrderDetail.ItemProperty);
            var po = AppRuntime.Service.Resolve<PurchaseOrderController>();
            // Every detail line of the order is returned, including lines whose NotReceiveQty is
            // zero. An order with no lines throws instead of returning an empty list.
            var poList = po.GetPurchaseOrderDetailList(orderNo);
            if (poList.Count == 0)
            {
                throw new ValidationException("采购订单【{0}】没有明细数据".L10nFormat(orderNo));
            }
            var results = new List<POItemData>();
            poList.ForEach(p =>
            {
                results.Add(new POItemData()
                {
                    ItemId = p.ItemId,
                    ItemCode = p.ItemCode,
                    LineNo = p.LineNo,
                    PODtlId = p.Id,
                    NotReceiveQty = p.NotReceiveQty
                });
            });
            return results;
        }
        #endregion

        #region 获取指定物料空的批次信息

        /// <summary>
        /// 获取指定物料空的批次信息
        /// </summary>
        /// <param name="itemId">物料id</param>
        /// <param name="supplierCode">供应商code</param>
        /// <returns></returns>
        [ApiService("盲收:获取指定物料空的批次信息")]
        [return: ApiReturn("盲收：返回指定物料空的批次信息。参数类型：LotData")]
        public virtual LotData GetEmptyLotData([ApiParameter("物料Id(必填)")] double itemId, [ApiParameter("供应商编号(必填)")] string supplierCode, [ApiParameter("生产批次")]string productBatch = "")
        {
            var item = RF.GetById<Item>(itemId, null);
            var result = new LotData();
            result.IsVisibleLotList = new List<InputType>();
            result.LotTextList = new List<string>();
            result.DataTypeList = new List<int>();
            // The lot code is built from the item id and code, the supplier and the optional
            // production batch by the batch program controller.
            result.LotCode = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetBatchProgramCode(itemId, supplierCode, item.Code, productBatch, null);
            var itemBatchProgramDetails = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(itemId);

            // The three lists are filled in one pass, so index i in IsVisibleLotList, LotTextList
            // and DataTypeList always describes the same batch-program detail, and a caller must
            // read them in parallel.
            itemBatchProgramDetails.ForEach(p =>
            {
                result.IsVisibleLotList.Add(p.InputType);
                result.LotTextList.Add(p.Name);
                // GetHashCode on the enum Type gives its integer value, and that integer is what
                // DataTypeList carries.
                result.DataTypeList.Add(p.Type.GetHashCode());
            });
            return result;
        }

        #endregion

        #region 盲收

        /// <summary>
        /// 盲收相关操作
        /// </summary>
        /// <param name="submitData"></param>
        [ApiService("盲收:盲收提交扫描物料信息")]
        public virtual void BlindCollectAsnDetail([ApiParameter("盲收提交的数据")]BlindCollectAsnData submitData)
        {
            // All writing for the blind receipt happens in BlindCollectService.BlindCollectAsn;
            // this endpoint only forwards the submitted data.
            AppRuntime.Service.Resolve<BlindCollectService>().BlindCollectAsn(submitData);
        }
        #endregion

        #region 逐件扫序列号及是否逐件扫描序列号验证

        /// <summary>
        /// 逐件扫序列号及是否逐件扫描序列号验证
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="no"></param>
        /// <returns></returns>
        [ApiService("盲收:获取逐件扫序列号数据")]
        [return: ApiReturn("盲收：返回序列号数据。参数类型：PackingLabelSnData")]

        public virtual PackingLabelSnData GetPackingLabelSnData([ApiParameter("物料编码")] string itemCode, [ApiParameter("条码")] string no)
        {
            var listResult = new PackingLabelSnData();
            #region 获取包装规则

            // With an empty item code, the package-rule block is skipped and only the barcode
            // check and fields below apply. ItemCode, Unit, Qty and the package fields are then
            // left unset.
            if (!itemCode.IsNullOrEmpty())
            {
                var item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);
                if(item==null)
                {
                    throw new ValidationException("物料编码:{0}不存在".L10nFormat(itemCode));
                }
                var iPackageRule = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(item.Id);
                if (iPackageRule == null)
                {
                    throw new ValidationException("物料编码:{0}未维护默认物料包装规则".L10nFormat(itemCode));
                }
                // Only the first sequence detail of the item's default package rule is used, and
                // its Qty becomes the quantity per label.
                var iPRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetSeqItemPackageRuleDetail(new List<double> { iPackageRule.Id }).FirstOrDefault();
                if (iPRuleDetail == null)
                {
                    throw new ValidationException("物料编码:{0}未维护物料包装规则明细是否序列".L10nFormat(itemCode));
                }
                listResult.ItemCode = itemCode;
                listResult.Unit = item.Unit.Name;
                listResult.ItemPackageRuleId = iPackageRule.Id;
                listResult.Lot = string.Empty;
                listResult.PackageUnitId = iPRuleDetail.PackageUnitId;
                listResult.PackageUnitName = iPRuleDetail.PackageUnit.Name;
                listResult.Qty = iPRuleDetail.Qty;
            }
            #endregion

            #region 判断序列号
            // The scanned barcode must be new. Any existing label with that number rejects it,
            // whether or not an item code was given.
            var existingCount = AppRuntime.Service.Resolve<PackingLabelExService>().CheckLabelExists(new List<string>() { no });
            if (existingCount > 0)
                throw new ValidationException("条码:{0}已存在标签表!".L10nFormat(no));
            #endregion

            // The scanned barcode is used as both the label number and the serial number.
            listResult.No = no;
            listResult.Sn = no;
            listResult.IsLabelFlag = false;

            return listResult;

        }

        #endregion 逐件扫序列号及是否逐件扫描序列号验证

        #region 获取采购订单

        /// <summary>
        /// 获取采购订单
        /// </summary>
        /// <param name="supplierId">供应商id</param>
        /// <param name="itemId">物料Id</param>
        /// <param name="keyword">扫描内容</param>
        /// <returns></returns>
        [ApiService("盲收:获取采购订单")]
        [return: ApiReturn("盲收：返回采购订单列表。参数类型：EntityList<BlindPoOrderData>")]
        public virtual List<BlindPoOrderData> GetPurchaseOrderList([ApiParameter("供应商id")] double supplierId, [ApiParameter("物料id")] double itemId, [ApiParameter("扫描内容")] string keyword, [ApiParameter("日期")]string queryDate)
        {
            var results = new List<BlindPoOrderData>();
            // Keeps detail lines that meet all of these: the order belongs to the supplier, its
            // state value is 1, 3 or 4, the line is for the given item, and undelivered quantity
            // remains. The keyword and date filters are applied later, in memory.
            var pPod = Query<PurchaseOrderDetail>().Join<PurchaseOrder>((p, d) => p.PurchaseOrderId == d.Id)
                .Where((p, d) => ((int)d.State == 1 || (int)d.State == 3 || (int)d.State == 4) && d.SupplierId == supplierId && p.ItemId == itemId && p.UnDeliveredQty > 0);
            // View properties are eager-loaded because the mapping below reads Item, Supplier and
            // PackageType from each line.
            var supplierPoList = pPod.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (supplierPoList.Count == 0)
            {
                // An empty query result throws here. The keyword and date filters below can still
                // leave an empty list, and that list is returned without error.
                throw new ValidationException("采购订单查无数据！".L10N());
            }
            #region 组装数据

            supplierPoList.ForEach(p =>
            {
                string strIsStack = null;
                // Comparing with true treats a null IsStack as not stackable, so both false and
                // null give the text for "no".
                if (p.Item.IsStack == true)
                {
                    strIsStack = L10N("是");
                }
                else
                {
                    strIsStack = L10N("否");
                }
                results.Add(new BlindPoOrderData
                {
                    PODtlId = p.EntityId,
                    PONo = p.PONo,
                    LineNo = p.LineNo,
                    ItemCode = p.Item.Code,
                    ItemName = p.Item.Name,
                    UnDeliveredQty = p.UnDeliveredQty,
                    SupplierCode = p.Supplier.Code,
                    SupplierName = p.Supplier.Name,
                    ItemSPQ = p.Item.SPQ,
                    RefPONo = p.RefPONo,
                    Unit = p.Item.Unit.Name,
                    DelDate = p.DelDate,
                    ItemIsStack = strIsStack,
                    ItemLength = p.Item.Length,
                    ItemWidth = p.Item.Width,
                    ItemHeight = p.Item.Height,
                    PackageRuleId = p.PackageRuleId,
                    PONetWeight = p.NetWeight,
                    Remark = p.Remark,
                    POTotalNetWeight = p.TotalNetWeight,
                    PackageRuleName = p.PackageType == null ? string.Empty : p.PackageType.Name
                });
            });
            #endregion

            #region 查询功能

            //keyword
            if (!keyword.IsNullOrEmpty())
            {
                results = results.Where(p => ((p.PONo.IsNullOrEmpty() ? string.Empty : p.PONo) + ":" + p.LineNo).Contains(keyword) || (p.RefPONo.IsNullOrEmpty() ? string.Empty : p.RefPONo).Contains(keyword)).ToList();
            }
            //queryDate
            if (!queryDate.IsNullOrEmpty())
            {
                DateTime qDate;
                // DateTime.TryParse uses the current culture, so the accepted date text depends on
                // the server's culture settings.
                if (!DateTime.TryParse(queryDate, out qDate))
                {
                    throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                }
                // The window runs from midnight of the parsed day up to, but not including, the
                // next midnight. Any time part in queryDate is dropped, and only lines with a
                // delivery date on that calendar day remain.
                results = results.Where(p => p.DelDate >= qDate.Date && p.DelDate < qDate.Date.AddDays(1)).ToList();
            }
            #endregion
            return results;
        }
        #endregion

        #region 创建RID

        /// <summary>
        /// 创建RID
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="receizeQty"></param>
        /// <returns></returns>
        [ApiService("盲收:创建RID")]
        [return: ApiReturn("盲收：返回RID数据列表。参数类型：List<PackingLabelSnData>")]
        public virtual List<PackingLabelSnData> CreateRidForBlindReceipt([ApiParameter("物料编码")]string itemCode, [ApiParameter("收货数量")]decimal receizeQty)
        {
            #region  获取包装规则

            var resutls = new List<PackingLabelSnData>();
            var item = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);
            if (item == null)
                throw new ValidationException("物料编码:{0}不存在".L10nFormat(itemCode));
            var iPackageRule = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(item.Id);
            if (iPackageRule == null)
                throw new ValidationException("物料编码:{0}未维护默认物料包装规则".L10nFormat(itemCode));

            var iPRuleDetail = AppRuntime.Service.Resolve<PackageController>().GetSeqItemPackageRuleDetail(new List<double> { iPackageRule.Id }).FirstOrDefault();
            if (iPRuleDetail == null)
                throw new ValidationException("物料编码:{0}未维护物料包装规则明细是否序列".L10nFormat(itemCode));
            // A per-label quantity of zero or less would stop the loop below from ever ending, so
            // it is rejected before any label number is drawn.
            if (iPRuleDetail.Qty <= 0)
                throw new ValidationException("物料编码:{0}物料包装规则明细数量必须大于0".L10nFormat(itemCode));

            #endregion

            #region 组装RID
            // Splits the received quantity into labels of the package-rule quantity, with the last
            // label taking the remainder. With receizeQty 25 and Qty 10, the loop gives 10, 10 and
            // 5. A receizeQty of zero or less returns an empty list.
            while (receizeQty > 0)
            {

                // A new label number is requested from PackingLabelExController on every pass, so
                // each RID gets its own number.
                var ridData = new PackingLabelSnData
                {
                    No = AppRuntime.Service.Resolve<PackingLabelExController>().GetLabelNo(iPRuleDetail),
                    ItemCode = itemCode,
                    Unit = item.Unit.Name,
                    ItemPackageRuleId = iPackageRule.Id,
                    Lot = string.Empty,
                    PackageUnitId = iPRuleDetail.PackageUnitId,
                    PackageUnitName = iPRuleDetail.PackageUnit.Name,
                    Qty = receizeQty >= iPRuleDetail.Qty ? iPRuleDetail.Qty : receizeQty
                };
                // As with scanned serials, the generated label number doubles as the serial
                // number.
                ridData.Sn = ridData.No;
                resutls.Add(ridData);
                // The full rule quantity is subtracted even on the last label, which takes
                // receizeQty to zero or below and ends the loop.
                receizeQty = receizeQty - iPRuleDetail.Qty;
            }
            #endregion

            return resutls;
        }
        #endregion

        #region 获取任务号

        /// <summary>
        /// 获取任务号
        /// </summary>
        /// <param name="taskNo">任务号</param>
        [ApiService("盲收:获取任务号")]
        public virtual List<BaseData> GetTaskNoMaintain([ApiParameter("任务号")]string taskNo)
        {
            taskNo = ToolController.ConvertKeyword(taskNo);
            // Only task records whose state is Enabled are listed; disabled codes never reach the
            // result.
            var result = Query<TaskNoMaintain>().Where(p => p.State == State.Enabled);
            if (!taskNo.IsNullOrEmpty())
            {
                result.Where(p => p.Code.Contains(taskNo));
            }

            var list = result.ToList();

            var rst = new List<BaseData>();

            // Each record becomes a BaseData holding only its code and name, in the order the
            // query returns them.
            list.ForEach(p =>
            {
                rst.Add(new BaseData()
                {
                    Code = p.Code,
                    Name = p.Name
                });
            });

            return rst;
        }
        #endregion

        #region 获取项目号

        /// <summary>
        /// 获取项目号
        /// </summary>
        /// <param name="projectNo">项目号</param>
        [ApiService("盲收:获取项目号")]
        public virtual List<BaseData> GetProjectMaintain([ApiParameter("项目号")]string projectNo)
        {
            projectNo = ToolController.ConvertKeyword(projectNo);
            // Only project records whose state is Enabled are listed.
            var result = Query<ProjectMaintain>().Where(p => p.State == State.Enabled);
            if (!projectNo.IsNullOrEmpty())
            {
                result.Where(p => p.Code.Contains(projectNo));
            }

            var list = result.ToList();

            var rst = new List<BaseData>();

            // Each project record becomes a BaseData holding only its code and name, in the order
            // the query returns them.
            list.ForEach(p =>
            {
                rst.Add(new BaseData()
                {
                    Code = p.Code,
                    Name = p.Name
                });
            });

            return rst;
        }
        #endregion

    }
}
