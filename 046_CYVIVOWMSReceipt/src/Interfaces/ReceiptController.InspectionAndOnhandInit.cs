/*
 * Exposes client-facing endpoints for three receiving tasks: requesting IQC inspection of ASN
 * detail lines, recording IQC quality results, and entering onhand inventory initialization data.
 * The query endpoints page through domain entities and map them into flat transfer objects,
 * picking one display name for the ASN party. The submit endpoints check state first and then hand
 * the work to AsnIqcInspectionController or save InventoryInit entities. For initialization, the
 * scan endpoints check single fields (LPN, lot, label) against existing InventoryInit records.
 * SubmitInvOnhandInitData repeats those checks in ValidOnhandInitData before HandleOnhandInitData
 * builds, saves and returns the records and barcodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Receipt.InvOnhandInit;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;
using CYVIVO.Packages.Boxs;
using CYVIVO.Common;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        #region IQC报检
        /// <summary>
        /// Returns one page of ASN detail lines from AsnService.GetNotInspectionData, with the
        /// keyword normalized by ToolController.ConvertKeyword first; each row's AsnDetailId is the
        /// value SubmitInspection expects back.
        /// </summary>
        [ApiService("IQC报检:获取待报检的ASN明细数据")]
        [return: ApiReturn("返回待报检的ASN明细数据集合：List<AsnIqcInspectionData>")]
        public virtual List<AsnIqcInspectionData> GetAsnDetailData(
           [ApiParameter("仓库ID")]double warehoseId,
           [ApiParameter("查询关键字")]string keyword,
           [ApiParameter("交货日期")]string deliveryDate,
           [ApiParameter("页号")]int pageNumber,
           [ApiParameter("页码")]int pageSize)
        {
            List<AsnIqcInspectionData> datas = new List<AsnIqcInspectionData>();
            var options = new EagerLoadOptions();
            options.LoadWithViewProperty();
            keyword = ToolController.ConvertKeyword(keyword);
            var service = Resolve<AsnService>();
            var asnDtls = service.GetNotInspectionData(warehoseId, keyword, deliveryDate, pageNumber, pageSize, options).ToList();
            asnDtls.ForEach(p =>
            {
                // The party name goes by priority: supplier, then enterprise, then customer, then
                // shipper; the first one with an id wins. For example, an ASN with both CustomerId
                // and ShipperId shows the customer name. If none is set, the name stays empty.
                string customName = string.Empty;
                if (p.Asn.SupplierId.HasValue)
                    customName = p.Asn.SupplierName;
                else if (p.Asn.EnterpriseId.HasValue)
                    customName = p.Asn.EnterpriseName;
                else if (p.Asn.CustomerId.HasValue)
                    customName = p.Asn.CustomerName;
                else if (p.Asn.ShipperId.HasValue)
                    customName = p.Asn.ShipperName;
                // A missing CollectDate becomes an empty string here, while
                // GetAsnIqcInspectionData leaves it null; otherwise the date is formatted with
                // DateTimeFormat.MMddHHmm.
                datas.Add(new AsnIqcInspectionData()
                {
                    AsnDetailId = p.Id,
                    AsnCode = p.Asn.No,
                    CustomName = customName,
                    CollCollectDate = p.CollectDate == null ? string.Empty : p.CollectDate.Value.ToString(DateTimeFormat.MMddHHmm),
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    Specifications = p.ItemSpecificationModel,
                    Lot = p.Lot,
                    Qty = p.ActualQty.Value,
                    Unit = p.ItemUnitName,
                    ExtensionProperty = p.ItemExtPropName,
                    LineNo = p.LineNo
                });
            });
            return datas;
        }

        /// <summary>
        /// Passes the whole list of detail ids straight to
        /// AsnIqcInspectionController.InspectionAsnDetail; this method does no checks of its own.
        /// </summary>
        [ApiService("IQC报检：执行报检操作")]
        public virtual void SubmitInspection(
           [ApiParameter("ASN明细ID列表")]List<double> asnDtlIds)
        {
            var inspectionController = Resolve<AsnIqcInspectionController>();
            inspectionController.InspectionAsnDetail(asnDtlIds);
        }

        #endregion

        #region IQC检验
        /// <summary>
        /// Returns one page of IQC records from GetNotQuaInspectionData. Each row carries both
        /// AsnIqcId and AsnDetailId, and AsnIqcId is the key SubmitQuaInspection needs back.
        /// </summary>
        [ApiService("IQC报检:获取待质检的IQC数据")]
        [return: ApiReturn("返回待质检的IQC数据集合：List<AsnIqcInspectionData>")]
        public virtual List<AsnIqcInspectionData> GetAsnIqcInspectionData(
           [ApiParameter("仓库ID")]double warehoseId,
           [ApiParameter("查询关键字")]string keyword,
           [ApiParameter("交货日期")]string deliveryDate,
           [ApiParameter("页号")]int pageNumber,
           [ApiParameter("页码")]int pageSize)
        {
            List<AsnIqcInspectionData> datas = new List<AsnIqcInspectionData>();
            var options = new EagerLoadOptions();
            options.LoadWithViewProperty();
            keyword = ToolController.ConvertKeyword(keyword);
            var asnIqcInspections = GetNotQuaInspectionData(warehoseId, keyword, deliveryDate, pageNumber, pageSize, options).ToList();
            // An empty result throws instead of returning an empty list, so asking for a page past
            // the last one also raises this error. The message asks the user to check that the
            // document is in the reported state and has not been sent to QMS.
            if (asnIqcInspections.Count == 0)
            {
                throw new ValidationException(StringExtension.L10N("找不到需要检验的数据[检查：单据状态已报检并没有传QMS]"));
            }
            // Party name priority matches GetAsnDetailData: supplier, enterprise, customer,
            // shipper.
            asnIqcInspections.ForEach(p =>
            {
                string customName = string.Empty;
                if (p.Asn.SupplierId.HasValue)
                    customName = p.Asn.SupplierName;
                else if (p.Asn.EnterpriseId.HasValue)
                    customName = p.Asn.EnterpriseName;
                else if (p.Asn.CustomerId.HasValue)
                    customName = p.Asn.CustomerName;
                else if (p.Asn.ShipperId.HasValue)
                    customName = p.Asn.ShipperName;
                datas.Add(new AsnIqcInspectionData()
                {
                    AsnDetailId = p.AsnDetailId,
                    AsnIqcId = p.Id,
                    AsnCode = p.Asn.No,
                    CustomName = customName,
                    CollCollectDate = p.AsnDetail.CollectDate == null ? null : p.AsnDetail.CollectDate.Value.ToString(DateTimeFormat.MMddHHmm),
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    Specifications = p.SpecificationModel,
                    Lot = p.AsnDetailLot,
                    Qty = p.AsnDetailActualQty,
                    Unit = p.UnitName,
                    InspectionResult = p.InspectionResult.ToLabel(),
                    ExtensionProperty = p.ItemExtPropName,
                    LineNo = p.AsnDetailLineNo
                });
            });
            return datas;
        }

        /// <summary>
        /// Loads the IQC entities for the submitted ids and the ASN details behind them. It checks
        /// each detail's state, writes a pass or fail result with quantities, and calls
        /// QuaInspection once per IQC record.
        /// </summary>
        [ApiService("IQC质检:执行IQC质检操作")]
        public virtual void SubmitQuaInspection(
           [ApiParameter("提交的IQC的数据集合:List<SubmitAsnIqcData>")]List<SubmitAsnIqcData> datas)
        {
            var inspectionController = Resolve<AsnIqcInspectionController>();
            // The whole batch is rejected if it is empty or if any entry has AsnIqcId 0, even when
            // the other entries are valid.
            if (datas.Count == 0 || datas.Any(p => p.AsnIqcId == 0))
            {
                throw new ValidationException(StringExtension.L10N("提交数据为空"));
            }
            var options = new EagerLoadOptions();
            options.LoadWithViewProperty();
            List<double> asnIqcIds = new List<double>();
            datas.ForEach(p => asnIqcIds.Add(p.AsnIqcId));
            var asnIqcInspections = inspectionController.GetAsnIqcData(asnIqcIds, options);
            var asnDtlService = Resolve<AsnService>();
            List<double> asnDtlIds = new List<double>();
            asnIqcInspections.ForEach(a =>
            {
                asnDtlIds.Add(a.AsnDetailId);
            });
            // Distinct ids make a detail shared by several IQC records load only once. The details
            // are then matched to each IQC record in memory.
            var asnDetails = asnDtlService.GetAsnDetailList(asnDtlIds.Distinct().ToList(), null);
            foreach (var asnIqc in asnIqcInspections)
            {
                // The submitted entry is matched by AsnIqcId. If the same id is submitted twice,
                // only the first entry is used.
                SubmitAsnIqcData data = datas.FirstOrDefault(p => p.AsnIqcId == asnIqc.Id);
                var asnDetail = asnDetails.FirstOrDefault(a => a.Id == asnIqc.AsnDetailId);
                // The checks run in order: frozen, already quality-inspected, cancelled. If a
                // later record fails, QuaInspection has already been called for the earlier
                // records in the loop.
                if (asnDetail.IsFrozen)
                {
                    throw new ValidationException(StringExtension.L10N("ASN明细状态已冻结，不能进行下一步操作"));
                }
                if (asnDetail.QuaInspectionState == QuaInspectionState.Finished)
                {
                    throw new ValidationException(StringExtension.L10nFormat("ASN明细行状态为已质检，IQC报检单{0}不能再进行审核", asnIqc.No));
                }
                if (asnDetail.AsnState == AsnState.Cancel)
                {
                    throw new ValidationException(StringExtension.L10nFormat("ASN明细行状态为已取消，不能进行质检[报检单{0}]", asnIqc.No));
                }
                // Result 0 means qualified and any other value means unqualified, with no partial
                // split. For example, actual qty 50 with result 1 gives QualifiedQty 0 and
                // UnQualifiedQty 50.
                if (data.InspectionResult == 0)
                {
                    asnIqc.InspectionResult = InspectionResult.Qualified;
                    asnIqc.QualifiedQty = asnIqc.AsnDetailActualQty;
                    asnIqc.UnQualifiedQty = 0M;
                }
                else
                {
                    asnIqc.InspectionResult = InspectionResult.Unqualified;
                    asnIqc.QualifiedQty = 0M;
                    asnIqc.UnQualifiedQty = asnIqc.AsnDetailActualQty;
                    // The process mode is set only when one is supplied: 0 maps to
                    // QualifiedScrapped and any other value to InstructionScrap. When it is null,
                    // the entity keeps its existing value.
                    if (data.QuaInspectionProcess.HasValue)
                    {
                        if (data.QuaInspectionProcess.Value == 0)
                            asnIqc.QuaInspectionProcess = ProcessMode.QualifiedScrapped;
                        else
                            asnIqc.QuaInspectionProcess = ProcessMode.InstructionScrap;
                    }
                }
                inspectionController.QuaInspection(asnIqc);
            }
        }

        #endregion

        #region 库存初始化
        /// <summary>
        /// An empty LPN or "*" is accepted without a lookup, and so is an LPN with no init records
        /// yet. An LPN with records is accepted only if every record is at the scanned location.
        /// For example, records at A01 and a scan at B02 throws.
        /// </summary>
        [ApiService("库存初始化：扫描LPN")]
        [return: ApiReturn("库存初始化，返回LPN")]
        public virtual string ScanLpn(
           [ApiParameter("LPN")]string lpn,
           [ApiParameter("库位编码")]string loc)
        {
            if (lpn.IsEmpty() || lpn == "*")
            {
                return lpn;
            }
            var invOnhandInitService = Resolve<InventoryInitController>();
            var data = invOnhandInitService.GetInventoryInitByLpn(lpn);
            if (!data.Any())
            {
                return lpn;
            }
            if (data.Any(p => p.LocationCode != loc))
            {
                throw new ValidationException(StringExtension.L10nFormat("库存初始化数据的库位与前端扫描的库位:[{0}]不一致", loc));
            }
            return lpn;
        }

        /// <summary>
        /// First treats the scanned text as an item code. If no item matches, it treats the text as
        /// an SN of an existing init record and takes the item from that record. Either way, ItemId
        /// then drives the extension properties and the batch and serial flags.
        /// </summary>
        [ApiService("库存初始化：扫描物料编码或标签")]
        [return: ApiReturn("返回扫描物料编码或标签数据: ScanOnhandInitItemData")]
        public virtual ScanOnhandInitItemData ScanItemOrLabel(
           [ApiParameter("物料编码或标签")]string scanField)
        {
            ScanOnhandInitItemData data = new ScanOnhandInitItemData();
            ItemExtController itemExtService = Resolve<ItemExtController>();
            ItemController itemService = Resolve<ItemController>();
            Item item = itemService.GetItem(scanField);
            if (item != null)
            {
                data.ItemId = item.Id;
                data.ItemCode = item.Code;
                data.ItemName = item.Name;
                data.IsHasItemExtProp = item.EnableExtendProperty;
            }
            else
            {
                var invOnhandInitService = Resolve<InventoryInitController>();
                var invOnhandInit = invOnhandInitService.GetInventoryInitBySn(scanField);
                if (invOnhandInit == null)
                {
                    throw new ValidationException(StringExtension.L10N("扫描的内容错误"));
                }
                data.ItemId = invOnhandInit.ItemId;
                data.ItemCode = invOnhandInit.ItemCode;
                data.ItemName = invOnhandInit.ItemName;
                data.IsHasItemExtProp = invOnhandInit.IsHasItemExtProp;
            }
            // Extension property definitions and values are loaded by ItemId with an empty filter
            // string, then copied into InitItemExtPropData rows.
            var itemExtPropDatas = itemService.GetItemPropertys(data.ItemId, string.Empty, null);
            itemExtPropDatas.ForEach(p =>
            {
                data.ItemExtPropDatas.Add(new InitItemExtPropData()
                {
                    DefinitionId = p.DefinitionId,
                    DefinitionName = p.DefinitionName,
                    ItemExtPropValue = p.Value
                });
            });
            // IsBatch and IsSerialNumber come from the item's stock settings, the same way
            // HandleOnhandInitData works out batch handling at submit.
            var itemStock = itemExtService.GetItemStockData(data.ItemId, null);
            data.IsBatch = itemExtService.CheckIsBatch(itemStock);
            data.IsSerialNumber = itemExtService.CheckIsSerialNumber(itemStock);
            return data;

        }

        /// <summary>
        /// An empty lot code passes. A lot code already used by init records is accepted only if
        /// every one of them has this item and extension property name, so a lot stays tied to one
        /// item and property combination.
        /// </summary>
        [ApiService("库存初始化：扫描物料批次号")]
        [return: ApiReturn("库存初始化，返回物料批次号")]
        public virtual string ScanItemLotCode(
           [ApiParameter("物料批次号")]string lotCode,
           [ApiParameter("物料ID")]double itemId,
           [ApiParameter("物料扩展属性")]string itemExtPropName)
        {
            if (lotCode.IsNotEmpty())
            {
                var invOnhandInitService = Resolve<InventoryInitController>();
                var data = invOnhandInitService.GetInventoryInitByLotCode(lotCode);
                if (!data.Any())
                {
                    return lotCode;
                }
                if (data.Any(t => t.ItemId != itemId || t.ItemExtPropName != itemExtPropName))
                {
                    throw new ValidationException(StringExtension.L10N("库存初始化数据的物料编码+物料扩展属性与前端的不一致"));
                }
            }
            return lotCode;
        }

        /// <summary>
        /// Filters init records by warehouse. The keyword is a substring match on LPN, item code,
        /// location code or SN, and the item and location joins are added only when a keyword is
        /// given.
        /// </summary>
        [ApiService("库存初始化：查询")]
        [return: ApiReturn("返回库存初始化数据: List<InvOnhandInitData>")]
        public virtual List<InvOnhandInitData> QueryInvOnhandInitData(
            [ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("关键字(库位、LPN、物料编码、条码)")]string keyword,
            [ApiParameter("页号")]int pageNumber,
            [ApiParameter("页码")]int pageSize)
        {
            List<InvOnhandInitData> initDatas = new List<InvOnhandInitData>();
            var query = Query<InventoryInit>().Where(p => p.WarehouseId == warehouseId);
            if (keyword.IsNotEmpty())
            {
                query.Join<Item>((x, y) => x.ItemId == y.Id).Join<CYVIVO.Warehouses.StorageLocation>((x, s) => x.StorageLocationId == s.Id)
                       .Where<Item, CYVIVO.Warehouses.StorageLocation>((x, y, s) => x.Lpn.Contains(keyword) || y.Code.Contains(keyword) || s.Code.Contains(keyword) || x.Sn.Contains(keyword));
            }
            // Paging is applied in the query itself, with view properties eager-loaded so
            // ItemCode, LocationCode and similar fields are filled.
            var pageInfo = new PagingInfo(pageNumber, pageSize);
            var inventoryInits = query.ToList(pageInfo, new EagerLoadOptions().LoadWithViewProperty());
            inventoryInits.ForEach(p =>
            {
                initDatas.Add(new InvOnhandInitData()
                {
                    OnhandInitId = p.Id,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemUnitName = p.ItemUnitName,
                    LocCode = p.LocationCode,
                    LotCode = p.LotCode,
                    Lpn = p.Lpn,
                    Sn = p.Sn,
                    Qty = p.Qty,
                    IsInit = p.IsInit
                });
            });
            return initDatas;
        }

        /// <summary>
        /// An id of 0 or less does nothing. A record already marked IsInit cannot be deleted. An
        /// unknown id passes the check, and the delete then matches no rows.
        /// </summary>
        [ApiService("库存初始化：删除")]
        public virtual void DeleteInvOnhandInitData(
            [ApiParameter("库存初始化ID")]double invOnhandInitId)
        {
            if (invOnhandInitId > 0)
            {
                var data = RF.GetById<InventoryInit>(invOnhandInitId);
                if (data != null && data.IsInit)
                {
                    throw new ValidationException(StringExtension.L10N("库存初始化数据已初始化,不能删除"));
                }
                DB.Delete<InventoryInit>().Where(p => p.Id == invOnhandInitId).Execute();
            }
        }

        /// <summary>
        /// Validation runs first and throws before anything is saved. The returned barcodes are the
        /// ones HandleOnhandInitData built.
        /// </summary>
        [ApiService("库存初始化:提交数据")]
        [return: ApiReturn("返回库存初始化数据: List<BarCodeBase>")]
        public virtual List<BarCodeBase> SubmitInvOnhandInitData(
           [ApiParameter("提交的数据")]SubmitInvOnhandInitData submitData)
        {
            List<BarCodeBase> barCodes = new List<BarCodeBase>();
            ValidOnhandInitData(submitData);
            barCodes.AddRange(HandleOnhandInitData(submitData));
            return barCodes;
        }

        /// <summary>
        /// Rejects a label that already appears as the SN or package number of an init record; no
        /// return value means the label is free to use.
        /// </summary>
        [ApiService("库存初始化:校验指定条码")]
        [return: ApiReturn("库存初始化:校验指定条码")]
        public virtual void CheckOnhandInitLabel([ApiParameter("指定条码")]string label)
        {
            var invOnhandInitService = Resolve<InventoryInitController>();
            var data = invOnhandInitService.GetInventoryInitBySnOrPackageNo(label);
            if (data != null)
            {
                throw new ValidationException(StringExtension.L10N("库存初始化上级条码或条码已有该标签"));
            }
        }

        /// <summary>
        /// Repeats the scan-time checks at submit. The lot must match the item and extension
        /// property, the owner code must be an enabled customer unless it is empty or "*", and the
        /// LPN must stay at one location. The SN must be new, but this is checked only when
        /// IsCollectSn is set.
        /// </summary>
        private void ValidOnhandInitData(SubmitInvOnhandInitData data)
        {
            if (data == null)
            {
                throw new ValidationException(StringExtension.L10N("库存初始化提交数据为空"));
            }
            if (data.LotCode.IsNotEmpty())
            {
                var invOnhandInitService = Resolve<InventoryInitController>();
                var dataRol = invOnhandInitService.GetInventoryInitByLotCode(data.LotCode);
                // This compares ItemExtProp, while ScanItemLotCode compares ItemExtPropName.
                if (dataRol.Any() && dataRol.Any(t => t.ItemId != data.ItemId || t.ItemExtProp != data.ItemExtProp))
                {
                    throw new ValidationException(StringExtension.L10nFormat("库存初始化数据的物料编码:[{0}]+物料扩展属性:[{1}]与前端的不一致", data.ItemCode, data.ItemExtPropName));
                }
            }
            if (data.StoerCode.IsNotEmpty() && data.StoerCode != "*")
            {
                var customerController = Resolve<CustomerController>();
                var customer = customerController.GetEnableCustomer(data.StoerCode);
                if (customer == null)
                {
                    throw new ValidationException(StringExtension.L10nFormat("货主:[{0}]不存在或已禁用", data.StoerCode));
                }
            }
            if (data.Lpn.IsNotEmpty() && data.Lpn != "*")
            {
                var invOnhandInitService = Resolve<InventoryInitController>();
                var initRol = invOnhandInitService.GetInventoryInitByLpn(data.Lpn);
                if (initRol.Any() && initRol.Any(p => p.LocationCode != data.LocCode))
                {
                    throw new ValidationException(StringExtension.L10nFormat("库存初始化数据的库位与前端扫描的库位:[{0}]不一致", data.LocCode));
                }
            }
            //如果采集条码，那么需要判断是不是重复
            if (data.IsCollectSn && data.Sn.IsNotEmpty())
            {
                var invOnhandInitService = Resolve<InventoryInitController>();
                var initByItem = invOnhandInitService.GetInventoryInitBySn(data.Sn);
                if (initByItem != null)
                {
                    throw new ValidationException(StringExtension.L10nFormat("指定条码:[{0}]已存在库存初始化数据", data.Sn));
                }
            }
        }

        /// <summary>
        /// Works out the lot code, then builds init records and barcodes in one of two ways.
        /// Without SN generation it makes one record with the submitted SN; with it,
        /// SetGenerateSnData does the work. All records are then saved in one call.
        /// </summary>
        private List<BarCodeBase> HandleOnhandInitData(SubmitInvOnhandInitData data)
        {
            List<BarCodeBase> barCodes = new List<BarCodeBase>();
            var itemExtService = Resolve<ItemExtController>();
            var itemStock = itemExtService.GetItemStockData(data.ItemId, null);
            var IsBatch = itemExtService.CheckIsBatch(itemStock);
            var IsSerialNumber = itemExtService.CheckIsSerialNumber(itemStock);
            string lotCode = data.LotCode;
            string newSn = data.Sn;
            decimal qty = data.Qty;
            Item item = RF.GetById<Item>(data.ItemId, new EagerLoadOptions().LoadWithViewProperty());
            EntityList<InventoryInit> initDatas = new EntityList<InventoryInit>();
            // When no lot code is submitted, a batch-managed item with a batch program gets a code
            // generated from that program and the item code. Every other case, including a batch
            // item with no program, gets the literal "LotDefault".
            if (string.IsNullOrEmpty(data.LotCode))
            {
                if (IsBatch && itemStock.ItemBatchProgramId != null)
                {
                    var batchService = Resolve<ItemBatchProgramController>();
                    lotCode = batchService.GetBatchCode(itemStock.ItemBatchProgramId.Value, string.Empty, item.Code, string.Empty);
                }
                else
                {
                    lotCode = "LotDefault";
                }
            }
            // Without SN generation there is exactly one init record and one barcode. Both carry
            // the submitted SN, which may be empty, and the full submitted quantity.
            if (!data.IsGenerateSn)
            {
                initDatas.Add(CreateInvOnhandInitData(data, lotCode, newSn, qty, IsSerialNumber));
                barCodes.Add(new BarCodeBase()
                {
                    No = newSn,
                    ItemId = data.ItemId,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    ItemUnitName = item.UnitName,
                    Qty = qty
                });
            }
            else
            {
                // Both lists are passed in, so anything SetGenerateSnData adds is saved below and
                // returned to the caller.
                SetGenerateSnData(data, lotCode, newSn, qty, IsSerialNumber, item, barCodes, initDatas);
            }
            // The save is skipped when no records were built, so an empty list never reaches the
            // repository.
            if (initDatas.Any())
            {
                RepositoryFactory.Save(initDatas);
            }
            return barCodes;
        }
        #endregion
    }
}
