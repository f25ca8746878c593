/*
 * Synchronises item master data from a remote service into local business tables in two separate
 * stages. DownloadToInf logs in and fetches one page of changed items since the stored
 * "PORTAL_ITEM" timestamp. SaveItemInf then writes each item as a PotralItemInf staging row with
 * optional stock-data and IO-limit child rows, each item in its own "INTERFACE" transaction.
 * DownloadItemInfToBusiness reads up to 500 staging rows in state Nothing or Retry and turns each
 * into an Item with its ItemStockData and ItemIOLimit records, then marks the row Success or
 * Failure. SaveItems builds lookup dictionaries once per batch; SaveItem, SaveItemStockData and
 * SaveItemIOLimitList add newly created entities to them, so later rows in the same batch reuse
 * those instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Items;
using CYVIVO.ZalreFen.InfDataEntitys;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Enums;
using CYVIVO.WMS;
using CYVIVO.Warehouses;

namespace CYVIVO.ZalreFen.Potral.Download.Items
{
    public class PortalDbItemController : DomainController
    {
        /// <summary>
        /// 调用接口下载MES数据至数据库门户任务
        /// </summary>
        public virtual ApiResult DownloadToInf(bool isManual = false, string keyWord = null)
        {
            // Connection settings (URI, user name, password) come from ParamHelper; the context
            // returned by Login is carried on the request data and sent with the item query.
            RequestParameter requestParam = ParamHelper.GetRequestParameter();

            HybridDictionary context = AppRuntime.Service.Resolve<ApiRequestController>().Login(requestParam.Uri, requestParam.UserName, requestParam.Password);
            //task1物料同步
            ItemInfoRequestData itemQueryRequestData = new ItemInfoRequestData()
            {
                Code = "PORTAL_ITEM",
                Name = "门户物料",
                URL = requestParam.Uri,
                InvOrg = 1,
                Context = context,
            };

            // The Code "PORTAL_ITEM" is the key for reading the last-update timestamp, and
            // SaveItemInf writes the timestamp back under the same literal, so the two values must
            // stay equal.
            return DownloadItemInfo(itemQueryRequestData);
        }

        //物料下载
        private ApiResult DownloadItemInfo(ItemInfoRequestData requestData)
        {
            ApiResult apiResult = new ApiResult();
            ApiHelper apiHelper = new ApiHelper();
            // Requests are posted to the URI read from the request parameters in DownloadToInf.
            apiHelper.ApiUrl = requestData.URL;
            //获取组织ID，暂时后台目前是全部是一个组织
            if (!AppRuntime.InvOrg.HasValue || AppRuntime.InvOrg.Value == 0)
            {
                // An unset or zero inventory organisation is set to 1 on AppRuntime itself, so the
                // value stays in effect beyond this call.
                AppRuntime.InvOrg = 1;
            }
            // The stored timestamp for requestData.Code is sent as the first request parameter;
            // SaveItemInf moves it forward only after a run with no errors.
            var lastUpdateTime = AppRuntime.Service.Resolve<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");

            int pageNumber = 1;
            // Only page 1 is requested, so the page size of 5000 is the most changed items one run
            // can bring in.
            int pageSize = 5000;//保证一次性抓出来
            WebApiRequest request = new WebApiRequest();
            request.ApiType = "ItemQueryController";
            // The remote method takes its parameters by position: timestamp, then page number,
            // then page size.
            request.Parameters = new object[] { lastUpdateTime, pageNumber, pageSize };
            request.Method = "GetItemByPortals";
            request.Context = requestData.Context;
            // This BeginTime is only returned on the empty path; SaveItemInf builds a new
            // ApiResult with its own times.
            apiResult.BeginTime = DateTime.Now;
            var datas = apiHelper.Post<List<ItemInfoData>>(request);
            // A null or empty response returns zero counts and leaves the stored timestamp
            // unchanged.
            if (datas == null || datas.Count == 0)
            {
                apiResult.DataCount = 0;
                apiResult.FailCount = 0;
                apiResult.SuccessCount = 0;
                apiResult.EndTime = DateTime.Now;
                return apiResult;
            }
            apiResult = SaveItemInf(datas);
            return apiResult;
        }

        /// <summary>
        /// 保存增量数据
        /// </summary>
        private ApiResult SaveItemInf(List<ItemInfoData> itemList)
        {
            // Rows are saved oldest first by UpdateDate.
            List<ItemInfoData> datas = itemList.OrderBy(p => p.UpdateDate).ToList();
            ApiResult apiResult = new ApiResult();
            apiResult.DataCount = datas.Count;
            apiResult.ErpErrorDatas = new List<ErpErrorData>();
            apiResult.BeginTime = DateTime.Now;
            // datas is never empty here because DownloadItemInfo returns early on an empty list,
            // so lastData, the newest row, is not null where the timestamp is written.
            ItemInfoData lastData = datas.OrderByDescending(p => p.UpdateDate).FirstOrDefault();
            var codeList = datas.Select(p => p.Code).Distinct().ToList();
            var unitCodeList = datas.Select(p => p.UnitCode).Distinct().ToList();
            var unitMaps = Query<Unit>().Where(p => unitCodeList.Contains(p.Code)).ToList().ToDictionary(p => p.Code);
            foreach (var t in datas)
            {
                try
                {
                    // Each item has its own transaction, so an exception rolls back only that
                    // item's parent, stock and IO-limit staging rows, and the other items still
                    // commit.
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                    PotralItemInf itemInf = new PotralItemInf();
                    // The Id is generated up front because SaveItemIOLimitInfInfo links each
                    // IO-limit row to itemInf.Id.
                    itemInf.GenerateId();
                    itemInf.ErpKey = t.Id.ToString();
                    itemInf.LastUpdateDate = t.UpdateDate;
                    itemInf.Code = t.Code;
                    itemInf.Name = t.Name;
                    itemInf.Description = t.Description;
                    itemInf.ItemState = t.State;
                    itemInf.MinPackingQty = t.MinPackingQty;
                    itemInf.Type = t.Type;
                    itemInf.ConsumeMode = t.ConsumeMode;
                    itemInf.ItemSourceType = t.ItemSourceType;
                    itemInf.SourceType = t.SourceType;
                    itemInf.ItemLabelType = t.ItemLabelType;

                    itemInf.UnitId = t.UnitId;
                    itemInf.UnitCode = t.UnitCode;
                    itemInf.UnitName = t.UnitName;
                    itemInf.SpecificationModel = t.SpecificationModel;
                    itemInf.EnglishDescription = t.EnglishDescription;
                    itemInf.ShortDescription = t.ShortDescription;
                    itemInf.ABCCategory = t.ABCCategory;
                    itemInf.Precision = t.Precision;
                    itemInf.IsVirtualPart = t.IsVirtualPart;
                    itemInf.EnableExtendProperty = t.EnableExtendProperty;
                    itemInf.FEvtatroKcdj = t.FEvtatroKcdj;
                    itemInf.FEvtatroZczh1 = t.FEvtatroZczh1;
                    itemInf.FEvtatroYxqx = t.FEvtatroYxqx;
                    itemInf.FCheckIncoming = t.FCheckIncoming;
                    itemInf.FFinishReceiptOverRate = t.FFinishReceiptOverRate;
                    itemInf.ItemErpWarehouseId = t.ItemErpWarehouseId;
                    itemInf.ItemErpWarehouseCode = t.ItemErpWarehouseCode;
                    itemInf.ItemModel = t.ItemModel;

                    // The stock row is saved before the parent so that the parent can store the
                    // stock row's Id; it is null when the item has no stock data.
                    var itemStockInf = SaveItemStockInfInfo(itemInf, t);
                    itemInf.PotralItemStockDataInfId = itemStockInf?.Id;

                    RepositoryFactory.Save<PotralItemInf>(itemInf);
                    // IO-limit rows are written after the parent because they reference
                    // itemInf.Id.
                    SaveItemIOLimitInfInfo(itemInf, t);
                    scope.Complete();
                    }
                    // An item counts as a success only after its scope has completed without an
                    // exception.
                    apiResult.SuccessCount = apiResult.SuccessCount + 1;
                }
                catch (Exception ex)
                {
                    ErpErrorData erpErrorData = new ErpErrorData();
                    // Only the exception message is kept, and nothing of that item stays in
                    // staging because its scope was never completed.
                    erpErrorData.ErrMsg = ex.Message;
                    apiResult.ErpErrorDatas.Add(erpErrorData);
                }
            }

            string linecode = "PORTAL_ITEM";
            string linename = "门户物料";
            // The timestamp moves to the newest UpdateDate only when every row succeeded; after
            // any failure it stays put, so the next run sends the same value again.
            if (apiResult.ErpErrorDatas.Count <= 0)
            {
                //保存日志
                AppRuntime.Service.Resolve<InterfaceTimestampController>().UpdateInterfaceTimestamp(linecode, linename, lastData.UpdateDate);
            }
            // Failures are derived rather than counted: for example, 10 rows with 8 successes give
            // FailCount 2.
            apiResult.FailCount = apiResult.DataCount - apiResult.SuccessCount;
            apiResult.EndTime = DateTime.Now;
            return apiResult;
        }
        /// <summary>
        /// 保存门户库存信息数据
        /// </summary>
        public virtual PotralItemStockDataInf SaveItemStockInfInfo(PotralItemInf itemInf, ItemInfoData itemInfo)
        {
            // Returns null when the item has no stock data; the caller then stores a null
            // PotralItemStockDataInfId.
            PotralItemStockDataInf itemStockDataInf = null;
            if (itemInfo.ItemStockDataInfo != null)
            {
                var itemStockData = itemInfo.ItemStockDataInfo;
                itemStockDataInf = new PotralItemStockDataInf();
                itemStockDataInf.ErpKey = itemStockData.Id.ToString();
                itemStockDataInf.ShelfLife = itemStockData.ShelfLife;
                itemStockDataInf.EarlyWarnPeriod = itemStockData.EarlyWarnPeriod;
                itemStockDataInf.MinPartition = itemStockData.MinPartition;
                itemStockDataInf.IsElecSenGrade = itemStockData.IsElecSenGrade;
                itemStockDataInf.RoHsGradeValue = itemStockData.RoHsGradeValue;
                itemStockDataInf.IsHumSenGrade = itemStockData.IsHumSenGrade;
                itemStockDataInf.IsSerialNumber = itemStockData.IsSerialNumber;
                // Numeric values from the response are cast directly to the local SerialModel and
                // ShelfLifeUnitEnum types.
                itemStockDataInf.SerialModel = (SerialModel)itemStockData.SerialModel;
                itemStockDataInf.IsBatch = itemStockData.IsBatch;
                itemStockDataInf.IsOverdue = itemStockData.IsOverdue;
                itemStockDataInf.IsFailureEarlyWarn = itemStockData.IsFailureEarlyWarn;
                itemStockDataInf.MaxStockAge = itemStockData.MaxStockAge;
                itemStockDataInf.SluggishStockAge1 = itemStockData.SluggishStockAge1;
                itemStockDataInf.SluggishStockAge2 = itemStockData.SluggishStockAge2;
                itemStockDataInf.ItemId = itemStockData.ItemId;
                itemStockDataInf.ItemCode = itemStockData.ItemCode;
                itemStockDataInf.ItemBatchProgramId = itemStockData.ItemBatchProgramId;
                itemStockDataInf.ItemBatchProgramCode = itemStockData.ItemBatchProgramCode;
                itemStockDataInf.ItemRecheckProgramId = itemStockData.ItemRecheckProgramId;
                itemStockDataInf.ItemRecheckProgramCode = itemStockData.ItemRecheckProgramCode;
                itemStockDataInf.OutShelfLife = itemStockData.OutShelfLife;
                itemStockDataInf.ShelfLifeUnit = (ShelfLifeUnitEnum)itemStockData.ShelfLifeUnit;

                // This save runs inside SaveItemInf's per-item scope, so it rolls back if any
                // later step for that item throws.
                RepositoryFactory.Save<PotralItemStockDataInf>(itemStockDataInf);
            }
            return itemStockDataInf;
        }
        /// <summary>
        /// 保存出入库上限设置
        /// </summary>
        public virtual void SaveItemIOLimitInfInfo(PotralItemInf itemInf, ItemInfoData itemInfo)
        {
            // Each entry becomes a staging row tied to the parent by PotralItemInfId; a null or
            // empty list saves nothing.
            if (itemInfo.ItemIOLimitInfoList != null && itemInfo.ItemIOLimitInfoList.Count() > 0)
            {
                foreach (var itemIOLimitInfo in itemInfo.ItemIOLimitInfoList)
                {
                    PotralItemIOLimitInf entity = new PotralItemIOLimitInf()
                    {
                        PotralItemInfId = itemInf.Id,
                        ErpKey = itemIOLimitInfo.Id.ToString(),
                        ItemId = itemIOLimitInfo.ItemId,
                        ItemCode = itemIOLimitInfo.ItemCode,
                        WarehouseId = itemIOLimitInfo.WarehouseId,
                        WarehouseCode = itemIOLimitInfo.WarehouseCode,
                        InUpLimitMultiple = itemIOLimitInfo.InUpLimitMultiple,
                        MaxInUpLimit = itemIOLimitInfo.MaxInUpLimit,
                        OutUpLimitMultiple = itemIOLimitInfo.OutUpLimitMultiple,
                        MaxOutUpLimit = itemIOLimitInfo.MaxOutUpLimit,
                        OrderType = (CYVIVO.Core.Enums.OrderType)itemIOLimitInfo.OrderType,
                        ReplenishBasis = (CYVIVO.WMS.Common.ReplenishBasis)itemIOLimitInfo.ReplenishBasis,
                    };
                    RepositoryFactory.Save<PotralItemIOLimitInf>(entity);
                }

            }
        }

        /// <summary>
        /// Processes at most one page of 500 staging rows per call; because each row moves to
        /// Success or Failure, the next call picks up the following rows.
        /// </summary>
        public virtual string DownloadItemInfToBusiness(bool isManual = false)
        {
            DownloadBusBaseController downloadBaseController = AppRuntime.Service.Resolve<DownloadBusBaseController>();
            var loadOption = new EagerLoadOptions().LoadWithViewProperty();
            loadOption.LoadWith(PotralItemInf.PotralItemStockDataInfProperty);
            loadOption.LoadWith(PotralItemInf.IOLimitDetailListProperty);
            // Only rows in state Nothing or Retry are selected, in LastUpdateDate order, so within
            // a batch older changes to an item are applied before newer ones.
            var datas = Query<PotralItemInf>().Where(p => p.State == ProcessState.Nothing || p.State == ProcessState.Retry).OrderBy(p=>p.LastUpdateDate).
                ToList(new PagingInfo(1,500), loadOption);//每次只处理500条数据
            var ids=datas.Select(p => p.Id).ToList();
            // The result is a localised summary string with the success and failure counts.
            string result = SaveItems(datas);
            return result;
        }

        private string SaveItems(EntityList<PotralItemInf> datas)
        {
            DownloadBusBaseController downloadBaseController = AppRuntime.Service.Resolve<DownloadBusBaseController>();
            // startTime is reset for each row, so the closing summary log carries the last row's
            // start time, or this value if the batch is empty.
            DateTime startTime = DateTime.Now;
            DateTime endTime;
            int successCount = 0;
            int failCount = 0;
            ItemController itemController = AppRuntime.Service.Resolve<ItemController>();
            var loadOption = new EagerLoadOptions().LoadWithViewProperty();

            // Existing items are looked up by the distinct staging codes; ToDictionary throws if
            // the result holds two items with the same code.
            var items = itemController.GetItems(datas.Select(p => p.Code).Distinct().ToList());
            var itemMaps = items.ToDictionary(p => p.Code);
            // Staging rows with an empty unit code are left out here and fail later in the loop.
            var unitMaps = itemController.GetUnitList(datas.Where(p => p.UnitCode.IsNotEmpty()).Select(p=>p.UnitCode).Distinct().ToList()).ToDictionary(p => p.Code);

            var itemIds = items.Select(p=>p.Id).ToList();
            
            // ItemStockData is loaded in chunks via SplitContains, reduced to one record per
            // ItemCode (the first one found), and keyed by item code for SaveItemStockData.
            var itemStockDataMaps = IEnumerableExtension.DistinctBy(itemIds.SplitContains(pIds => Query<ItemStockData>().Where(p => pIds.Contains(p.ItemId)).ToList(null, loadOption)), p => p.ItemCode).ToDictionary(p => p.ItemCode);
            // IO limits are keyed as ItemCode + "_" + WarehouseCode, keeping the first per key;
            // for example item "A01" in warehouse "W1" becomes "A01_W1", the same key that
            // SaveItemIOLimitList builds.
            var itemIOLimitMaps = itemIds.SplitContains(pIds => Query<ItemIOLimit>().Where(p => pIds.Contains(p.ItemId)).ToList(null, loadOption)).GroupBy(p => p.ItemCode + "_" + p.WarehouseCode).ToDictionary(p=>p.Key,s=>s.FirstOrDefault());

            var potralItemStockDataInfIds = datas.Select(p => p.PotralItemStockDataInfId).ToList();
            // Staging stock rows are keyed by their own Id, which SaveItem matches against each
            // row's PotralItemStockDataInfId.
            var PotralItemStockDataInfMaps = potralItemStockDataInfIds.SplitContains(pIds => Query<PotralItemStockDataInf>().Where(p => pIds.Contains(p.Id)).ToList(null, loadOption)).GroupBy(p=>p.Id).ToDictionary(p=>p.Key,p=>p.FirstOrDefault());

            var potralItemIds = datas.Select(p => p.Id).ToList();
            // Staging IO-limit rows are grouped under the Id of their parent staging row.
            var PotralItemIOLimitInfMaps = potralItemIds.SplitContains(pIds => Query<PotralItemIOLimitInf>().Where(p => pIds.Contains(p.PotralItemInfId)).ToList(null, loadOption)).GroupBy(p => p.PotralItemInfId).ToDictionary(p=>p.Key,p=>p.ToList());

            // Codes come from the eager-loaded stock navigation property, so rows without stock
            // data add a null entry to the code list.
            var itemBatchProgramCodes = datas.Select(p => p.PotralItemStockDataInf?.ItemBatchProgramCode).Distinct().ToList();
            var itemBatchProgramMaps = Query<ItemBatchProgram>().Where(p => itemBatchProgramCodes.Contains(p.Code)).ToList().ToDictionary(p => p.Code);

            // Every warehouse is loaded, keyed by code, for the IO-limit warehouse checks.
            var wareHouseMaps= Query<CYVIVO.Warehouses.Warehouse>().ToList(null, loadOption).ToDictionary(p => p.Code);
            var erpWhCodes = datas.Where(p => p.ItemErpWarehouseCode.IsNotEmpty()).Select(p => p.ItemErpWarehouseCode).Distinct().ToList();
            // Only the ERP warehouses referenced by this batch are loaded.
            var erpWhMaps = erpWhCodes.SplitContains(codes => Query<ErpWarehouse>().Where(p => codes.Contains(p.Code)).ToList(null, loadOption)).ToDictionary(p => p.Code);
            foreach (PotralItemInf data in datas)
            {
                // Records a unit created for this row so it can be removed from the cache if the
                // row's transaction rolls back.
                Unit createdUnit = null;
                try
                {
                    // One transaction per staging row: the unit, item, stock data, IO limits and
                    // the Success state commit together or not at all.
                    using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("INTERFACE"))
                    {
                        startTime = DateTime.Now;
                        // A row without a unit code fails, because SetItemValue looks the unit up
                        // by code.
                        if (data.UnitCode.IsNullOrEmpty())
                        {
                            throw new ValidationException("物料【{0}】的单位编码为空".L10nFormat(data.Code));
                        }
                        Unit unit = null;
                        // A missing unit is created and cached, so later rows with the same code
                        // reuse it instead of creating another.
                        if (!unitMaps.TryGetValue(data.UnitCode, out unit))
                        {
                            unit = new Unit() { Code = data.UnitCode, Name = data.UnitName };
                            unit.GenerateId();
                            RepositoryFactory.Save(unit);
                            unitMaps.Add(data.UnitCode, unit);
                            createdUnit = unit;
                        }

                        this.SaveItem(data, itemMaps, unitMaps, itemStockDataMaps, itemBatchProgramMaps,
                            itemIOLimitMaps, wareHouseMaps, erpWhMaps, PotralItemStockDataInfMaps, PotralItemIOLimitInfMaps);
                        // The Success state is written inside the transaction, so it rolls back
                        // with the rest if Complete is not reached.
                        downloadBaseController.UpdateCuxDataState<PotralItemInf>(data, ProcessState.Success);
                        successCount++;
                        transactionScope.Complete();
                    }
                }
                catch (Exception ex)
                {
                    //处理失败
                    if (createdUnit != null)
                    {
                        // The created unit's save was rolled back, so it is removed from the
                        // cache; a later row with the same code then creates it again.
                        unitMaps.Remove(data.UnitCode);
                    }
                    // Runs after the scope is disposed, so the Failure state and the per-row log
                    // (counts 1, 0, 1 and the staging row Id) persist even though the row's
                    // changes rolled back.
                    downloadBaseController.UpdateCuxDataState<PotralItemInf>(data, ProcessState.Failure);
                    failCount++;
                    endTime = DateTime.Now;
                    //保存log
                    downloadBaseController.SaveDownloadERPLog(JobType.Item, 1, 0, 1, JobDirection.Download, JobMode.Main, ProcessState.Failure, startTime, endTime, OperationType.Add, ex.Message, data.Id.ToString());
                }
            }
            endTime = DateTime.Now;
            //保存log
            downloadBaseController.SaveDownloadERPLog(JobType.Item, datas.Count(), successCount, failCount, JobDirection.Download, JobMode.Main, ProcessState.Success, startTime, endTime, OperationType.Add);
            return "业务表更新完成，成功[{0}]条，失败[{1}]条。".L10nFormat(successCount, failCount);
        }

        /// <summary>
        /// 保存单个物料数据
        /// </summary>
        private void SaveItem(PotralItemInf data,
            Dictionary<string, Item> itemMaps,
            Dictionary<string, Unit> unitMaps,
            Dictionary<string, ItemStockData> itemStockDataMaps,
            Dictionary<string, ItemBatchProgram> itemBatchProgramMaps,
            Dictionary<string, ItemIOLimit> itemIOLimitMaps,
            Dictionary<string, CYVIVO.Warehouses.Warehouse> wareHouseMaps,
            Dictionary<string, ErpWarehouse> erpWhMaps,
            Dictionary<string, PotralItemStockDataInf> PotralItemStockDataInfMaps,
            Dictionary<string, List<PotralItemIOLimitInf>> PotralItemIOLimitInfMaps
            )
        {
            DownloadBusBaseController downloadBaseController = AppRuntime.Service.Resolve<DownloadBusBaseController>();

            #region 物料
            Item item;
            string code = data.Code;
            // An empty item code throws, which fails only this row in SaveItems.
            if (code.IsNullOrEmpty())
            {
                throw new ValidationException("物料编码为空".L10nFormat(code));
            }

            // Delete rows never reach the update path: an existing item is handed to DeleteEntity,
            // and a delete for an unknown code does nothing; the row is still marked Success by
            // the caller.
            if (itemMaps.ContainsKey(code))
            {
                //xml配置：删除的待添加业务
                if (data.IsDelete == true)
                {
                    downloadBaseController.DeleteEntity(itemMaps, code, itemMaps[code]);
                    return;
                }
            }
            else
            {
                if (data.IsDelete == true)
                {
                    //xml配置：删除的待添加业务
                    return;
                }
            }

            if (!itemMaps.ContainsKey(code))
            {
                // A new Item is put into the shared map, so a later row in the same batch with
                // this code updates the same instance.
                itemMaps.Add(code, new Item());
            }
            item = itemMaps[code];
            // SetItemValue throws when the ERP warehouse code is unknown, which fails the whole
            // row.
            this.SetItemValue(item, data, unitMaps, erpWhMaps);

            PotralItemStockDataInf potralItemStockDataInf;
            // Stock data is applied only when the staging row points to a stock row that was
            // loaded into the map.
            if (data.PotralItemStockDataInfId != null && PotralItemStockDataInfMaps.TryGetValue(data.PotralItemStockDataInfId, out potralItemStockDataInf))
            {
                //更新物料库存信息
                this.SaveItemStockData(item, data, itemStockDataMaps, itemBatchProgramMaps, potralItemStockDataInf);
            }
            
            // The item is saved before the IO limits, which copy item.Id.
            RepositoryFactory.Save<Item>(item);
            List<PotralItemIOLimitInf> IOLimitDetailList;
            if (PotralItemIOLimitInfMaps.TryGetValue(data.Id, out IOLimitDetailList))
            {
                this.SaveItemIOLimitList(item, data, itemIOLimitMaps, wareHouseMaps, IOLimitDetailList);
            }
            #endregion
        }

        /// <summary>
        /// 设置物料基本信息
        /// </summary>
        private void SetItemValue(Item item, PotralItemInf p, Dictionary<string, Unit> unitDic,Dictionary<string, ErpWarehouse> erpWhDic)
        {
            ErpWarehouse erpWarehouse = null;
            // A non-empty ERP warehouse code must match a loaded ErpWarehouse, otherwise the row
            // fails; an empty code leaves ItemErpWarehouseId null.
            if (p.ItemErpWarehouseCode.IsNotEmpty() && !erpWhDic.TryGetValue(p.ItemErpWarehouseCode, out erpWarehouse))
            {
                throw new ValidationException("同步物料【{0}】时，未找到ERP子库编码【{1}】".L10nFormat(p.Code, p.ItemErpWarehouseCode));
            }
            item.Code = p.Code;
            item.Name = p.Name;
            item.Description = p.Description;
            item.State = p.ItemState;
            item.MinPackingQty = p.MinPackingQty;
            item.Type = p.Type;
            item.ConsumeMode = p.ConsumeMode;
            item.ItemSourceType = p.ItemSourceType;
            item.SourceType = p.SourceType;
            item.ItemLabelType = p.ItemLabelType;
            // The indexer does not fail because SaveItems creates and caches a missing unit before
            // calling SaveItem.
            item.UnitId = unitDic[p.UnitCode].Id;
            item.SpecificationModel = p.SpecificationModel;
            item.EnglishDescription = p.EnglishDescription;
            item.ShortDescription = p.ShortDescription;
            item.ABCCategory = p.ABCCategory;
            item.Precision = p.Precision;
            item.IsVirtualPart = p.IsVirtualPart;
            item.FEvtatroKcdj = p.FEvtatroKcdj;
            item.FEvtatroZczh1 = p.FEvtatroZczh1;
            item.FEvtatroYxqx = p.FEvtatroYxqx;
            item.FCheckIncoming = p.FCheckIncoming;
            item.FFinishReceiptOverRate = p.FFinishReceiptOverRate;
            item.ItemErpWarehouseId = erpWarehouse?.Id;
            item.ItemModel = p.ItemModel;
            // Marks the item as coming from synchronisation rather than manual entry.
            item.IsFromSync = true;
        }
        /// <summary>
        /// 保存物料库存信息
        /// </summary>
        public virtual void SaveItemStockData(Item item, PotralItemInf itemInf, Dictionary<string, ItemStockData> itemStockDataDic, Dictionary<string, ItemBatchProgram> itemBatchProgramDic, PotralItemStockDataInf potralItemStockDataInf)
        {
            if (potralItemStockDataInf!=null)
            {
                var itemStockDataInf = potralItemStockDataInf;
                ItemStockData itemStockData;
                // The stock record is found by item code; when there is none, a new one is created
                // with the item's Id and cached for later rows in the batch.
                if (!itemStockDataDic.TryGetValue(item.Code, out itemStockData))
                {
                    itemStockData = new ItemStockData();
                    itemStockData.ItemId = item.Id;
                    itemStockDataDic.Add(item.Code, itemStockData);
                }
                // An empty batch program code clears the link; a non-empty code missing from the
                // loaded programs throws on the indexer and fails the row.
                itemStockData.ItemBatchProgramId = itemStockDataInf.ItemBatchProgramCode.IsNotEmpty() ? itemBatchProgramDic[itemStockDataInf.ItemBatchProgramCode]?.Id : null;

                itemStockData.ShelfLife = itemStockDataInf.ShelfLife;
                itemStockData.EarlyWarnPeriod = itemStockDataInf.EarlyWarnPeriod;
                itemStockData.MinPartition = itemStockDataInf.MinPartition;
                itemStockData.IsElecSenGrade = itemStockDataInf.IsElecSenGrade;
                itemStockData.RoHsGradeValue = itemStockDataInf.RoHsGradeValue;
                itemStockData.IsHumSenGrade = itemStockDataInf.IsHumSenGrade;
                itemStockData.IsSerialNumber = itemStockDataInf.IsSerialNumber;
                itemStockData.SerialModel = itemStockDataInf.SerialModel;
                itemStockData.IsBatch = itemStockDataInf.IsBatch;
                itemStockData.IsOverdue = itemStockDataInf.IsOverdue;
                itemStockData.IsFailureEarlyWarn = itemStockDataInf.IsFailureEarlyWarn;
                itemStockData.MaxStockAge = itemStockDataInf.MaxStockAge;
                itemStockData.SluggishStockAge1 = itemStockDataInf.SluggishStockAge1;
                itemStockData.SluggishStockAge2 = itemStockDataInf.SluggishStockAge2;
                itemStockData.OutShelfLife = itemStockDataInf.OutShelfLife;
                itemStockData.ShelfLifeUnit = itemStockDataInf.ShelfLifeUnit;

                // Attaches the stock record to the item; SaveItem saves the item right after this
                // call.
                ItemStockDataDetailProperty.SetItemStockData(item, itemStockData);
            }
        }

        /// <summary>
        /// 保存出入库上线设置
        /// </summary>
        public virtual void SaveItemIOLimitList(Item item, PotralItemInf itemInf, Dictionary<string, ItemIOLimit> itemIOLimitDic, Dictionary<string, CYVIVO.Warehouses.Warehouse> wareHouseDic, List<PotralItemIOLimitInf> IOLimitDetailList)
        {
            if (IOLimitDetailList != null && IOLimitDetailList.Count() > 0)
            {
                foreach (var IOLimitDetail in IOLimitDetailList)
                {
                    CYVIVO.Warehouses.Warehouse warehouse;
                    // An unknown warehouse code throws, which rolls back this row's item and stock
                    // changes as well.
                    if(!wareHouseDic.TryGetValue(IOLimitDetail.WarehouseCode, out warehouse))
                    {
                        throw new ValidationException("仓库编码【{0}】不存在".L10nFormat(IOLimitDetail.WarehouseCode));
                    }

                    string key = IOLimitDetail.ItemCode + "_" + IOLimitDetail.WarehouseCode;
                    ItemIOLimit ItemIOLimit;
                    // A new limit is cached under the key, so a repeated item and warehouse pair
                    // in the batch updates the same record.
                    if (!itemIOLimitDic.TryGetValue(key, out ItemIOLimit))
                    {
                        ItemIOLimit = new ItemIOLimit();
                        itemIOLimitDic.Add(key, ItemIOLimit);
                    }
                    ItemIOLimit.ItemId = item.Id;
                    ItemIOLimit.WarehouseId = warehouse.Id;
                    ItemIOLimit.InUpLimitMultiple = IOLimitDetail.InUpLimitMultiple;
                    ItemIOLimit.MaxInUpLimit = IOLimitDetail.MaxInUpLimit;
                    ItemIOLimit.OutUpLimitMultiple = IOLimitDetail.OutUpLimitMultiple;
                    ItemIOLimit.MaxOutUpLimit = IOLimitDetail.MaxOutUpLimit;
                    ItemIOLimit.OrderType = IOLimitDetail.OrderType;
                    ItemIOLimit.ReplenishBasis = IOLimitDetail.ReplenishBasis;
                    // Each limit is saved individually, inside the caller's per-row transaction.
                    RepositoryFactory.Save<ItemIOLimit>(ItemIOLimit);
                }
            }
        }

    }
}
