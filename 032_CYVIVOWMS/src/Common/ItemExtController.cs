/*
 * Serves item-level warehouse settings to other controllers and API callers. It reads and updates
 * item stock data (batch, serial number, location mode, dull-stock ages, shelf life), customer
 * aliases, in/out quantity limits, attachments, storage settings and per-bill-line extended
 * property values. Most list readers hand their item ids to SplitContains or SplitDataExecute and
 * run a Contains query inside the callback. The extended property methods share one text shape,
 * definitionId:value pairs joined by ';', which GetItemExtPropNames builds and
 * SaveOtherItemExtPropValueData and ValidatOtherItemExtPropData read back. GetAllowOutQtyDatas,
 * SetRecommend and GetMinPartitionDatas set or shape the OutQty of AllowOutQtyData rows from IO
 * limits and stock data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Api;
using CYVIVO.EventMessages;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.MetaModel;
using CYVIVO.Packages;
using CYVIVO.WMS.Enums;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// Implements IItemStockData. Every public method is virtual, and the class holds no instance
    /// fields, so each call builds its own Query&lt;T&gt;() or DB statement and nothing is carried
    /// between calls.
    /// </summary>
    public class ItemExtController : DomainController, IItemStockData
    {
        /// <summary>
        /// 从服务容器取得的实例
        /// </summary>
        public static ItemExtController Instance => AppRuntime.Service.Resolve<ItemExtController>();

        /// <summary>
        /// 通过物料Id查找物料库存明细主档信息
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        [ApiService("获取物料序列号管理")]
        public virtual List<ItemStockDataApi> GetItemStockDataApi([ApiParameter("物料Id集合")]List<double> itemIds)
        {
            // Builds one result per entry of itemIds, in the same order and including duplicates,
            // from a single GetItemStockData lookup. An id with no stock row gets IsBatch,
            // IsSerialNumber and IsLocation all false.
            List<ItemStockDataApi> rst = new List<ItemStockDataApi>();
            var stocks = GetItemStockData(itemIds);
            itemIds.ForEach(p =>
            {
                ItemStockDataApi item = new ItemStockDataApi();
                // Matching is done in memory against the already loaded list, so the database is
                // queried once however many ids are passed.
                var stockData = stocks.FirstOrDefault(f => f.ItemId == p);
                item.IsBatch = stockData?.IsBatch ?? false;
                item.IsSerialNumber = stockData?.IsSerialNumber ?? false;
                // IsLocation needs both serial-number management and SerialModel.Location. For
                // example, IsSerialNumber true with any other SerialModel gives false, and a null
                // IsSerialNumber also gives false.
                item.IsLocation = (stockData != null && stockData.IsSerialNumber == true && stockData.SerialModel == SerialModel.Location) ? true : false;
                item.ItemId = p;
                rst.Add(item);
            });
            return rst;
        }

        /// <summary>
        /// 检查物料是否为货位物料，是否全部都为货位物料
        /// </summary>
        public virtual bool CheckItemsIsLocation(List<double> itemIds)
        {
            // Each callback call adds the number of stock rows in its id list that are
            // serial-number managed with SerialModel.Location, so the total covers every distinct
            // id.
            int locationCount = 0;
            itemIds.Distinct().SplitDataExecute((pItemIds) =>
            {
                locationCount += Query<ItemStockData>().Where(f => pItemIds.Contains(f.ItemId) && f.IsSerialNumber == true && f.SerialModel == SerialModel.Location).Count();
            });
            // True only when the row count equals the number of distinct ids. With ids {1,1,2},
            // two location rows give 2 == 2 and true, while one row gives false. An empty list
            // gives 0 == 0 and so true.
            if (locationCount != itemIds.Distinct().Count())
                return false;
            return true;
        }

        /// <summary>
        /// 设置物料的呆滞时间：极限、中度、轻度分别写入最大库龄、呆滞分级库龄2、呆滞分级库龄1
        /// </summary>
        public virtual void SetDullTimeInfo(List<CYVIVO.EventMessages.WMS.Inventory.SetDullTimeInfoData> datas)
        {
            // Null or empty input changes nothing and never reaches the save.
            if (datas == null || datas.Count == 0) return;
            var itemIds = datas.Select(p => p.ItemId).Distinct().ToList();
            // All stock rows for the distinct ids are loaded before the loop, so the loop below
            // edits them in memory and a single RF.Save call receives the whole list.
            var stockDatas = new EntityList<ItemStockData>();
            itemIds.SplitDataExecute((pItemIds) =>
            {
                stockDatas.AddRange(Query<ItemStockData>().Where(f => pItemIds.Contains(f.ItemId)).ToList());
            });
            // Entries are applied in list order. When two entries carry the same ItemId, the later
            // entry's three ages are the ones left on the row, and every stock row of that item
            // gets them.
            foreach (var data in datas)
            {
                foreach (var stockData in stockDatas.Where(p => p.ItemId == data.ItemId))
                {
                    stockData.MaxStockAge = data.MaxDullTime;
                    stockData.SluggishStockAge2 = data.MediumDullTime;
                    stockData.SluggishStockAge1 = data.LightDullTime;
                }
            }
            RF.Save(stockDatas);
        }

        /// <summary>
        /// 查找物料为货位物料的物料
        /// </summary>
        /// <returns></returns>
        public virtual List<double> GetLocationItems(List<double> itemIds)
        {
            // Filters on SerialModel alone, without the IsSerialNumber test used by
            // CheckItemsIsLocation and GetLocationItemStockData. The whole id list goes into one
            // Contains query, and an id appears once per matching stock row.
            var stockDatas = Query<ItemStockData>().Where(p => itemIds.Contains(p.ItemId) && p.SerialModel == SerialModel.Location).ToList();
            if (stockDatas.Count == 0)
                return new List<double>();
            return stockDatas.Select(f => f.ItemId).ToList();
        }

        /// <summary>
        /// 获取物料库存明细主档
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns>库存明细主档信息</returns>
        public virtual ItemStockData GetItemStockData(double itemId, EagerLoadOptions elo = null)
        {
            // GetItemStockDataModel and SetItemSnManage both read through this overload, so a
            // change to its filter changes them too. It returns null when the item has no stock
            // row.
            var stockData = Query<ItemStockData>().Where(p => p.ItemId == itemId).FirstOrDefault(elo);
            return stockData;
        }

        /// <summary>
        /// 取物料的库存资料模型，没有库存资料时返回 null
        /// </summary>
        public virtual ItemStockDataModel GetItemStockDataModel(double itemId)
        {
            var stockData = GetItemStockData(itemId);
            // Returns null when the item has no stock data. Otherwise only IsSnManage and
            // IsErpBatch are copied into the model.
            return stockData == null ? null : new ItemStockDataModel { IsSnManage = stockData.IsSnManage, IsErpBatch = stockData.IsErpBatch };
        }

        /// <summary>
        /// 设置物料是否序列号管理
        /// </summary>
        public virtual void SetItemSnManage(double itemId, bool isSnManage)
        {
            var stockData = GetItemStockData(itemId);
            // An item without stock data is rejected with a ValidationException rather than
            // getting a new row, so the flag can only be set where a stock row already exists.
            if (stockData == null) throw new ValidationException("物料没有库存资料".L10N());
            stockData.IsSnManage = isSnManage;
            RF.Save(stockData);
        }

        public virtual int GetItemStockDataCount(double itemId, EagerLoadOptions elo = null)
        {
            // Counts the item's stock rows with a database count instead of loading the entities.
            var stockDataCount = Query<ItemStockData>().Where(p => p.ItemId == itemId).Count();
            return stockDataCount;
        }

        public virtual ItemStockData GetItemStockData(string itemCode, EagerLoadOptions elo = null)
        {
            // Inner join on Item: ItemStockData.ItemId must equal Item.Id and the item's Code must
            // equal itemCode. The result is null when no item has that code or that item has no
            // stock row.
            var stockData = Query<ItemStockData>().Join<Item>((x, y) => x.ItemId == y.Id && y.Code == itemCode).FirstOrDefault(elo);
            return stockData;
        }

        /// <summary>
        /// 获取物料库存明细主档
        /// </summary>
        /// <param name="itemIdList">物料ID列表</param>
        /// <returns>库存明细主档信息</returns>
        public virtual EntityList<ItemStockData> GetItemStockData(List<double> itemIdList, EagerLoadOptions elo = null)
        {
            // The id list goes to SplitContains as given, duplicates included. Each callback call
            // queries the ids it is handed and returns an EntityList with elo applied, and the
            // method returns what SplitContains yields.
            return itemIdList.SplitContains(itemIds =>
            {
                IEntityQueryer<ItemStockData> queryer = Query<ItemStockData>();
                return queryer.Where(p => itemIds.Contains(p.ItemId)).ToList(elo: elo);
            });
        }

        public virtual IList<double> GetLocationItemStockData(List<double> itemIdList, EagerLoadOptions elo = null)
        {
            // Duplicates are removed first, and the callback projects to ItemId only. The result
            // is the subset of the ids that are serial-number managed with SerialModel.Location.
            List<double> idList = itemIdList.Distinct().ToList();
            return idList.SplitContains<double, double>(itemIds =>
            {
                IEntityQueryer<ItemStockData> queryer = Query<ItemStockData>();
                return queryer.Where(p => itemIds.Contains(p.ItemId)).Where(p => p.IsSerialNumber == true && p.SerialModel == SerialModel.Location).Select(p => p.ItemId).ToList<double>();
            });
        }

        public virtual EntityList<ItemStockData> GetSerialItemStockDatas(List<double> itemIdList, EagerLoadOptions elo = null)
        {
            // Same query as GetItemStockData(List) but over distinct ids, keeping only rows whose
            // IsSerialNumber is true. Rows with false or null are left out.
            return itemIdList.Distinct().SplitContains(itemIds =>
            {
                IEntityQueryer<ItemStockData> queryer = Query<ItemStockData>();
                return queryer.Where(p => itemIds.Contains(p.ItemId)).Where(p => p.IsSerialNumber == true).ToList(elo: elo);
            });
        }

        public virtual List<ItemStockBaseData> GetItemStockBaseDatas(List<double> itemIds)
        {
            return itemIds.SplitContains<ItemStockBaseData, double>(ids =>
            {
                // The queryer is changed in place: Where and Select are called without
                // reassigning. ToList<ItemStockBaseData> then reads the six projected columns into
                // the DTO list. The same in-place style is used by GetItemIOLimitData and the
                // extended property readers.
                var queryer = Query<ItemStockData>();
                queryer.Where(a => ids.Contains(a.ItemId));
                queryer.Select(p => new { ItemId = p.ItemId, IsBatch = p.IsBatch, IsSerialNumber = p.IsSerialNumber, SerialModel = p.SerialModel, ItemBatchProgramId = p.ItemBatchProgramId, IsSnManage = p.IsSnManage });
                return queryer.ToList<ItemStockBaseData>().ToList();
            });
        }

        /// <summary>
        /// 判断物料是否为货位管理
        /// </summary>
        /// <param name="itemId">物料内码</param>
        /// <returns>Y/N</returns>
        public virtual bool CheckIsLocation(Dictionary<double, ItemStockData> itemStockDataDic, double itemId)
        {
            // A null dictionary, a missing key or a null entry all give false. True needs
            // IsSerialNumber true together with SerialModel.Location.
            if (itemStockDataDic != null && itemStockDataDic.TryGetValue(itemId, out ItemStockData itemStockData))
            {
                if (itemStockData?.IsSerialNumber == true && itemStockData?.SerialModel == SerialModel.Location)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same location rule as the dictionary overload, applied to one row. Null input gives
        /// false.
        /// </summary>
        public virtual bool CheckIsLocation(ItemStockData itemStockData)
        {
            if (itemStockData?.IsSerialNumber == true && itemStockData?.SerialModel == SerialModel.Location)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same location rule, applied to the ItemStockSerialData rows that GetItemStockSerialDatas
        /// returns.
        /// </summary>
        public virtual bool CheckIsLocation(ItemStockSerialData itemStockData)
        {
            if (itemStockData?.IsSerialNumber == true && itemStockData?.SerialModel == SerialModel.Location)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断物料是否序列号管理
        /// </summary>
        /// <param name="itemStockData">物料库存明细主档</param>
        /// <returns>Y/N</returns>
        public virtual bool CheckIsSerialNumber(ItemStockData itemStockData)
        {
            // Comparing the nullable flag with true means both null input and a null
            // IsSerialNumber count as not serial-number managed.
            if (itemStockData?.IsSerialNumber == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of the ItemStockData overload. Null input or a null flag gives false.
        /// </summary>
        public virtual bool CheckIsSerialNumber(ItemStockSerialData itemStockData)
        {
            if (itemStockData?.IsSerialNumber == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断物料是否批次管理
        /// </summary>
        /// <param name="itemStockData">物料库存明细主档</param>
        /// <returns>Y/N</returns>
        public virtual bool CheckIsBatch(ItemStockData itemStockData)
        {
            // A null IsBatch counts as not batch managed, the same reading ValidateIsRequired uses
            // for its batch checks.
            if (itemStockData?.IsBatch == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of the ItemStockData overload for ItemStockSerialData rows.
        /// </summary>
        public virtual bool CheckIsBatch(ItemStockSerialData itemStockData)
        {
            if (itemStockData?.IsBatch == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过物料Id获取客户物料别名
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual ItemCusotmerAlias GetItemCusotmerAlias(double itemId, double customerId)
        {
            // Returns the first alias for this item and customer pair, with view properties
            // eager-loaded, or null when that customer has no alias for the item.
            var itemCusotmerAliass = Query<ItemCusotmerAlias>().Where(p => p.ItemId == itemId && p.CustomerId == customerId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return itemCusotmerAliass;
        }

        public virtual EntityList<ItemCusotmerAlias> GetItemCusotmerAlias(double itemId)
        {
            // Returns the item's aliases for every customer, with view properties eager-loaded.
            IEntityQueryer<ItemCusotmerAlias> queryer = Query<ItemCusotmerAlias>().Where(p => p.ItemId == itemId);
            return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<ItemCusotmerAlias> GetItemCusotmerAlias(List<double> itemIds)
        {
            // Duplicates are removed before splitting. Each callback call loads the aliases of the
            // ids it is handed, with view properties.
            return itemIds.Distinct().SplitContains(pItemIds =>
            {
                return Query<ItemCusotmerAlias>().Where(p => pItemIds.Contains(p.ItemId)).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 通过物料Id获取物料功能数量限制
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<ItemIOLimit> GetItemIOLimit(double itemId)
        {
            // Returns every limit row of the item across all warehouses.
            IEntityQueryer<ItemIOLimit> queryer = Query<ItemIOLimit>().Where(p => p.ItemId == itemId);
            return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过物料代码获取物料信息
        /// </summary>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public virtual Item GetItemFromCodeEnable(string itemCode)
        {
            // Only items in State.Enable match, so a disabled item's code returns null, the same
            // as an unknown code.
            Item item = Query<Item>().Where(p => p.Code == itemCode && p.State == Domain.State.Enable).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return item;
        }

        public virtual ItemIOLimit GetItemIOLimitData(double itemId, double? warehouseId, EagerLoadOptions elo = null)
        {
            // The warehouse filter is added only when warehouseId has a value. With null, the
            // item's first limit in any warehouse is returned.
            var item = Query<ItemIOLimit>().Where(p => p.ItemId == itemId);
            if (warehouseId != null)
            {
                item.Where(p => p.WarehouseId == warehouseId.Value);
            }
            // Callers that pass no options still get view properties loaded.
            if (elo == null)
            {
                elo = new EagerLoadOptions().LoadWithViewProperty();
            }
            return item.FirstOrDefault(elo: elo);
        }

        public virtual EntityList<ItemIOLimit> GetItemIOLimitDataReplenish(double itemId, double warehouseId)
        {
            // Only limits flagged IsReplenish for this exact item and warehouse pair are returned.
            var queryer = Query<ItemIOLimit>().Where(p => p.ItemId == itemId && p.WarehouseId == warehouseId && p.IsReplenish).ToList(elo: new EagerLoadOptions().LoadWithViewProperty());

            return queryer;
        }

        public virtual EntityList<ItemIOLimit> GetItemIOLimits(List<double> itemIdList)
        {
            // This overload loads without eager-load options. The next overload runs the same
            // query with elo passed through.
            return itemIdList.SplitContains(itemIds =>
            {
                IEntityQueryer<ItemIOLimit> queryer = Query<ItemIOLimit>();
                return queryer.Where(p => itemIds.Contains(p.ItemId)).ToList();
            });
        }

        public virtual EntityList<ItemIOLimit> GetItemIOLimits(List<double> itemIdList, EagerLoadOptions elo = null)
        {
            return itemIdList.SplitContains(itemIds =>
            {
                IEntityQueryer<ItemIOLimit> queryer = Query<ItemIOLimit>();
                return queryer.Where(p => itemIds.Contains(p.ItemId)).ToList(elo: elo);
            });
        }

        public virtual EntityList<ItemIOLimit> GetItemIOLimits(List<double> itemIdList, double? warehouseId, EagerLoadOptions elo = null)
        {
            return itemIdList.SplitContains(itemIds =>
            {
                IEntityQueryer<ItemIOLimit> queryer = Query<ItemIOLimit>();
                // The warehouse comparison is added inside each callback call, next to that call's
                // id Contains filter.
                return queryer.Where(p => itemIds.Contains(p.ItemId) && p.WarehouseId == warehouseId).ToList(elo: elo);
            });
        }

        public virtual EntityList<ItemStockData> GetItemStockDatas(List<double> itemIdList, EagerLoadOptions elo = null)
        {
            // Unlike GetItemStockData(List), the whole id list goes into one Contains query
            // without splitting. GetMinPartitionDatas reads through this method.
            var queryer = Query<ItemStockData>().Where(p => itemIdList.Contains(p.ItemId));
            return queryer.ToList(elo: elo);
        }

        public virtual EntityList<ItemIOLimit> GetItemIOLimits(List<double> itemIdList, double warehouseId, string itemExtProp, EagerLoadOptions elo = null)
        {
            // The item and warehouse filters always apply. The ItemExtProp filter is added only
            // for a non-empty itemExtProp, so the empty string that GetAllowOutQtyDatas passes
            // returns limits for every ItemExtProp value.
            var queryer = Query<ItemIOLimit>().Where(p => itemIdList.Contains(p.ItemId) && p.WarehouseId == warehouseId);
            if (itemExtProp.IsNotEmpty())
            {
                queryer.Where(p => p.ItemExtProp == itemExtProp);
            }
            return queryer.ToList(elo: elo);
        }

        /// <summary>
        /// 通过物料下推订单生成物料功能数量限制
        /// </summary>
        /// <param name="itemIOLimit"></param>
        /// <returns>itemIOLimit</returns>
        public virtual ItemIOLimit SetRecommend(ItemIOLimit itemIOLimit)
        {
            #region 强制逻辑 生产频繁的项目 且客户暂不使用自动匹配
            //强制限制
            int maxNum = 100;
            // The result stays null unless the item has a default ItemPackageRule with a
            // minimum-packing detail. Callers receive null as the "no recommendation" case.
            ItemIOLimit itemIOLimitResult = null;
            var itemPackageRule = Query<ItemPackageRule>().Where(p => p.ItemId == itemIOLimit.ItemId && p.IsDefault).FirstOrDefault();
            if (itemPackageRule != null)
            {
                var itemPackageRuleDetail = Query<ItemPackageRuleDetail>().Where(p => p.ItemPackageRuleId == itemPackageRule.Id && p.IsMinPacking).FirstOrDefault();
                if (itemPackageRuleDetail != null)
                {
                    // The passed limit is changed in place and returned as the same object. Both
                    // multiples become 100 and both maximums become the minimum-packing Qty.
                    // Through GetAllowOutQtyDatas, a multiple of 100 gives OutQty = Qty, which is
                    // then capped at the pack Qty. For example, order Qty 30 with pack Qty 24
                    // gives 24.
                    itemIOLimitResult = itemIOLimit;
                    itemIOLimit.InUpLimitMultiple = maxNum; //新增时强制设置
                    itemIOLimit.OutUpLimitMultiple = maxNum;
                    itemIOLimit.MaxOutUpLimit = itemPackageRuleDetail.Qty;
                    itemIOLimit.MaxInUpLimit = itemPackageRuleDetail.Qty;
                }
            }

            return itemIOLimitResult;
            #endregion
        }

        /// <summary>
        /// 通过物料Id获取物料附件
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual EntityList<ItemAttachment> GetItemAttachment(double itemId)
        {
            // Attachments are matched by OwnerId, which SaveItemAttachment fills with the item id.
            IEntityQueryer<ItemAttachment> queryer = Query<ItemAttachment>().Where(p => p.OwnerId == itemId);
            return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存物料附件记录（文件已存放在 filePath）
        /// </summary>
        public virtual ItemAttachment SaveItemAttachment(string fileName, string filePath, string fileExtesion, string fileSize, double itemId)
        {
            // No file is read or written here. The new record is passed to RF.Save and the same
            // entity is returned to the caller.
            var attachment = new ItemAttachment
            {
                FileName = fileName,
                FilePath = filePath,
                FileExtesion = fileExtesion,
                FileSize = fileSize,
                OwnerId = itemId
            };
            RF.Save(attachment);
            return attachment;
        }

        /// <summary>
        /// 删除物料的附件记录
        /// </summary>
        public virtual void DeleteItemImages(double attachmentId, double itemId)
        {
            // The delete also requires OwnerId to equal itemId, so an attachment id that belongs
            // to another item removes nothing.
            DB.Delete<ItemAttachment>().Where(p => p.Id == attachmentId && p.OwnerId == itemId).Execute();
        }

        public virtual ItemStorage GetItemStorage(double itemId)
        {
            // Returns the item's first storage setting with view properties, or null when it has
            // none.
            var itemStorage = Query<ItemStorage>().Where(p => p.ItemId == itemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return itemStorage;
        }

        /// <summary>
        /// 通过物料Id查询物料储存设定
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual int GetItemStorageCount(double itemId)
        {
            var itemStorageCount = Query<ItemStorage>().Where(p => p.ItemId == itemId).Count();
            return itemStorageCount;
        }

        /// <summary>
        /// 托盘单位
        /// </summary>
        /// <returns></returns>
        public virtual string GetTemplateUnitTypeCode()
        {
            // Reads TemplateUnitNoConfig scoped to ItemStorage. A missing config and a null or
            // empty TemplateTypeCode both come back as string.Empty, so callers never receive
            // null.
            var templateUnitNoConfig = ConfigService.GetConfig(new TemplateUnitNoConfig(), typeof(ItemStorage));
            if (templateUnitNoConfig == null || string.IsNullOrEmpty(templateUnitNoConfig.TemplateTypeCode))
            {
                return string.Empty;
            }
            else
                return templateUnitNoConfig.TemplateTypeCode;
        }

        /// <summary>
        /// 湿敏单位
        /// </summary>
        /// <returns></returns>
        public virtual string GetHumidityUnitTypeCode()
        {
            // Same pattern as GetTemplateUnitTypeCode, using HumidityUnitNoConfig: string.Empty is
            // returned instead of null.
            var humidityUnitNoConfig = ConfigService.GetConfig(new HumidityUnitNoConfig(), typeof(ItemStorage));
            if (humidityUnitNoConfig == null || string.IsNullOrEmpty(humidityUnitNoConfig.HumidityTypeCode))
            {
                return string.Empty;
            }
            else
                return humidityUnitNoConfig.HumidityTypeCode;
        }

        /// <summary>              
        /// 通过批次代码获取批次基础设定
        /// </summary>
        /// <returns></returns>
        public virtual ItemBatchProgram GetItemBatchProgram()
        {
            // Takes the first ItemBatchProgram whose Code contains the fixed text, with no State
            // filter. Returns null when none matches.
            var itemBatchProgram = Query<ItemBatchProgram>().Where(p => p.Code.Contains("标准批次方案")).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return itemBatchProgram;
        }

        public virtual EntityList<ItemBatchProgram> GetItemBatchPrograms(State state, string keyword, PagingInfo info)
        {
            // Programs in the given state are paged by info, with view properties eager-loaded.
            return Query<ItemBatchProgram>().Where(p => p.State == state).ToList(info: info, elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取属性定义
        /// </summary>
        public virtual Dictionary<double, string> GetItemPropertyDefinitionDict(List<double> defIdList)
        {
            Dictionary<double, string> rstDict = new Dictionary<double, string>();
            // The Contains filter on the Id column is built from the distinct ids. When
            // CreateContainsExpression returns null, an empty dictionary is returned without
            // querying.
            Expression<Func<ItemPropertyDefinition, bool>> expression = ExpressionEx.CreateContainsExpression<ItemPropertyDefinition>(defIdList.Distinct().ToList(), "x", "Id");
            if (expression == null)
            {
                return rstDict;
            }
            // Maps each definition Id to its Name. GetOtherItemExtPropValueToString indexes this
            // dictionary directly, so every DefinitionId it passes needs a definition row here.
            rstDict = Query<ItemPropertyDefinition>().Where(expression).ToList().ToDictionary(p => p.Id, p => p.Name);
            return rstDict;
        }

        /// <summary>
        /// 通过来源Id获取单据明细的物料扩展属性值
        /// </summary>
        /// <param name="billDtlId">单据明细Id</param>
        /// <param name="type">功能类型</param>
        /// <param name="itemId">物料内码</param>
        /// <returns></returns>
        public virtual EntityList<OtherItemExtProp> GetOtherItemExtPropList(double billDtlId, double itemId, double? definitionId = null, FunctionType? type = null)
        {
            var queryer = Query<Inventory.Commom.OtherItemExtProp>();
            // A filter is added only for a positive id or a non-null option, so zero ids and nulls
            // widen the search. For example, billDtlId 0 with itemId 7 returns item 7's values
            // across all bill lines.
            if (billDtlId > 0)
                queryer.Where(p => p.FId == billDtlId);
            if (itemId > 0)
                queryer.Where(p => p.ItemId == itemId);
            if (definitionId != null)
                queryer.Where(p => p.DefinitionId == definitionId.Value);
            if (type != null)
                queryer.Where(p => p.Type == type.Value);
            return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过来源Id获取单据明细的物料扩展属性值
        /// </summary>
        /// <param name="billDtlIds">单据明细Id集合</param>
        /// <param name="type">功能类型</param>
        /// <param name="itemId">物料内码</param>
        /// <returns></returns>
        public virtual EntityList<OtherItemExtProp> GetOtherItemExtPropList(List<double> billDtlIds, FunctionType? type = null, double? itemId = null)
        {
            // An empty list returns early without calling SplitContains. A null list throws at
            // Count.
            if (billDtlIds.Count == 0) return new EntityList<OtherItemExtProp>();
            return billDtlIds.SplitContains(dtlIds =>
             {
                 // The type and itemId filters are added inside each callback call, on top of that
                 // call's FId Contains filter.
                 var queryer = Query<Inventory.Commom.OtherItemExtProp>().Where(p => dtlIds.Contains(p.FId));
                 if (type != null)
                     queryer.Where(p => p.Type == type.Value);
                 if (itemId != null)
                     queryer.Where(p => p.ItemId == itemId.Value);
                 return queryer.ToList(elo: new EagerLoadOptions().LoadWithViewProperty());
             });
        }

        /// <summary>
        /// 通过来源Id获取单据明细的物料扩展属性值
        /// </summary>
        /// <param name="billId">单据Id</param>
        /// <param name="itemId">物料内码</param>
        /// <param name="definitionId">扩展属性定义Id</param>
        /// <param name="type">功能类型</param>
        /// <returns></returns>
        public virtual OtherItemExtProp GetOtherItemExtProp(double billId, double itemId, double definitionId, FunctionType? type = null)
        {
            // Uses the same optional filters as the single-line GetOtherItemExtPropList but
            // returns only the first match. SaveOtherItemExtPropValueData uses it to choose
            // between insert and update.
            var queryer = Query<Inventory.Commom.OtherItemExtProp>();
            if (billId > 0)
                queryer.Where(p => p.FId == billId);
            if (itemId > 0)
                queryer.Where(p => p.ItemId == itemId);
            if (definitionId > 0)
                queryer.Where(p => p.DefinitionId == definitionId);
            if (type != null)
                queryer.Where(p => p.Type == type.Value);
            return queryer.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 物料属性值转换为字符串
        /// </summary>
        /// <param name="itemExtPropDatas"></param>
        /// <returns></returns>
        public virtual string GetOtherItemExtPropValueToString(List<OtherItemExtProp> itemExtPropDatas)
        {
            string rtStr = string.Empty;

            // Rows are grouped by bill line, type, item and definition. The groups are sorted by
            // DefinitionId, so the text follows definition order.
            var grpData = itemExtPropDatas.GroupBy(p => new { p.FId, p.Type, p.ItemId, p.DefinitionId });
            var itemPropDictDefIds = grpData.Select(p => p.Key.DefinitionId).Distinct().ToList();
            Dictionary<double, string> itemPropDefDict = GetItemPropertyDefinitionDict(itemPropDictDefIds);

            // Example: definition 3 named Size with value L and definition 5 named Color with
            // values red and blue give Size:L;Color:red;blue;. Rows of different bill lines with
            // the same definition form separate groups, so the name appears once per group.
            var result = grpData.OrderBy(p => p.Key.DefinitionId).Select(x => new
            {
                Name = itemPropDefDict[x.Key.DefinitionId],
                Values = x.Select(s => s.Value).ToList()
            }).ToList();

            result.ForEach(p =>
            {
                // Every group ends with ';', so the string keeps a trailing separator.
                // GetItemExtPropNames, by contrast, cuts it off.
                rtStr += p.Name + ":" + string.Join(";", p.Values) + ";";
            });
            return rtStr;
        }

        /// <summary>
        /// 更新单据明细的物料扩展属性值
        /// </summary>
        /// <param name="billDtlId"></param>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropValueStr"></param>
        /// <param name="type"></param>
        public virtual void SaveOtherItemExtPropValueData(double billDtlId, double itemId, string itemExtPropValueStr, FunctionType type)
        {
            // Nothing is saved when the item does not exist or the value string is null or empty.
            var item = RF.GetById<Item>(itemId);
            if (item != null)
            {
                EntityList<OtherItemExtProp> itemExtPropList = new EntityList<OtherItemExtProp>();
                if (!itemExtPropValueStr.IsNullOrEmpty())
                {
                    // The input shape is definitionId:value pairs joined by ';', the same as
                    // DefinitionValue from GetItemExtPropNames. For example, 12:Red;15:XL; splits
                    // into 12:Red, 15:XL and an empty tail, and the filter below drops the empty
                    // tail.
                    var itemPropList = itemExtPropValueStr.Split(';').ToList();
                    //保存
                    itemPropList.Where(p => p != "").ForEach(p =>
                    {
                        string[] propValueArr = p.Split(':');
                        // double.Parse throws FormatException when the text before ':' is not a
                        // number. A segment without ':' throws IndexOutOfRangeException at
                        // propValueArr[1]. Only the text between the first and second ':' is kept
                        // as the value.
                        var definitionId = double.Parse(propValueArr[0].Trim());
                        var prop = Resolve<ItemExtController>().GetOtherItemExtProp(billDtlId, itemId, definitionId, type);
                        // An existing value is updated at once through UpdateOtherItemExtProp. New
                        // values are collected and saved together after the loop, so updates and
                        // inserts are separate writes.
                        if (prop == null)
                        {
                            itemExtPropList.Add(new OtherItemExtProp()
                            {
                                FId = billDtlId,
                                ItemId = itemId,
                                Value = propValueArr[1].Trim(),
                                Type = type,
                                DefinitionId = definitionId,
                            });
                        }
                        else
                        {
                            UpdateOtherItemExtProp(billDtlId, itemId, definitionId, type, propValueArr[1].Trim());
                        }
                    });
                    // Receives only the new rows, and an empty list when every pair already
                    // existed.
                    RepositoryFactory.Save(itemExtPropList);
                }
            }
        }

        private void UpdateOtherItemExtProp(double billDtlId, double itemId, double definitionId, FunctionType type, string value)
        {
            // Sets Value on every row that matches all four keys, so duplicate rows for one key
            // all receive the same value.
            DB.Update<OtherItemExtProp>().Set(p => p.Value, value).Where(p => p.FId == billDtlId && p.ItemId == itemId && p.DefinitionId == definitionId && p.Type == type).Execute();
        }

        /// <summary>
        /// 校验单据的物料扩展属性值是否维护
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="itemExtPropData"></param>
        public virtual void ValidatOtherItemExtPropData(double itemId, string itemExtPropData)
        {
            // Null, empty or whitespace input is rejected before any lookup.
            if (itemExtPropData.IsNullOrWhiteSpace())
                throw new ValidationException("物料扩展属性维护不完整!".L10N());
            // Only counts are compared: the number of non-empty ';' segments must equal the number
            // of distinct definition ids among the item's properties. For example, an item with
            // definitions 1, 2 and 3 and input 1:a;2:b; gives 2 against 3 and throws.
            var Proddata = itemExtPropData.Split(';').Where(f => f.IsNotEmpty()).ToList();
            var ItemPropData = Resolve<ItemController>().GetItemPropertys(itemId);
            var ItemPropIds = ItemPropData.Select(p => p.DefinitionId).Distinct().ToList();
            if (Proddata.Count != ItemPropIds.Count)
                throw new ValidationException("物料扩展属性维护不完整!".L10N());
        }

        /// <summary>
        /// 获取单据明细的物料扩展属性值
        /// </summary>
        /// <param name="fids">单据明细Id集合</param>
        /// <param name="functionType">功能类型</param>
        /// <param name="itemId">物料内码</param>
        /// <returns></returns>
        public virtual List<ItemExtPropData> GetItemExtPropNames(List<double> fids, FunctionType functionType, double? itemId = null)
        {
            // Loads through the list overload, so an empty fids list gives an empty result.
            var props = Resolve<ItemExtController>().GetOtherItemExtPropList(fids, functionType, itemId);

            List<ItemExtPropData> rst = new List<ItemExtPropData>();
            // Groups per bill line and then per item, producing one ItemExtPropData for each (FId,
            // ItemId) pair that has values.
            props.GroupBy(p => p.FId).ForEach(f =>
            {
                var f2 = f.ToList();
                f2.GroupBy(p => p.ItemId).ForEach(p =>
                {
                    var propData = p.ToList();
                    string proName = string.Empty;
                    string definitionName = string.Empty;
                    propData.OrderBy(v => v.DefinitionId).ForEach(v =>      //按属性定义Id排序
                    {
                        proName += v.DefinitionName + ":" + v.Value + ";";           // 属性定义:属性值;属性定义:属性值；名称用于显示
                        definitionName += v.DefinitionId + ":" + v.Value + ";";      // 属性定义Id:属性值;属性定义Id:属性值;名称用于校验
                    });
                    if (proName != string.Empty)
                    {
                        // The last character of both strings, the trailing ';', is removed. For
                        // example, Red for definition 12 and XL for definition 15 give
                        // DefinitionValue 12:Red;15:XL, which SaveOtherItemExtPropValueData can
                        // read back.
                        ItemExtPropData prop = new ItemExtPropData()
                        {
                            Fid = f.Key,
                            ItemId = p.Key,
                            PropName = proName.Remove(proName.Length - 1, 1),
                            DefinitionValue = definitionName.Remove(definitionName.Length - 1, 1)
                        };
                        rst.Add(prop);
                    }
                });
            });
            return rst;
        }

        /// <summary>
        /// 获取物料批次属性值model
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="lotAtt"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<LotAttValueViewModel> GetLotAttValueViewModels(double itemId, string lotAtt, string keyword, PagingInfo pagingInfo)
        {
            // Lots come from LotController already narrowed by itemId, keyword and pagingInfo. The
            // switch then keeps the distinct ItemCode and value pairs for the single attribute
            // named in lotAtt.
            EntityList<LotAttValueViewModel> rst = new EntityList<LotAttValueViewModel>();
            var lots = Resolve<LotController>().GetItemLots(itemId, keyword, pagingInfo);
            // A lotAtt that matches no case leaves the list empty, with a total count of 0.
            switch (lotAtt)
            {
                case "LotAtt01":
                    // Attributes filtered with != null are turned into text with ToString. Those
                    // filtered with IsNotEmpty also skip empty strings.
                    lots.Where(p => p.LotAtt01 != null).GroupBy(p => new { p.ItemCode, p.LotAtt01 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt01.ToString() });
                    });
                    break;
                case "LotAtt02":
                    lots.Where(p => p.LotAtt02 != null).GroupBy(p => new { p.ItemCode, p.LotAtt02 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt02.ToString() });
                    });
                    break;
                case "LotAtt03":
                    lots.Where(p => p.LotAtt03 != null).GroupBy(p => new { p.ItemCode, p.LotAtt03 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt03.ToString() });
                    });
                    break;
                case "LotAtt04":
                    lots.Where(p => p.LotAtt04.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt04 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt04 });
                    });
                    break;
                case "LotAtt05":
                    lots.Where(p => p.LotAtt05 != null).GroupBy(p => new { p.ItemCode, p.LotAtt05 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt05.ToString() });
                    });
                    break;
                case "LotAtt06":
                    lots.Where(p => p.LotAtt06.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt06 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt06.ToString() });
                    });
                    break;
                case "LotAtt07":
                    lots.Where(p => p.LotAtt07.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt07 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt07 });
                    });
                    break;
                case "LotAtt08":
                    lots.Where(p => p.LotAtt08.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt08 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt08 });
                    });
                    break;
                case "LotAtt09":
                    lots.Where(p => p.LotAtt09.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt09 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt09 });
                    });
                    break;
                case "LotAtt10":
                    lots.Where(p => p.LotAtt10.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt10 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt10 });
                    });
                    break;
                case "LotAtt11":
                    lots.Where(p => p.LotAtt11.IsNotEmpty()).GroupBy(p => new { p.ItemCode, p.LotAtt11 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt11 });
                    });
                    break;
                case "LotAtt12":
                    lots.Where(p => p.LotAtt12 != null).GroupBy(p => new { p.ItemCode, p.LotAtt12 }).ForEach(p =>
                    {
                        rst.Add(new LotAttValueViewModel() { ItemCode = p.Key.ItemCode, LotAttPropValue = p.Key.LotAtt12.ToString() });
                    });
                    break;
            }
            // The total count is the number of distinct pairs found in the fetched page of lots,
            // not a count over all of the item's lots.
            rst.SetTotalCount(rst.Count());
            return rst;
        }

        #region 物料扩展信息
        /// <summary>
        /// 通过物料Id获取物料扩展信息(序列号管理、储存条件、批次管理...)
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual ItemExtViewData GetItemExtViewData(double itemId)
        {
            // Left joins keep the item row even when it has no stock data or storage row; the
            // joined fields then carry no values. The result is null only when no item has this
            // Id.
            var queryer = Query<Item>();
            queryer.LeftJoin<ItemStockData>((p, sd) => p.Id == sd.ItemId);
            queryer.LeftJoin<ItemStorage>((p, s) => p.Id == s.ItemId);
            queryer.Select<ItemStockData, ItemStorage>((p, s, sd) => new
            {
                ItemId = p.Id,
                IsSerialNumber = s.IsSerialNumber,
                SerialModel = s.SerialModel,
                RoHsGradeValue = s.RoHsGradeValue,
                IsElecSenGrade = s.IsElecSenGrade,
                IsHumSenGrade = s.IsHumSenGrade,
                StorageHumStart = sd.StorageHumStart,
                StorageHumEnd = sd.StorageHumEnd,
                StorageTempStart = sd.StorageTempStart,
                StorageTempEnd = sd.StorageTempEnd,
                IsAloneDeposit = sd.IsAloneDeposit
            });
            queryer.Where(p => p.Id == itemId);
            return queryer.FirstOrDefault<ItemExtViewData>();
        }
        #endregion

        public virtual IList<ItemStockSerialData> GetItemStockSerialDatas(List<double> itemIds)
        {
            // Returns the same stock rows as GetItemStockData(List), read into
            // ItemStockSerialData. The CheckIsLocation, CheckIsSerialNumber and CheckIsBatch
            // overloads for that type accept these rows.
            return itemIds.SplitContains<ItemStockSerialData, double>(pItemIds =>
             {
                 var queryer = Query<ItemStockData>();
                 return queryer.Where(p => pItemIds.Contains(p.ItemId)).ToList<ItemStockSerialData>();
             });
        }

        public virtual void GetAllowOutQtyDatas(double warehouseId, List<AllowOutQtyData> allowOutQtyDatas, bool isOverCharge = false)
        {
            // Loads the limits for the distinct item ids in this warehouse. The empty itemExtProp
            // means rows of every ItemExtProp are loaded.
            EntityList<ItemIOLimit> itemIOLimits = GetItemIOLimits(allowOutQtyDatas.Select(p => p.ItemId).Distinct().ToList(), warehouseId, "");
            // When no limit exists at all, every row keeps the OutQty it had. Once any limit
            // exists, every row is written, and rows whose item has no limit get 0.
            if (itemIOLimits.Any())
            {
                allowOutQtyDatas.ForEach(f =>
                {
                    decimal outQty = 0;
                    // When an item has several limit rows in the warehouse, only the first one
                    // found is used.
                    var itemIOLimit = itemIOLimits.FirstOrDefault(a => a.ItemId == f.ItemId);
                    if (itemIOLimit != null)
                    {
                        // isOverCharge switches from the Out pair (OutUpLimitMultiple,
                        // MaxOutUpLimit) to the In pair (InUpLimitMultiple, MaxInUpLimit). The
                        // arithmetic is the same for both.
                        if (!isOverCharge)
                        {
                            if (itemIOLimit.OutUpLimitMultiple != null)
                            {
                                // The multiple is a percentage of Qty, which the maximum then
                                // caps. Qty 50 with multiple 120 gives 60, and a MaxOutUpLimit of
                                // 55 lowers it to 55.
                                outQty = f.Qty * itemIOLimit.OutUpLimitMultiple.Value / 100;
                                if (itemIOLimit.MaxOutUpLimit != null && outQty > itemIOLimit.MaxOutUpLimit)
                                {
                                    outQty = itemIOLimit.MaxOutUpLimit.Value;
                                }
                            }
                            else
                            {
                                // Without a multiple, the maximum itself becomes the quantity,
                                // regardless of Qty. With neither set, the value stays 0.
                                if (itemIOLimit.MaxOutUpLimit != null)
                                {
                                    outQty = itemIOLimit.MaxOutUpLimit.Value;
                                }
                            }
                        }
                        else
                        {
                            if (itemIOLimit.InUpLimitMultiple != null)
                            {
                                outQty = f.Qty * itemIOLimit.InUpLimitMultiple.Value / 100;
                                if (itemIOLimit.MaxInUpLimit != null && outQty > itemIOLimit.MaxInUpLimit)
                                {
                                    outQty = itemIOLimit.MaxInUpLimit.Value;
                                }
                            }
                            else
                            {
                                if (itemIOLimit.MaxInUpLimit != null)
                                {
                                    outQty = itemIOLimit.MaxInUpLimit.Value;
                                }
                            }
                        }
                    }
                    f.OutQty = outQty;
                });
            }
        }

        public virtual void GetMinPartitionDatas(List<AllowOutQtyData> allowOutQtyDatas)
        {
            // Stock data for the distinct item ids is read through GetItemStockDatas in one query.
            EntityList<ItemStockData> itemStockDatas = GetItemStockDatas(allowOutQtyDatas.Select(p => p.ItemId).Distinct().ToList());
            if (itemStockDatas.Any())
            {
                allowOutQtyDatas.ForEach(f =>
                {
                    var itemStockData = itemStockDatas.FirstOrDefault(a => a.ItemId == f.ItemId);
                    // OutQty is replaced only where the item has stock data with MinPartition set.
                    // Other rows keep their current OutQty, such as one that GetAllowOutQtyDatas
                    // filled in.
                    if (itemStockData != null && itemStockData.MinPartition != null)
                    {
                        f.OutQty = itemStockData.MinPartition.Value;
                    }
                });
            }
        }

        public virtual void ValidateIsRequired(DateTime? productTime, DateTime? invalidTime, string productBatch, double itemId)
        {
            // The stock row is loaded with view properties, and the batch-program checks below
            // reach ItemBatchProgram through it. An item without stock data returns before any
            // check, including the date order check.
            var itemStockData = Query<ItemStockData>().Where(p => p.ItemId == itemId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (itemStockData == null) return;
            // Date order is checked first: a production time later than the invalid time is
            // rejected, while equal times pass.
            if (productTime.HasValue && invalidTime.HasValue && productTime.Value > invalidTime.Value)
                throw new ValidationException("失效日期不允许小于生产日期".L10N());
            // A null IsBatch skips these checks, like the HasValue guard used for the
            // production batch check further down.
            if (itemStockData.IsBatch == true && itemStockData.ShelfLife != null)
            {
                // When a shelf life is set, both dates are required, whatever the batch program
                // says.
                if (!productTime.HasValue || !invalidTime.HasValue)
                    throw new ValidationException("物料已启用批次管理且保质期已维护，生产日期和失效日期必输".L10N());
            }
            if (itemStockData.IsBatch == true && itemStockData.ItemBatchProgramId != null)
            {
                // Detail rows are found by their Name. A program without such a row leaves that
                // date optional at this step.
                var productTimeConfig = itemStockData.ItemBatchProgram.ItemBatchProgramDetailList.FirstOrDefault(w => w.Name == "生产日期");
                var invalidTimeConfig = itemStockData.ItemBatchProgram.ItemBatchProgramDetailList.FirstOrDefault(w => w.Name == "失效日期");
                if (productTimeConfig != null)
                {
                    if (productTimeConfig.InputType == InputType.Must && !productTime.HasValue)
                    {
                        throw new ValidationException("该物料批次定义方案生产日期设置了必输，请选择生产日期".L10N());
                    }
                }

                if (invalidTimeConfig != null)
                {
                    if (invalidTimeConfig.InputType == InputType.Must && !invalidTime.HasValue)
                    {
                        throw new ValidationException("该物料批次定义方案失效日期设置了必输，请选择失效日期".L10N());
                    }
                }
            }
            //新添加了库存资料批次管理勾选，物料批次定义ProductBatch必输的校验
            if (itemStockData.IsBatch.HasValue && itemStockData.IsBatch.Value && productBatch.IsNullOrEmpty())
            {
                //获取生产批次配置的输入类型
                var productBatchConfig = itemStockData.ItemBatchProgram?.ItemBatchProgramDetailList.FirstOrDefault(w => w.Name == "生产批次");
                // When ItemBatchProgram is null, the null-conditional gives a null config and this
                // check passes. Only a production batch detail with InputType.Must makes an empty
                // productBatch fail.
                if (productBatchConfig != null && productBatchConfig.InputType == InputType.Must)//如果输入类型设置为必输则校验
                    throw new ValidationException("该物料库存资料批次管理已勾选,同时对应物料批次定义方案生产批次需必输，请输入生产批次".L10N());
            }
        }
        public virtual DateTime ComputeEndDate(ItemStockData itemStockData,DateTime startDate)
        {
            // DateTime.MaxValue is the result when ShelfLife is null, zero or negative, or when
            // ShelfLifeUnit matches none of D, M or Y. A null itemStockData throws on the next
            // line.
            DateTime EndDate = DateTime.MaxValue;
            // ShelfLife goes through Convert.ToInt32, so a non-integer value is rounded before
            // use.
            int val = !itemStockData.ShelfLife.HasValue?0:Convert.ToInt32(itemStockData.ShelfLife);
            if (val>0)
            {
                // For example, ShelfLife 6 with unit M gives startDate.AddMonths(6), and 30 with
                // unit D gives startDate.AddDays(30). AddMonths clamps to the target month's last
                // day, so a start on the 31st plus one month can land on the 30th or earlier.
                switch (itemStockData.ShelfLifeUnit)
                {
                    case WMS.Enums.ShelfLifeUnitEnum.D:
                        EndDate = startDate.AddDays(val);
                        break;
                    case WMS.Enums.ShelfLifeUnitEnum.M:
                        EndDate = startDate.AddMonths(val);
                        break;
                    case WMS.Enums.ShelfLifeUnitEnum.Y:
                        EndDate = startDate.AddYears(val);
                        break;
                }
            }           
            return EndDate;
        }
    }
}
