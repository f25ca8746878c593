/*
 * Answers portal pull requests for item master data and item package rules changed after a given
 * time. GetItemByPortals reads one page of items newer than lastUpateDate. It then fetches stock
 * rows and in/out limit rows for just those item ids, and passes all three to SetItemInfoData,
 * which flattens them into ItemInfoData objects appended to the result list.
 * PortalGetItemPackeRules pages package rules the same way, including rows marked through
 * IsPhantom. It loads their detail rows grouped by rule id and maps each rule, with its details in
 * index order, into ItemPackRuleInfo.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.ZalreFen.Datas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ZalreFen.Portal.Query
{
    public class ItemQueryController : DomainController
    {
        /// <summary>
        /// Returns items whose UpdateDate is strictly later than lastUpateDate, oldest change
        /// first, so an item updated exactly at lastUpateDate is not returned; the list is built by
        /// SetItemInfoData from the page and two lookup dictionaries.
        /// </summary>
        [ApiService("获取物料列表")]
        [return: ApiReturn("分页物料信息列表 PagingItemInfo")]
        public virtual List<ItemInfoData> GetItemByPortals([ApiParameter("页数，为空查第一页")] DateTime lastUpateDate, [ApiParameter("页数，为空查第一页")] int? pageNumber, [ApiParameter("页数据数量，为空查所有")] int? pageSize)
        {
            List<ItemInfoData> returnResult = new List<ItemInfoData>();

            #region 查询数据库
            PagingInfo pagingInfo = null;
            // A null pageNumber reads page 1 and a null pageSize uses int.MaxValue - 1, which
            // makes the whole filtered set a single page; for example pageNumber 3 with pageSize
            // 50 gives rows 101 to 150 of the ordered set.
            pagingInfo = new PagingInfo()
            {
                PageNumber = pageNumber.HasValue ? pageNumber.Value : 1,
                PageSize = pageSize.HasValue ? pageSize.Value : int.MaxValue - 1,
                IsNeedCount = true
            };

            EntityList<Item> items = new EntityList<Item>();
            var itemQueryer = this.Query<Item>();
            // Ascending UpdateDate order keeps pages in a stable sequence, and the last row of a
            // page holds the newest UpdateDate on that page.
            itemQueryer.Where(p => p.UpdateDate > lastUpateDate).OrderBy(p=>p.UpdateDate);
            items = itemQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // Only ids from the current page are collected, so stock data and limits are queried
            // just for the items being returned.
            var ids = items.Select(p => p.Id).ToList();
            // SplitContains gets the page ids and a delegate that loads stock rows whose ItemId is
            // in the id list it is handed. DistinctBy keeps one row per ItemId before
            // ToDictionary, which would throw if an item had two stock rows.
            var itemStockDataDic = IEnumerableExtension.DistinctBy(EntityQueryerExtension.SplitContains<ItemStockData, double>(ids, (pIds) =>
            {
                var query = this.Query<ItemStockData>().Where(p => pIds.Contains(p.ItemId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return query;
            }), p => p.ItemId).ToDictionary(p => p.ItemId);

            // Limit rows are grouped rather than deduplicated, so every row for an item stays in
            // that item's list; an item with limits in three warehouses maps to a list of three.
            var itemIOLimitDic = EntityQueryerExtension.SplitContains<ItemIOLimit, double>(ids, (pIds) =>
            {
                var query = this.Query<ItemIOLimit>().Where(p => pIds.Contains(p.ItemId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return query;
            }).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());

            #endregion 查询数据库

            // Ids and dictionary keys are doubles. An item missing from either dictionary is still
            // returned, just without that part.
            this.SetItemInfoData(returnResult, items, itemStockDataDic, itemIOLimitDic);

            return returnResult;
        }

        /// <summary>
        /// Appends one ItemInfoData per item to itemInfos, filled in place and in the order of
        /// items. Both dictionaries must be non-null and keyed by item id. Stock data is attached
        /// as a single ItemStockDataInfo, and limits as a new list built from every matching row.
        /// </summary>
        public virtual void SetItemInfoData(List<ItemInfoData> itemInfos,EntityList<Item> items,Dictionary<double,ItemStockData> itemStockDataDic,Dictionary<double,List<ItemIOLimit>> itemIOLimitDic)
        {
            foreach (var item in items)
            {
                ItemInfoData itemInfoData = new ItemInfoData();
                //物料
                itemInfoData.UpdateDate = item.UpdateDate;
                itemInfoData.Id = item.Id;
                itemInfoData.Code = item.Code;                  //物料代码
                itemInfoData.Name = item.Name;                  //物料名称
                itemInfoData.Description = item.Description;    //物料描述
                itemInfoData.State = item.State;                //目前状态  --对应：筛选条件，所有状态

                itemInfoData.MinPackingQty = item.MinPackingQty;                //最小包装容量--入库提醒用
                itemInfoData.Type = item.Type;                                  //类型：采购件或生成件
                itemInfoData.ConsumeMode = item.ConsumeMode;                    //消耗模式：未消耗、缺料齐套
                itemInfoData.ItemSourceType = item.ItemSourceType;              //物料来源类型
                itemInfoData.SourceType = item.SourceType;                      //货源属性；
                itemInfoData.ItemLabelType = item.ItemLabelType;                //物料条码类型：中外资
                itemInfoData.UnitId = item.UnitId;                              //基本计量单位
                itemInfoData.UnitCode = item.UnitCode;
                itemInfoData.UnitName = item.UnitName;

                itemInfoData.SpecificationModel = item.SpecificationModel;              //型号
                itemInfoData.EnglishDescription = item.EnglishDescription;              //英文描述
                itemInfoData.ShortDescription = item.ShortDescription;                  //物料短描述
                itemInfoData.ABCCategory = item.ABCCategory;                            //ABC分类
                itemInfoData.Precision = item.Precision;                                //库存精度
                itemInfoData.IsVirtualPart = item.IsVirtualPart;                        //是否虚拟件
                itemInfoData.EnableExtendProperty = item.EnableExtendProperty;          //启用扩展属性





                itemInfoData.FEvtatroKcdj = item.FEvtatroKcdj;          //库存等级
                itemInfoData.FEvtatroZczh1 = item.FEvtatroZczh1;        //成品资产账户名称
                itemInfoData.FEvtatroYxqx = item.FEvtatroYxqx;          //临期期限
                itemInfoData.FCheckIncoming = item.FCheckIncoming;        //是否要求进货检验
                itemInfoData.FFinishReceiptOverRate = item.FFinishReceiptOverRate;  //完工入库超收比例
                itemInfoData.ItemErpWarehouseId = item.ItemErpWarehouseId;          //物料ERP仓库
                itemInfoData.ItemErpWarehouseCode = item.ItemErpWarehouseCode;
                itemInfoData.ItemModel = item.ItemModel;            //型号


                //物料库存信息
                if (itemStockDataDic.TryGetValue(item.Id, out ItemStockData itemStockData))
                {
                    // Reached only when a stock row exists for the item; otherwise
                    // ItemStockDataInfo is never assigned here.
                    ItemStockDataInfo itemStockDataInfo = new ItemStockDataInfo();
                    itemStockDataInfo.Id = itemStockData.Id;
                    itemStockDataInfo.ShelfLife = itemStockData.ShelfLife;
                    itemStockDataInfo.EarlyWarnPeriod = itemStockData.EarlyWarnPeriod;
                    itemStockDataInfo.MinPartition = itemStockData.MinPartition;                                    //分割份数
                    itemStockDataInfo.IsElecSenGrade = itemStockData.IsElecSenGrade;
                    itemStockDataInfo.RoHsGradeValue = itemStockData.RoHsGradeValue;
                    itemStockDataInfo.IsHumSenGrade = itemStockData.IsHumSenGrade;
                    itemStockDataInfo.IsSerialNumber = itemStockData.IsSerialNumber;                                //是否序列号
                    // Enum values are sent as their underlying ints, here and for ShelfLifeUnit,
                    // OrderType and ReplenishBasis.
                    itemStockDataInfo.SerialModel = (int)itemStockData.SerialModel;                                 //序列号类型
                    itemStockDataInfo.IsBatch = itemStockData.IsBatch;                                              //批次管理
                    itemStockDataInfo.IsOverdue = itemStockData.IsOverdue;
                    itemStockDataInfo.IsFailureEarlyWarn = itemStockData.IsFailureEarlyWarn;
                    itemStockDataInfo.MaxStockAge = itemStockData.MaxStockAge;                                      //超储库龄
                    itemStockDataInfo.SluggishStockAge1 = itemStockData.SluggishStockAge1;                          //呆滞库龄1
                    itemStockDataInfo.SluggishStockAge2 = itemStockData.SluggishStockAge2;                          //呆滞库龄2
                    itemStockDataInfo.ItemId = itemStockData.ItemId;
                    itemStockDataInfo.ItemCode = itemStockData.ItemCode;
                    itemStockDataInfo.ItemBatchProgramId = itemStockData.ItemBatchProgramId;
                    itemStockDataInfo.ItemBatchProgramCode = itemStockData.ItemBatchProgramCode;
                    itemStockDataInfo.ItemRecheckProgramId = itemStockData.ItemRecheckProgramId;
                    itemStockDataInfo.ItemRecheckProgramCode = itemStockData.ItemRecheckProgramCode;
                    itemStockDataInfo.OutShelfLife = itemStockData.OutShelfLife;
                    itemStockDataInfo.ShelfLifeUnit = (int)itemStockData.ShelfLifeUnit;
                    itemInfoData.ItemStockDataInfo = itemStockDataInfo;
                }

                //物料库位限制
                if (itemIOLimitDic.TryGetValue(item.Id,out List<ItemIOLimit> itemIOLimitInfoItems))
                {
                    // Assigned only when the item has limit rows, and groups from GroupBy are
                    // never empty, so an item without limits keeps ItemIOLimitInfoList unassigned
                    // rather than empty.
                    itemInfoData.ItemIOLimitInfoList = new List<ItemIOLimitInfo>();
                    foreach (var itemIOLimitInfoItem in itemIOLimitInfoItems)
                    {
                        ItemIOLimitInfo itemIOLimitInfo = new ItemIOLimitInfo();
                        itemIOLimitInfo.ItemId = itemIOLimitInfoItem.ItemId;
                        itemIOLimitInfo.ItemCode = itemIOLimitInfoItem.ItemCode;
                        // A null WarehouseId is sent as 0.
                        itemIOLimitInfo.WarehouseId = itemIOLimitInfoItem.WarehouseId.GetValueOrDefault();
                        itemIOLimitInfo.WarehouseCode = itemIOLimitInfoItem.WarehouseCode;
                        itemIOLimitInfo.InUpLimitMultiple = itemIOLimitInfoItem.InUpLimitMultiple;
                        itemIOLimitInfo.MaxInUpLimit = itemIOLimitInfoItem.MaxInUpLimit;
                        itemIOLimitInfo.OutUpLimitMultiple = itemIOLimitInfoItem.OutUpLimitMultiple;
                        itemIOLimitInfo.MaxOutUpLimit = itemIOLimitInfoItem.MaxOutUpLimit;
                        itemIOLimitInfo.OrderType = (int)itemIOLimitInfoItem.OrderType;
                        itemIOLimitInfo.ReplenishBasis = (int)itemIOLimitInfoItem.ReplenishBasis;
                        itemInfoData.ItemIOLimitInfoList.Add(itemIOLimitInfo);
                    }
                }
                // Every item on the page is added, whether or not it had stock data or limits.
                itemInfos.Add(itemInfoData);
            }
        }

        /// <summary>
        /// Uses the same paging and strict UpdateDate filter as GetItemByPortals, but over
        /// ItemPackageRuleWithDelete, so rules marked deleted are included and reported through
        /// IsDelete; details are attached in index order.
        /// </summary>
        [ApiService("获取物料包装规则列表（包含已假删除的数据）")]
        [return: ApiReturn("分页物料包装规则信息列表 PagingItemInfo")]
        public virtual List<ItemPackRuleInfo> PortalGetItemPackeRules([ApiParameter("页数，为空查第一页")] DateTime lastUpateDate, [ApiParameter("页数，为空查第一页")] int? pageNumber, [ApiParameter("页数据数量，为空查所有")] int? pageSize)
        {
            List<ItemPackRuleInfo> returnResult = new List<ItemPackRuleInfo>();

            #region 查询数据库

            // The related Item is eager loaded with the rules, which the Item != null check after
            // the query depends on.
            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            eagerLoadOptions.LoadWith(ItemPackageRule.ItemProperty);
            eagerLoadOptions.LoadWithViewProperty();

            PagingInfo pagingInfo = null;
            pagingInfo = new PagingInfo()
            {
                PageNumber = pageNumber.HasValue ? pageNumber.Value : 1,
                PageSize = pageSize.HasValue ? pageSize.Value : int.MaxValue - 1,
                IsNeedCount = true
            };

            var query = this.Query<ItemPackageRuleWithDelete>();
            query.Where(p => p.UpdateDate > lastUpateDate);
            query.OrderBy(p => p.UpdateDate);
            // The Item filter runs after paging, so a page can hold fewer than pageSize rules; for
            // example a page of 50 with 2 rules lacking an item returns 48. PageNumber still
            // counts unfiltered rows.
            var itemPackageRules = query.ToList(pagingInfo, eagerLoadOptions).Where(p => p.Item != null).ToList();

            // Details are fetched only for rules kept after the filter and grouped per rule id
            // into an EntityList. Every list in detailDic therefore has at least one entry.
            var detailDic = EntityQueryerExtension.SplitContains<ItemPackageRuleDetail, double>(itemPackageRules.Select(p => p.Id).ToList(), (pIds) =>
            {
                var details = this.Query<ItemPackageRuleDetail>().Where(p => pIds.Contains(p.ItemPackageRuleId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return details;
            }).GroupBy(p => p.ItemPackageRuleId).ToDictionary(p => p.Key, s => s.ToList().AsEntityList());
            #endregion 查询数据库

            foreach (var itemPackageRule in itemPackageRules)
            {
                ItemPackRuleInfo itemPackRuleInfo = new ItemPackRuleInfo();
                itemPackRuleInfo.Id = itemPackageRule.Id;
                // A null PackageRuleId is sent as 0.
                itemPackRuleInfo.PackageRuleId = itemPackageRule.PackageRuleId.GetValueOrDefault();
                itemPackRuleInfo.PackageRuleCode = itemPackageRule.PackageRuleCode;
                itemPackRuleInfo.ItemId = itemPackageRule.ItemId;
                itemPackRuleInfo.ItemCode = itemPackageRule.ItemCode;
                itemPackRuleInfo.Code = itemPackageRule.Code;
                itemPackRuleInfo.Name = itemPackageRule.Name;
                itemPackRuleInfo.Description = itemPackageRule.Description;
                itemPackRuleInfo.IsDefault = itemPackageRule.IsDefault;
                // IsPhantom is a string: only the exact value "1" marks the rule deleted, and any
                // other value, null included, gives false.
                itemPackRuleInfo.IsDelete = itemPackageRule.IsPhantom == "1";
                itemPackRuleInfo.UpdateDate = itemPackageRule.UpdateDate;

                EntityList<ItemPackageRuleDetail> itemPackageRuleDetails = null;
                // A rule with no detail rows is absent from detailDic, so itemPackageRuleDetails
                // stays null and DetailInfos is never assigned.
                if (detailDic.ContainsKey(itemPackageRule.Id))
                {
                    itemPackageRuleDetails = detailDic[itemPackageRule.Id];
                }
                if (itemPackageRuleDetails != null && itemPackageRuleDetails.Count > 0)
                {
                    itemPackRuleInfo.DetailInfos = new List<ItemPackageRuleDetailInfo>();

                    // Details are emitted in ascending GetIndex order, and the same GetIndex value
                    // is copied into Index, so the receiver can rely on either.
                    foreach (var itemPackageRuleDetail in itemPackageRuleDetails.OrderBy(f => f.GetIndex()))
                    {
                        ItemPackageRuleDetailInfo itemPackageRuleInfo = new ItemPackageRuleDetailInfo();
                        itemPackageRuleInfo.Index = itemPackageRuleDetail.GetIndex();
                        itemPackageRuleInfo.Id = itemPackageRuleDetail.Id;
                        itemPackageRuleInfo.Qty = itemPackageRuleDetail.Qty;
                        itemPackageRuleInfo.LevelQty = itemPackageRuleDetail.LevelQty;
                        itemPackageRuleInfo.Description = itemPackageRuleDetail.Description;
                        itemPackageRuleInfo.IsPackage = itemPackageRuleDetail.IsPackage;
                        itemPackageRuleInfo.IsOutStockLabel = itemPackageRuleDetail.IsOutStockLabel;
                        itemPackageRuleInfo.IsInStockLabel = itemPackageRuleDetail.IsInStockLabel;
                        itemPackageRuleInfo.Length = itemPackageRuleDetail.Length;
                        itemPackageRuleInfo.Width = itemPackageRuleDetail.Width;
                        itemPackageRuleInfo.Height = itemPackageRuleDetail.Height;
                        itemPackageRuleInfo.Volume = itemPackageRuleDetail.Volume;
                        itemPackageRuleInfo.Weight = itemPackageRuleDetail.Weight;
                        itemPackageRuleInfo.IsPrint = itemPackageRuleDetail.IsPrint;
                        itemPackageRuleInfo.IsMinPacking = itemPackageRuleDetail.IsMinPacking;
                        itemPackageRuleInfo.IsSequence = itemPackageRuleDetail.IsSequence;
                        itemPackageRuleInfo.NumberRuleId = itemPackageRuleDetail.NumberRuleId;
                        itemPackageRuleInfo.NumberRuleCode = itemPackageRuleDetail.NumberRuleCode;
                        itemPackageRuleInfo.PrintTemplateId = itemPackageRuleDetail.PrintTemplateId;
                        itemPackageRuleInfo.PrintTemplateName = itemPackageRuleDetail.PrintTemplateName;
                        itemPackageRuleInfo.PackageUnitId = itemPackageRuleDetail.PackageUnitId;
                        itemPackageRuleInfo.PackageUnitCode = itemPackageRuleDetail.PackageUnitCode;
                        itemPackageRuleInfo.PackageUnitName = itemPackageRuleDetail.PackageUnitName;
                        itemPackageRuleInfo.IsMasterUnit = itemPackageRuleDetail.IsMasterUnit;

                        itemPackRuleInfo.DetailInfos.Add(itemPackageRuleInfo);
                    }
                }
                // Each kept rule is added, including rules with no details, in the UpdateDate
                // order of the query.
                returnResult.Add(itemPackRuleInfo);
            }

            return returnResult;
        }

    }
}
