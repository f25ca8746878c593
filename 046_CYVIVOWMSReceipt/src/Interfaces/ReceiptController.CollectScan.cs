/*
 * Serves the handheld receiving endpoints for two flows: receiving against an existing ASN, and
 * blind receiving without a prepared line list. In the ASN flow, GetCollectDetailDataList checks
 * the ASN and builds one row per receivable line. GetScanLabelData tries each scan as a material
 * code before treating it as a label, and SubmitCollectAsnData posts the collected serials and
 * then pushes the ASN to ERP. GetSummaryScanList and GetAsnSnDatas reshape label and serial
 * records for display. The blind-receiving methods supply lookup data: candidate ASNs, received
 * lines, item lot fields, new ASN numbers, order types, transaction categories and purchase order
 * numbers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.EventMessages;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Labels;
using CYVIVO.Api;
using CYVIVO.Logging;
using CYVIVO.Alert;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.QMS;
using CYVIVO.Resources;
using CYVIVO.Utils;
using CYVIVO.CSM.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 接收收货接口实现
    /// </summary>
    public partial class ReceiptController : DomainController
    {
        #region 按单收货
        /// <summary>
        /// 按单收货:获取ASN收货明细列表
        /// </summary>
        [ApiService("按单收货:获取ASN收货明细列表")]
        [return: ApiReturn("获取ASN收货明细列表:List<CollectDetailData>")]
        public virtual List<CollectDetailData> GetCollectDetailDataList([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("ASN单号")] string asnNo)
        {
            var rst = new List<CollectDetailData>();
            // Only the ASN lookup uses the converted keyword. Error messages and the packing-label
            // query further down still use the raw asnNo as typed.
            var keyword = asnNo.ConvertKeyword();
            // Loads the detail list, the delivery detail list and each detail's item together with
            // the ASN, so the branches below can read them without further queries.
            var lo = new EagerLoadOptions();
            lo.LoadWith(Asn.AsnDetailListProperty);
            lo.LoadWith(Asn.AsnDeliveryDetailListProperty);
            lo.LoadWith(BaseAsnDetail.ItemProperty);
            lo.LoadWithViewProperty();
            var asn = AppRuntime.Service.Resolve<AsnService>().GetAsnData(warehouseId, keyword, lo);
            // A null result is reported as the ASN not belonging to this warehouse or not being
            // released. No rows are built in that case.
            if (asn == null)
                throw new ValidationException("ASN单:[{0}]不属于当前仓库或者未释放".L10nFormat(asnNo));
            // Checks run in this order: a cancelled ASN is rejected first, then production-return
            // and finished-product orders are sent to their own receiving functions.
            if (asn.AsnState == AsnState.Cancel)
                throw new ValidationException("ASN单:[{0}]状态为取消状态".L10nFormat(asnNo));
            if (asn.OrderType == OrderType.ProductionIn)
                throw new ValidationException("生产退料单据请使用退料入库功能进行收货上架".L10N());
            if (asn.OrderType == OrderType.FinishProductIn)
                throw new ValidationException("成品入库单据请使用整单入库功能进行收货上架".L10N());
            // An empty shipper code is replaced by "*" on the loaded ASN. Every row built below
            // copies this value, so none carries an empty shipper.
            asn.ShipperCode = asn.ShipperCode.IsNullOrEmpty() ? "*" : asn.ShipperCode;
            // ASNs with delivery enabled get their rows from GetDetailDataByDelivery instead of
            // the line loop. Both branches then pass the filled list to GetAsnCollectData.
            if (asn.IsDelivery)
            {
                GetDetailDataByDelivery(asn, rst);
            }
            else
            {
                // Collects the ids of detail lines that already have serial records. Those lines
                // are left out of this list.
                var asnsn = AppRuntime.Service.Resolve<AsnService>().GetAsnSnById(asn.Id);
                var asnDtlIds = asnsn.Select(p => p.AsnDetailId).Distinct().ToList();
                var asnDetails = AppRuntime.Service.Resolve<AsnService>().GetAsnDetails(
                    asn.Id, new EagerLoadOptions().LoadWithViewProperty());
                // Keeps audited lines that are not IsEncodingDisk and have no serial records.
                var detailsData = asnDetails.Where(p => p.AsnState == AsnState.Audit && !p.IsEncodingDisk && !asnDtlIds.Contains(p.Id)).ToList();
                // The empty check runs before frozen lines are removed. So an ASN whose remaining
                // lines are all frozen passes here and simply yields no rows from this branch.
                if (!detailsData.Any())
                {
                    throw new ValidationException("ASN单:[{0}]该ASN已存在序列号，请到pc端进行收货".L10nFormat(asnNo));
                }
                detailsData = detailsData.Where(p => p.IsFrozen == false).ToList();
                //0可以正常收货明细：item1.无序列号 item2. 采购或客供退库且启用序
                var packlabels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabelsByAsnNo(asnNo, detailsData.Select(p => p.ItemId).ToList());
                // Each line gives its own row. For example, two lines of the same item and lot with
                // expected quantities 10 and 5 give two rows showing 10 and 5, each with its own
                // line id.
                detailsData.GroupBy(p => new { p.ItemId, p.Lot, p.ItemExtPropName, p.Id }).ForEach(dtl =>
                {
                    var asnDetail = dtl.First();
                    var collectData = new CollectDetailData();
                    collectData.BillId = asnDetail.AsnId;
                    collectData.BillNo = asnDetail.AsnNo;
                    collectData.BillDtlId = asnDetail.Id;
                    collectData.ShippingOrderNos = asn.ShippingOrderNos;
                    collectData.ProjectCode = asn.ProjectNo;
                    collectData.TaskNo = asn.TaskNo;
                    collectData.ShipperCode = asn.ShipperCode;
                    collectData.LineNo = asnDetail.LineNo;
                    collectData.ItemId = asnDetail.ItemId;
                    collectData.ItemCode = asnDetail.ItemCode;
                    collectData.ItemName = asnDetail.ItemName;
                    collectData.ItemSpecificationModel = asnDetail.ItemSpecificationModel;
                    collectData.ItemManagerName = asnDetail.ItemManagerName;
                    collectData.ExpectQty = asnDetail.ExpectQty;
                    // The not-yet-received quantity starts at the full expected quantity of the
                    // line.
                    collectData.UnReceiveQty = asnDetail.ExpectQty;
                    collectData.LotCode = asnDetail.Lot;
                    collectData.IsDelivery = asn.IsDelivery;
                    collectData.ItemExtPropName = asnDetail.ItemExtPropName;
                    //suppliername,entername,customername
                    collectData.SupplierName = asn.SupplierName;
                    collectData.EnterpriseName = asn.EnterpriseName;
                    collectData.CustomerName = asn.CustomerName;
                    collectData.ItemUnitName = asnDetail.ItemUnitName;
                    // The count is per item, not per line. For example, three labels for item A
                    // and two lines of item A give both rows a TobeRIDCount of 3.
                    collectData.TobeRIDCount = packlabels.Count(f => f.ItemId == asnDetail.ItemId);
                    // BillType holds the display label of the order type, not its numeric value.
                    collectData.BillType = asn.OrderType.ToLabel();
                    rst.Add(collectData);
                });
            }
            // Runs after rows are built on either branch, so it sees the complete list.
            GetAsnCollectData(asn, rst);
            return rst;
        }
        /// <summary>
        /// 按单收货:扫描标签
        /// </summary>
        [ApiService("按单收货:扫描标签")]
        [return: ApiReturn("获取标签集合:List<BillCollectData>")]
        public virtual BillCollectData GetScanLabelData([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("ASN单号")] string asnNo, [ApiParameter("扫描标签")] string scanNo)
        {
            //验证是否为物料码
            var isMpnData = ValidateIsMpnData(scanNo, asnNo, warehouseId);
            // A scan recognised as a material code returns at once. Any other scan is treated as a
            // label.
            if (isMpnData.IsMpn)
            {
                return isMpnData;
            }
            return ValidateLabelData(scanNo, warehouseId, asnNo);
        }
        /// <summary>
        /// 按单收货:提交
        /// </summary>
        [ApiService("按单收货:提交")]
        public virtual string SubmitCollectAsnData([ApiParameter("提交数据")] SubmitBillCollectData data)
        {
            var byOrderCollectService = AppRuntime.Service.Resolve<ByOrderCollectService>();
            string rst = string.Empty;
            // A submission without scanned data is rejected before any receiving work starts.
            if (data.SubmitBillCollectSnDatas == null || data.SubmitBillCollectSnDatas.Count == 0)
            {
                throw new ValidationException("ASN单:[{0}]明细关联的条码数据为空".L10nFormat(data.AsnNo));
            }
            var scanSns = data.SubmitBillCollectSnDatas;
            var snList = scanSns.Select(f => f.ScanSn).ToList();
            if (snList.Count == 0)
            {
                throw new ValidationException("ASN单:[{0}]扫码的序列号为空".L10nFormat(data.AsnNo));
            }
            // Receiving is done first. If ByOrderCollectAsn throws, the ERP upload below never
            // runs.
            rst = byOrderCollectService.ByOrderCollectAsn(data);

            // Reloads the ASN by the submitted number so its id can be passed to the ERP upload.
            // The returned string comes from the receiving service, not from the upload.
            var asn = AppRuntime.Service.Resolve<AsnService>().GetAsnData(data.WarehouseId, data.AsnNo, new EagerLoadOptions().LoadWithViewProperty());
            LogManager.Logger.Info("PDA按单收货上传ERP:ASN{0}".L10nFormat(asn.No));
            AppRuntime.Service.Resolve<AsnController>().UploadAsnToErp(new List<double>() { asn.Id });
            return rst;
        }
        /// <summary>
        /// 按单收货:扫描记录分类汇总
        /// </summary>
        [ApiService("按单收货:扫描记录分类汇总")]
        [return: ApiReturn("获取汇总列表:List<ResLabelData>")]
        public virtual List<ResLabelData> GetSummaryScanList(List<double> scanList)
        {
            var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabels(scanList, null);
            var labelDatas = new List<ResLabelData>();
            // Labels that differ in any of these fields form separate groups: item, lot, dates,
            // batch, lot attributes 05 to 12, extension property or package rule.
            var labelGroups = labels.GroupBy(p => new { p.ItemId, p.Lot, p.ProductionDate, p.InvalidDate, p.CollectTime, p.ProductBatch, p.LotAtt05, p.LotAtt06, p.LotAtt07, p.LotAtt08, p.LotAtt09, p.LotAtt10, p.LotAtt11, p.LotAtt12, p.ItemExtProp, p.ItemPackageRuleId }).ToList();
            labelGroups.ForEach(p=>
            {
                var data = new ResLabelData();
                // The first label of each group stands for the whole group.
                data.Label = p.FirstOrDefault();
                // For example, three labels with quantities 10, 10 and 5 and the same key give
                // SummaryQty 25 and SummaryRids 3.
                data.SummaryQty = p.Sum(q => q.Qty);
                data.SummaryRids = p.Select(q => q.Id).Count();
                labelDatas.Add(data);
            });
            return labelDatas;
        }
        /// <summary>
        /// 按单收货:获取序列号数据
        /// </summary>
        [ApiService("按单收货:获取序列号数据")]
        [return: ApiReturn("获取汇总列表:List<SubmitBillCollectSnData>")]
        public virtual List<SubmitBillCollectSnData> GetAsnSnDatas([ApiParameter("ASNId")] double asnId)
        {
            var submitBillCollectSnDatas = new List<SubmitBillCollectSnData>();
            var snDatas = AppRuntime.Service.Resolve<AsnService>().GetAsnSnItemDatas(asnId);
            // Groups serial records first by detail line, then by package number. Each package
            // becomes one entry whose ScanSn is the package number.
            snDatas.GroupBy(f => f.AsnDetailId).ForEach(p =>
            {
                p.GroupBy(f => f.PackageNo).ForEach(f =>
                {
                    SubmitBillCollectSnData submitBillCollectSnData = new SubmitBillCollectSnData();
                    submitBillCollectSnData.AsnDetailId = p.Key;
                    submitBillCollectSnData.ScanSn = f.Key;
                    f.ForEach(a =>
                    {
                        submitBillCollectSnData.SnList.Add(new SnDataBase()
                        {
                            Qty = a.Qty,
                            Sn = a.Sn,
                            ItemName = a.ItemName,
                            ItemCode = a.ItemCode,
                            UnitName = a.ItemUnitName,
                            SourceId = p.Key
                        });
                    });
                    submitBillCollectSnDatas.Add(submitBillCollectSnData);
                });
            });
            return submitBillCollectSnDatas;
        }
        #endregion
        #region 单品(盲收)
        /// <summary>
        /// 盲收:获取盲收ASN列表
        /// </summary>
        [ApiService("盲收:获取盲收ASN列表")]
        [return: ApiReturn("盲收：返回盲收ASN列表。参数类型：List<AsnOrderData>")]
        public virtual List<AsnOrderData> GetBlindCollectAsn([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("关键字")]string keyword, [ApiParameter("交货日期")]string queryDate, [ApiParameter("页号")]int pageNumber, [ApiParameter("页码")]int pageSize, [ApiParameter("是否成品")]bool isFromFinish)
        {
            keyword = keyword.ConvertKeyword();
            var rst = new List<AsnOrderData>();
            // The lookup is paged by pageNumber and pageSize, and isFromFinish is passed through
            // to the service unchanged.
            var asns = AppRuntime.Service.Resolve<AsnService>().GetBlindCollectAsn(warehouseId, keyword, queryDate, new PagingInfo(pageNumber, pageSize), isFromFinish);
            asns.ForEach(p =>
            {
                var asnData = new AsnOrderData();
                asnData.AsnId = p.Id;
                asnData.No = p.No;
                asnData.SupplierCode = p.SupplierCode;
                asnData.SupplierName = p.SupplierName;
                asnData.StorerCode = p.ShipperCode;
                asnData.EnterpriseCode = p.EnterpriseCode;
                asnData.EnterpriseName = p.EnterpriseName;
                asnData.TaskNo = p.TaskNo;
                asnData.ProjectNo = p.ProjectNo;
                asnData.SupplierId = p.SupplierId;
                // CreateTime is formatted as month, day, hour and minute, without the year.
                asnData.CreateTime = p.CreateDate.ToString(DateTimeFormat.MMddHHmm);
                asnData.Creator = p.CreateByName;
                asnData.OrderType = p.OrderType.ToLabel();
                // OrderTypeNum is the numeric enum value, the form GetNewAsnNo and GetTransaction
                // take as input.
                asnData.OrderTypeNum = (int)p.OrderType;
                asnData.IsEnable = p.IsEnableDelivery;
                asnData.TransactionId = p.TransactionId;
                rst.Add(asnData);
            });
            // Duplicates are judged by AsnOrderData's own equality, and the service's order is
            // kept.
            var distinctData = rst.Distinct().ToList();
            return distinctData;
        }
        /// <summary>
        /// 盲收:获取已收货明细
        /// </summary>
        [ApiService("盲收:获取已收货明细")]
        [return: ApiReturn("盲收：返回已收货明细列表。参数类型：List<BlindCollectData>")]
        public virtual List<BlindCollectData> GetBlindClollectedDetail([ApiParameter("ASNId")]double asnId)
        {
            var rst = new List<BlindCollectData>();
            // Excludes lines in Save, Audit or Cancel state. The rest are listed as received, each
            // with its actual quantity, location and LPN.
            var dtlDatas = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailsByNotState(asnId, new List<AsnState>() { AsnState.Save, AsnState.Audit, AsnState.Cancel }, new EagerLoadOptions().LoadWithViewProperty());
            if (dtlDatas.Count > 0)
            {
                var dtlIds = dtlDatas.Select(f => f.Id).ToList();
                // Serial records for all listed lines are fetched in one call, then counted per
                // line into SnCount.
                var asnsn = AppRuntime.Service.Resolve<AsnService>().GetAsnSn(dtlIds);
                dtlDatas.ForEach(p =>
                {
                    var data = new BlindCollectData()
                    {
                        AsnId = p.AsnId,
                        AsnDetailId = p.Id,
                        ItemCode = p.ItemCode,
                        ItemName = p.ItemName,
                        RecLocCode = p.ReceiveStorageLocationCode,
                        RecLpn = p.Lpn,
                        RecQty = p.ActualQty,
                        SnCount = asnsn.Count(f => f.AsnDetailId == p.Id)
                    };
                    rst.Add(data);
                });
            }
            return rst;
        }
        /// <summary>
        /// 盲收:扫描获取数据
        /// </summary>
        [ApiService("盲收:扫描获取数据")]
        [return: ApiReturn("盲收：扫描获取数据。参数类型：ScanReturnData")]
        public virtual ScanReturnData ScanGetData([ApiParameter("物料编码")]string itemCode)
        {
            var rst = new ScanReturnData();
            var data = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemCode, new EagerLoadOptions().LoadWithViewProperty());
            // An unknown item code returns an empty ScanReturnData whose three lists are never
            // created.
            if (data == null)
            {
                return rst;
            }
            rst.IsVisibleLotList = new List<InputType>();
            rst.LotTextList = new List<string>();
            rst.DataTypeList = new List<int>();
            rst.ItemId = data.ItemId;
            rst.ItemCode = data.ItemCode;
            rst.ItemName = data.ItemName;
            var programDetails = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(data.ItemId);
            // The three lists run in parallel, with one entry per batch-program field marked
            // IsInput. For example, two input fields give lists of length two, where index 0 holds
            // the first field's input type, name and numeric data type.
            programDetails.ForEach(p => 
            {
                if (p.InputType==InputType.IsInput)
                {
                    rst.IsVisibleLotList.Add(p.InputType);
                    rst.LotTextList.Add(p.Name);
                    rst.DataTypeList.Add((int)p.Type);
                }
            });
            return rst;
        }
        /// <summary>
        /// 盲收:获取新的ASN单号
        /// </summary>
        [ApiService("盲收:获取新的ASN单号")]
        [return: ApiReturn("盲收：返回新的ASN单号。参数类型：string")]
        public virtual string GetNewAsnNo(int orderType = 0)
        {
            // PurchaseIn is the fallback. An orderType that matches no OrderType value leaves it
            // unchanged.
            OrderType o = OrderType.PurchaseIn;
            foreach (var item in Enum.GetValues(typeof(OrderType)))
            {
                if ((int)item == orderType)
                {
                    o = (OrderType)item;
                }
            }
            // The number is generated by AsnService for the chosen order type.
            return AppRuntime.Service.Resolve<AsnService>().GetAsnNo(o);
        }
        /// <summary>
        /// 盲收:获取ASN类型下拉数据
        /// </summary>
        [ApiService("盲收:获取ASN类型下拉数据")]
        [return: ApiReturn("盲收：返回ASN类型(采购入库、客供入库、VMI入库)。参数类型：List<BaseType>")]
        public virtual List<BaseType> GetAsnType()
        {
            var results = new List<BaseType>();
            var data = EnumViewModel.GetByEnumType(typeof(OrderType));
            // Only purchase, supplier-material and VMI inbound types are offered.
            data.Where(p => ((OrderType)(p.EnumValue) == OrderType.PurchaseIn || (OrderType)(p.EnumValue) == OrderType.SupplierMaterialIn || (OrderType)(p.EnumValue) == OrderType.VmiIn)).ForEach(p =>
            {
                BaseType baseType = new BaseType();
                // Value is the enum's integer, which the client can send back as asnTypeValue or
                // orderType.
                baseType.Value = (int)(OrderType)(p.EnumValue);
                baseType.Name = p.Label;
                results.Add(baseType);
            });
            return results;
        }
        /// <summary>
        /// 盲收:获取入库类别数据
        /// </summary>
        [ApiService("盲收:获取入库类别数据")]
        [return: ApiReturn("盲收：返回入库类别数据。参数类型：List<BaseData>")]
        public virtual List<BaseData> GetTransaction([ApiParameter("ASN类型值")] int asnTypeValue)
        {
            var results = new List<BaseData>();
            // The integer is cast straight to OrderType, and the other two filters are passed as
            // null and an empty string.
            var transactions = AppRuntime.Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>().GetTransactions(null, string.Empty, (OrderType)asnTypeValue);
            transactions.ForEach(p =>
            {
                BaseData baseData = new BaseData();
                baseData.Id = p.Id;
                baseData.Code = p.Code;
                // Each transaction becomes one entry carrying its id, code and name.
                baseData.Name = p.Name;
                results.Add(baseData);
            });
            return results;
        }

        /// <summary>
        /// 盲收:获取相关单号数据
        /// </summary>
        [ApiService("盲收:获取相关单号数据")]
        [return: ApiReturn("盲收：返回相关单号数据。参数类型：List<BaseData>")]
        public virtual List<BaseData> GetPurchaseNo([ApiParameter("供应商编号")] string supplierCode)
        {
            var results = new List<BaseData>();
            var supplier = AppRuntime.Service.Resolve<SupplierController>().GetSupplier(supplierCode);
            // An unknown supplier code stops the call before any purchase orders are read.
            if (supplier == null)
            {
                throw new ValidationException("供应商【{0}】不存在于系统".L10nFormat(supplierCode));
            }
            // The other two filters are passed as an empty string and null, so orders are selected
            // by supplier id.
            var purOrder = AppRuntime.Service.Resolve<PurchaseOrderController>().GetPurchaseOrders(supplier.Id, string.Empty, null);
            // Purchase order numbers are de-duplicated. Every entry carries the supplier's name in
            // Name and leaves Id unset.
            purOrder.Select(p => p.No).Distinct().ToList().ForEach(code =>
            {
                BaseData baseData = new BaseData();
                baseData.Code = code;
                baseData.Name = supplier.Name;
                results.Add(baseData);
            });
            return results;
        }
        #endregion
    }
}
