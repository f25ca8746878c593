/*
 * Pulls warehouse master data from a remote portal API and upserts it into local entities, in four
 * parallel flows: warehouses, ERP sub-warehouses, storage areas and storage locations. Each
 * Download method reads a stored last-update time, posts it to a remote WareHouseQueryController
 * method through ApiHelper, and hands the returned list to the matching Save method. Each Save
 * method loads the existing rows up front into dictionaries, updates or creates one entity per
 * incoming item, and records per-item errors without stopping the batch. The stored timestamp is
 * advanced to the newest incoming UpdateTime only when the whole batch saved without any error.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.Warehouses;
using CYVIVO.ZalreFen.Datas;
using System;
using System.Collections.Generic;
using System.Linq;
using StorageLocationData = CYVIVO.ZalreFen.Datas.StorageLocationData;

namespace CYVIVO.ZalreFen.Portal.Download.WareHouses
{
    /// <summary>
    /// 门户下载
    /// </summary>
    public class PortalWareHouseController : DomainController
    {
        #region 门户下载仓库信息
        /// <summary>
        /// 门户下载仓库信息
        /// </summary>
        /// <returns></returns>
        public virtual ApiResult DownloadWareHouseDatas(WareHouseRequstData requestData)
        {
            //调用接口
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;
            //缓存中取出最后更新时间
            InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
            // The last-update time is looked up under the caller-supplied requestData.Code and
            // sent as the only parameter, so the remote side can return just the rows changed
            // since then.
            DateTime updatetime = timestampController.GetLastUpdateDate(requestData.Code);
            WebApiRequest webApiRequest = new WebApiRequest()
            {
                Method = "PortalGetWareHouses",
                Context = requestData.Context,
                ApiType = "WareHouseQueryController",
                Parameters = new object[] { updatetime },
            };
            // The deserialized list is passed unchanged to SaveWareHouses, which reads its Count
            // first, so this flow expects a list back from the call.
            List<WareHouseInfoData> datas = apiHelper.Post<List<WareHouseInfoData>>(webApiRequest);
            return SaveWareHouses(datas);
        }

        /// <summary>
        /// 保存仓库
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public virtual ApiResult SaveWareHouses(List<WareHouseInfoData> datas)
        {
            // The result records a begin and end time around the batch, plus total, success and
            // failure counts and one ErpErrorData per failed item.
            ApiResult apiResult = new ApiResult();
            apiResult.DataCount = datas.Count;
            apiResult.ErpErrorDatas = new List<ErpErrorData>();
            apiResult.BeginTime = DateTime.Now;
            // The save step writes the timestamp under this fixed code, while the download step
            // reads it under requestData.Code.
            string interfaceCode = "PORTAL_WAREHOUSE";
            string interfaceName = "仓库门户接口";
            // Ordering by UpdateTime descending picks the newest item, and its time becomes the
            // next watermark. For items stamped T1 < T3 < T2, T2 is stored. On an empty list this
            // is null and the timestamp is left alone.
            var lastItem = datas.OrderByDescending(p => p.UpdateTime).FirstOrDefault();
            // Distinct codes keep the IN-style lookup small. Only warehouses already stored with
            // one of these codes are fetched.
            List<string> wareCodeList = datas.Select(p => p.Code).Distinct().ToList();
            //获取已存在的仓库
            var wareList = this.Query<Warehouse>().Where(p => wareCodeList.Contains(p.Code)).ToList();
            // ToDictionary throws if two stored warehouses share a code. It sits outside the
            // per-item try, so that would fail the whole call before any item is saved.
            var wareDic = wareList.ToDictionary(p => p.Code);
            // Each item has its own try, so one failed save adds an error entry and the loop moves
            // on to the next item.
            datas.ForEach(p =>
            {
                try
                {
                    Warehouse wareHouse = null;
                    // This is an upsert keyed on Code. A found entity is updated in place and
                    // keeps its Id; otherwise a new one gets a fresh Id before its fields are
                    // copied.
                    if (!wareDic.TryGetValue(p.Code, out wareHouse))
                    {
                        wareHouse = new Warehouse();
                        wareHouse.GenerateId();
                    }
                    wareHouse.Code = p.Code;
                    wareHouse.Name = p.Name;
                    wareHouse.Category = p.Category;
                    wareHouse.SimpleCode = p.SimpleCode;
                    wareHouse.IsFrozen = p.IsFrozen;
                    wareHouse.LibraryType = p.LibraryType;
                    wareHouse.SourceKey = p.SourceKey;
                    wareHouse.Save();

                    // SuccessCount only rises after Save returns. FailCount is derived from it
                    // later, so each item must bump it at most once.
                    apiResult.SuccessCount++;
                }
                catch (Exception ex)
                {
                    ErpErrorData errorData = new ErpErrorData();
                    errorData.ErrMsg = ex.Message;
                    apiResult.ErpErrorDatas.Add(errorData);
                }
            });
            // Any single error blocks the timestamp update, so the next download asks again from
            // the old time and re-fetches the failed rows. For example, with 5 items and 2 errors
            // nothing is written and all 5 may come back next run.
            if (apiResult.ErpErrorDatas.Count <= 0 && lastItem != null) //如果【没有错误】、【成功数】>0，则更新时间戳
            {
                InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
                timestampController.UpdateInterfaceTimestamp(interfaceCode, interfaceName, lastItem.UpdateTime);
            }
            // Failures are computed as total minus successes rather than counted directly. Any
            // item that did not reach the increment counts as failed: 5 items with 3 saved gives
            // FailCount 2.
            apiResult.FailCount = apiResult.DataCount - apiResult.SuccessCount;
            apiResult.EndTime = DateTime.Now;
            return apiResult;
        }
        #endregion

        #region 门户下载ERP仓库信息
        /// <summary>
        /// 门户下载ERP仓库信息
        /// </summary>
        /// <returns></returns>
        public virtual ApiResult DownloadErpWarehouseDatas(ErpWareHouseRequstData requestData)
        {
            //调用接口
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;
            //缓存中取出最后更新时间
            InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
            // The same read-timestamp, post and save pattern as the warehouse download, but
            // against PortalGetErpWareHouses.
            DateTime updatetime = timestampController.GetLastUpdateDate(requestData.Code);
            WebApiRequest webApiRequest = new WebApiRequest()
            {
                Method = "PortalGetErpWareHouses",
                Context = requestData.Context,
                ApiType = "WareHouseQueryController",
                Parameters = new object[] { updatetime },
            };
            List<ErpWarehouseData> datas = apiHelper.Post<List<ErpWarehouseData>>(webApiRequest);
            return SaveErpWarehouses(datas);
        }

        /// <summary>
        /// 保存ERP子库
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public virtual ApiResult SaveErpWarehouses(List<ErpWarehouseData> datas)
        {
            ApiResult apiResult = new ApiResult();
            apiResult.DataCount = datas.Count;
            apiResult.ErpErrorDatas = new List<ErpErrorData>();
            apiResult.BeginTime = DateTime.Now;
            string interfaceCode = "PORTAL_ERPWAREHOUSE";
            string interfaceName = "ERP子库门户接口";
            // Picks the newest UpdateTime as the watermark, and is null when the list is empty.
            var lastItem = datas.OrderByDescending(p => p.UpdateTime).FirstOrDefault();
            List<string> ErpWareCodeList = datas.Select(p => p.Code).Distinct().ToList();
            //获取已存在的数据
            var wareList = this.Query<ErpWarehouse>().Where(p => ErpWareCodeList.Contains(p.Code)).ToList();
            // ERP sub-warehouses are matched by Code alone. Duplicate stored codes would make
            // ToDictionary throw before the loop starts.
            var erpWareDic = wareList.ToDictionary(p => p.Code);
            datas.ForEach(p =>
            {
                try
                {
                    ErpWarehouse erpWare = null;
                    // If the code is missing from the dictionary, a new ErpWarehouse with a fresh
                    // Id is created; otherwise the stored one is overwritten field by field.
                    if (!erpWareDic.TryGetValue(p.Code, out erpWare))
                    {
                        erpWare = new ErpWarehouse();
                        erpWare.GenerateId();
                    }
                    erpWare.Code = p.Code;
                    erpWare.Name = p.Name;
                    erpWare.IsScan = p.IsScan;
                    erpWare.WarehouseCode = p.WarehouseCode;
                    erpWare.WarehouseName = p.WarehouseName;
                    erpWare.StorageAreaId = p.StorageAreaId;
                    erpWare.StorageLocationId = p.StorageLocationId;
                    erpWare.WmsInvOrg = p.WmsInvOrg;
                    erpWare.State = p.State;
                    erpWare.ErpOrgId = p.ErpOrgId;
                    erpWare.ErpOrgCode = p.ErpOrgCode;
                    erpWare.ErpOrgName = p.ErpOrgName;

                    // A Save failure is caught below and recorded as one error. The items before
                    // and after it still get saved.
                    erpWare.Save();
                    apiResult.SuccessCount++;
                }
                catch (Exception ex)
                {
                    ErpErrorData errorData = new ErpErrorData();
                    errorData.ErrMsg = ex.Message;
                    apiResult.ErpErrorDatas.Add(errorData);
                }
            });
            // The timestamp is only advanced when no item failed and at least one item arrived.
            if (apiResult.ErpErrorDatas.Count <= 0 && lastItem != null)
            {
                InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
                timestampController.UpdateInterfaceTimestamp(interfaceCode, interfaceName, lastItem.UpdateTime);
            }
            // FailCount is derived as the total minus successes, which matches the number of
            // caught exceptions in this loop.
            apiResult.FailCount = apiResult.DataCount - apiResult.SuccessCount;
            apiResult.EndTime = DateTime.Now;
            return apiResult;
        }
        #endregion

        #region 仓库门户接口 门户下载库区
        /// <summary>
        /// 仓库门户接口-库区
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public virtual ApiResult DownloadStorageAreas(StorageAreaDataRequstData requestData)
        {
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;

            //缓存中取出最后更新时间
            InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
            // The timestamp is keyed by requestData.Code, and the storage areas changed since then
            // are requested through PortalGetStorageAreas.
            DateTime updatetime = timestampController.GetLastUpdateDate(requestData.Code);
            WebApiRequest webApiRequest = new WebApiRequest()
            {
                Method = "PortalGetStorageAreas",
                Context = requestData.Context,
                ApiType = "WareHouseQueryController",
                Parameters = new object[] { updatetime },
            };
            List<StorageAreaData> datas = apiHelper.Post<List<StorageAreaData>>(webApiRequest);
            return SaveStorageAreas(datas);
        }

        /// <summary>
        /// 保存库区
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public virtual ApiResult SaveStorageAreas(List<StorageAreaData> datas)
        {
            ApiResult apiResult = new ApiResult();
            apiResult.DataCount = datas.Count;
            apiResult.ErpErrorDatas = new List<ErpErrorData>();
            apiResult.BeginTime = DateTime.Now;
            string interfaceCode = "PORTAL_STORAGEAREA";
            string tn = "库区门户接口";
            // The newest UpdateTime becomes the watermark written after a clean batch.
            var lastItem = datas.OrderByDescending(p => p.UpdateTime).FirstOrDefault();
            // Codes are not made distinct here. Repeats only lengthen the Contains list and do not
            // change which rows match.
            List<string> storageAreaCodeList = datas.Select(p => p.Code).ToList();
            // Stored areas are matched by the pair of area code and warehouse code, so the same
            // area code under two warehouses stays two entries. The query narrows on code only,
            // and the tuple key separates the warehouses. Duplicate pairs would make ToDictionary
            // throw.
            var storageAreaDic = this.Query<StorageArea>().Where(p => storageAreaCodeList.Contains(p.Code)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => Tuple.Create(p.Code, p.WarehouseCode));
            // All warehouses are loaded once so each item's WarehouseCode can be resolved to an Id
            // without a query per item.
            var warehouseDic = this.Query<Warehouse>().ToList().ToDictionary(p => p.Code);
            foreach (var item in datas)
            {
                try
                {
                    // The lookup key must match the dictionary's tuple shape, so Tuple.Create
                    // compares by value for both parts.
                    var key = Tuple.Create(item.Code, item.WarehouseCode);
                    StorageArea data = null;
                    if (!storageAreaDic.TryGetValue(key, out data))
                    {
                        data = new StorageArea();
                        data.GenerateId();
                    }
                    // Fields are copied before the warehouse check. When the warehouse is missing,
                    // the entity is changed in memory but never saved.
                    data.Code = item.Code;
                    data.Name = item.Name;
                    data.IsFrozen = item.IsFrozen;
                    data.LibraryType = item.LibraryType;
                    data.State = item.State;
                    data.IsAutomatedArea = item.IsAutomatedArea;
                    data.GroundingType = item.GroundingType;
                    data.IsAllowManualGrounding = item.IsAllowManualGrounding;

                    // An unknown warehouse code is recorded as an error and the item is skipped. A
                    // foreach is used here so that continue can move straight to the next item.
                    if (!warehouseDic.TryGetValue(item.WarehouseCode, out Warehouse targetWarehouse))
                    {
                        ErpErrorData error = new ErpErrorData();
                        error.ErrMsg = "找不到仓库【{0}】".FormatArgs(item.WarehouseCode);
                        apiResult.ErpErrorDatas.Add(error);
                        // Skipped items never reach SuccessCount, so the subtraction below counts
                        // them as failures, and they also block the timestamp update.
                        continue;
                    }
                    // The area is linked by the resolved warehouse Id, not by the incoming code.
                    data.WarehouseId = targetWarehouse.Id;
                    data.Save();
                    apiResult.SuccessCount++;
                }
                catch (Exception ex)
                {
                    ErpErrorData errorData = new ErpErrorData();
                    errorData.ErrMsg = ex.Message;
                    apiResult.ErpErrorDatas.Add(errorData);
                }
            }
            // As with the other flows, one missing warehouse or one exception keeps the old
            // timestamp, so the whole change window is fetched again next time.
            if (apiResult.ErpErrorDatas.Count <= 0 && lastItem != null) //如果【没有错误】、【成功数】>0，则更新时间戳
            {
                InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
                timestampController.UpdateInterfaceTimestamp(interfaceCode, tn, lastItem.UpdateTime);
            }
            // FailCount covers both caught exceptions and items skipped for a missing warehouse.
            apiResult.FailCount = apiResult.DataCount - apiResult.SuccessCount;
            apiResult.EndTime = DateTime.Now;
            return apiResult;
        }
        #endregion

        #region 门户下载库位

        /// <summary>
        /// 仓库门户接口-库位
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public virtual ApiResult DownloadStorageLocations(StorageLocationRequstData requestData)
        {
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;

            //缓存中取出最后更新时间
            InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
            // The storage-location request follows the same pattern and posts the last-update time
            // to PortalGetStoLocations.
            DateTime updatetime = timestampController.GetLastUpdateDate(requestData.Code);
            WebApiRequest webApiRequest = new WebApiRequest()
            {
                Method = "PortalGetStoLocations",
                Context = requestData.Context,
                ApiType = "WareHouseQueryController",
                Parameters = new object[] { updatetime },
            };
            List<StorageLocationData> datas = apiHelper.Post<List<StorageLocationData>>(webApiRequest);
            return SaveStorageLocations(datas);
        }

        /// <summary>
        /// 保存库位
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public virtual ApiResult SaveStorageLocations(List<StorageLocationData> datas)
        {
            ApiResult apiResult = new ApiResult();
            apiResult.DataCount = datas.Count;
            apiResult.ErpErrorDatas = new List<ErpErrorData>();
            apiResult.BeginTime = DateTime.Now;
            string interfaceCode = "PORT_STORAGELOCATION";
            string tn = "库位门户接口";
            // The newest UpdateTime among the incoming locations is kept for the timestamp write
            // at the end.
            var lastItem = datas.OrderByDescending(p => p.UpdateTime).FirstOrDefault();
            List<string> stoLocaCodeList = datas.Select(p => p.Code).ToList();
            // Locations are keyed by their code paired with their warehouse code, mirroring the
            // storage-area key, so equal codes in different warehouses remain separate.
            var stoLocaDic = this.Query<StorageLocation>().Where(p => stoLocaCodeList.Contains(p.Code)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => Tuple.Create(p.Code, p.WarehouseCode));
            // Every warehouse, area and ERP sub-warehouse is loaded once up front. The loop then
            // resolves each reference from memory.
            var wareDic = this.Query<Warehouse>().ToList(null, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => p.Code);
            // Areas are keyed by the pair of area code and warehouse code, so an item's AreaCode
            // is looked up only within its own warehouse.
            var storageAreaDic = this.Query<StorageArea>().ToList(null, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => Tuple.Create(p.Code, p.WarehouseCode));
            // Two WMS warehouses can map to one ERP warehouse code; the first one is used.
            var erpWareDic = this.Query<ErpWarehouse>().ToList(null, new EagerLoadOptions().LoadWithViewProperty()).GroupBy(p => p.Code).ToDictionary(g => g.Key, g => g.First());
            foreach (var item in datas)
            {
                // One error object is created per item and is reused by whichever check or catch
                // fails, so an item adds at most one error entry.
                ErpErrorData errorData = new ErpErrorData();
                var stoLocaKey = Tuple.Create(item.Code, item.WarehouseCode);
                var storageAreakey = Tuple.Create(item.AreaCode, item.WarehouseCode);
                StorageLocation data = null;
                try
                {
                    // The checks run in a fixed order: warehouse, then area within that warehouse,
                    // then the optional ERP sub-warehouse. The first miss records its message and
                    // skips the item.
                    if (!wareDic.TryGetValue(item.WarehouseCode, out Warehouse ware))
                    {
                        errorData.ErrMsg = "仓库【{0}】不存在".FormatArgs(item.WarehouseCode);
                        apiResult.ErpErrorDatas.Add(errorData);
                        continue;
                    }
                    // The area key pairs AreaCode with the item's WarehouseCode, so an area that
                    // exists only under another warehouse is reported as missing.
                    if (!storageAreaDic.TryGetValue(storageAreakey, out StorageArea sa))
                    {
                        errorData.ErrMsg = "仓库【{0}】对应的库区【{1}】不存在".FormatArgs(item.WarehouseCode, item.AreaCode);
                        apiResult.ErpErrorDatas.Add(errorData);
                        continue;
                    }
                    // An empty ErpWarehouseCode is allowed and skips this check. A non-empty code
                    // must exist among the loaded ERP sub-warehouses.
                    if (!item.ErpWarehouseCode.IsNullOrEmpty() && !erpWareDic.TryGetValue(item.ErpWarehouseCode, out ErpWarehouse erpWarehouse))
                    {
                        errorData.ErrMsg = "库位【{0}】对应的ERP子库【{1}】不存在;".FormatArgs(item.Code, item.ErpWarehouseCode);
                        apiResult.ErpErrorDatas.Add(errorData);
                        continue;
                    }
                    // Only after all references are resolved is an existing location reused or a
                    // new one created. A skipped item never creates an entity.
                    if (!stoLocaDic.TryGetValue(stoLocaKey, out data))
                    {
                        data = new StorageLocation();
                        data.GenerateId();
                    }
                    data.Code = item.Code;
                    data.Name = item.Name;
                    data.IsFrozen = item.IsFrozen;
                    data.ErpInvOrg = item.ErpInvOrg;
                    // The indexer is only reached for a code that passed the check above. An empty
                    // code stores null instead of an Id.
                    data.ErpWarehouseId = !string.IsNullOrEmpty(item.ErpWarehouseCode) ? erpWareDic[item.ErpWarehouseCode].Id : (double?)null;
                    data.ErpLocation = item.ErpLocation;
                    data.State = item.State;
                    // Both the warehouse and the area indexers are reached only after their
                    // TryGetValue checks succeeded, so these lookups find an entry.
                    data.WarehouseId = wareDic[item.WarehouseCode].Id;
                    data.LibraryType = item.LibraryType;
                    data.AreaId = storageAreaDic[storageAreakey].Id;
                    data.IsLayIn = item.IsLayIn;
                    data.IsPick = item.IsPick;
                    data.IsFocus = item.IsFocus;
                    data.IsTemporary = item.IsTemporary;
                    data.SourceKey = item.SourceKey;
                    data.RowNo = item.RowNo;
                    data.LayerNo = item.LayerNo;
                    data.ColumnNo = item.ColumnNo;
                    data.Depth = item.Depth;
                    data.IsInLock = item.IsInLock;
                    data.IsOutLock = item.IsOutLock;
                    data.IsBackup = item.IsBackup;
                    data.RoutewayId = item.RoutewayId;
                    data.IsMaxDepth = item.IsMaxDepth;
                    data.IsAutomatedStorage = item.IsAutomatedStorage;
                    data.IsDefault = item.IsDefault;

                    data.Save();
                    apiResult.SuccessCount++;
                }
                catch (Exception ex)
                {
                    // An exception reuses this item's error object, so a failed Save gives one
                    // entry with the exception message.
                    errorData.ErrMsg = ex.Message;
                    apiResult.ErpErrorDatas.Add(errorData);
                }
            }
            // The timestamp advances only if every item saved, covering missing warehouses,
            // missing areas, missing ERP sub-warehouses and exceptions alike.
            if (apiResult.ErpErrorDatas.Count <= 0 && lastItem != null)
            {
                InterfaceTimestampController timestampController = AppRuntime.Service.Resolve<InterfaceTimestampController>();
                timestampController.UpdateInterfaceTimestamp(interfaceCode, tn, lastItem.UpdateTime);
            }
            // FailCount is the total minus successes. For example, 10 items with 1 missing area
            // and 1 failed Save give FailCount 2, and the timestamp is not updated.
            apiResult.FailCount = apiResult.DataCount - apiResult.SuccessCount;
            apiResult.EndTime = DateTime.Now;
            return apiResult;
        }
        #endregion

    }
}
