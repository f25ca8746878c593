/*
 * Builds read-only views of a production note for the production-note controller. Most lookups
 * follow the same path: from the note id to its SilkWOProdNote link row, then to the work order
 * id, then to the work order's BOM item ids, and finally to the items whose item group carries a
 * given code. From these it fills header fields, finds the scrap-silk item, lists on-hand raw-silk
 * stock, and returns the current recipes and their details. It also returns the latest batch craft
 * and that craft's parameters, and splits the product's colour text into a list.
 * GenerateProductSpinPlates creates one unsaved spin-plate row per inspection standard and adds
 * back-feed data to each row through GetSilkBackItem. Several methods resolve
 * ProductionNoteController or other controllers from AppRuntime.Service instead of calling this
 * instance.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.QMS.ItemInspections;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
        #region GetProductionNoteScrapSilkPelletingData 取得生产工艺丝制粉粒的生产通知单

        /// <summary>
        /// 取得生产工艺丝制粉粒的生产通知单 
        /// </summary>
        /// <returns>得生产工艺丝制粉粒的生产通知单</returns>
        public virtual ProductionNote GetProductionNoteScrapSilkPelletingData(double id)
        {
            // The note is loaded with its view properties eager-loaded. The result is null when no
            // note has this id.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The SilkWOProdNote row links the note to its work order. If several link rows exist,
            // the first row the query returns is used.
            var workOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote != null)
            {
                // Through the null-conditional chain, a note with no link row, no work order or no
                // product gets null in these four header fields.
                productionNote.WorkOrderNo = workOrder?.WorkOrder?.No;
                productionNote.ProductCode = workOrder?.WorkOrder?.Product?.Code;
                productionNote.ProductName = workOrder?.WorkOrder?.Product?.Name;
                productionNote.ProductModel = workOrder?.WorkOrder?.Product?.SpecificationModel;
            }
            if (workOrder is not null)
            {
                // Scrap-silk items are those whose item group has the code S000002.
                // GetScrapSilkItem uses the same code.
                var itemGroup = Query<ItemGroup>().Where(p => p.Code == "S000002").FirstOrDefault();
                if (itemGroup != null)
                {
                    var itemGroupId = itemGroup.Id;
                    var workOrderId = workOrder.WorkOrderId;
                    // The BOM rows are loaded into memory before ItemId is projected, so the next
                    // query can use the list of ids as a Contains filter.
                    var itemIdList = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId).ToList().Select(p => p.ItemId).ToList();

                    // Takes the first BOM item that belongs to the scrap-silk group. If none
                    // matches, ScrapSilkCode and ScrapSilkName are set to null.
                    var item = Query<Item>().Where(p => itemIdList.Contains(p.Id) && p.ItemGroupId != null && p.ItemGroupId == itemGroupId).FirstOrDefault();
                    productionNote.ScrapSilkCode = item?.Code;
                    productionNote.ScrapSilkName = item?.Name;
                }
            }
            return productionNote;
        }

        /// <summary>
        /// 取得破碎丝物料
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        public virtual Item GetScrapSilkItem(double workOrderId)
        {
            // Stays null when the group code is missing or when no BOM item of the given work
            // order is in that group.
            Item item = null;
            var itemGroup = Query<ItemGroup>().Where(p => p.Code == "S000002").FirstOrDefault();
            if (itemGroup is not null)
            {
                var itemIdList = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId).ToList().Select(p => p.ItemId).ToList();
                // Does the same BOM-to-group lookup as GetProductionNoteScrapSilkPelletingData,
                // but starts from a work order id instead of a production note id.
                item = Query<Item>().Where(p => itemIdList.Contains(p.Id) && p.ItemGroupId != null && p.ItemGroupId == itemGroup.Id).FirstOrDefault();
            }
            return item;
        }

        #endregion GetProductionNoteScrapSilkPelletingData 取得生产工艺丝制粉粒的生产通知单

        #region GetProductionNoteMixItemData 取得生产通知单

        /// <summary>
        /// 取得生产通知单
        /// </summary>
        /// <returns>得生产通知单</returns>
        public virtual ProductionNote GetProductionNoteMixItemData(double id)
        {
            // Fills the same header fields from the linked work order as the scrap-silk variant,
            // but does not look up a scrap-silk item.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var workOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote != null)
            {
                productionNote.WorkOrderNo = workOrder?.WorkOrder?.No;
                productionNote.ProductCode = workOrder?.WorkOrder?.Product?.Code;
                productionNote.ProductName = workOrder?.WorkOrder?.Product?.Name;
                productionNote.ProductModel = workOrder?.WorkOrder?.Product?.SpecificationModel;
            }
            return productionNote;
        }

        #endregion GetProductionNoteMixItemData 取得生产通知单

        #region GetProductBatchRecipes 取得生产通知单配方

        /// <summary>
        /// 取得生产通知单配方
        /// </summary>
        /// <returns>生产通知单配方列表</returns>
        public virtual EntityList<ProductBatchRecipe> GetProductBatchRecipes(double id)
        {
            // Only recipes with IsHistory false are returned, so superseded recipe versions are
            // left out.
            var list = Query<ProductBatchRecipe>().Where(p => p.ProductionNoteId == id && p.IsHistory == false).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }

        #endregion GetProductBatchRecipes 取得生产通知单配方

        #region GetProductBatchNewerRecipes 取得最新的生产通配方

        /// <summary>
        /// 取得最新的生产通配方
        /// </summary>
        public virtual EntityList<ProductBatchRecipe> GetProductBatchNewerRecipes(double id)
        {
            // Uses the same filter as GetProductBatchRecipes, so both methods return the current
            // recipes of the note.
            var list = Query<ProductBatchRecipe>().Where(p => p.ProductionNoteId == id && p.IsHistory == false).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }

        #endregion GetProductBatchNewerRecipes 取得最新的生产通配方

        #region GetProductBatchRecipeDtls 取得生产通知配方明细分页

        /// <summary>
        /// 取得生产通知配方明细分页
        /// </summary>
        /// <returns>生产通知配方明细分页</returns>
        public virtual EntityList<ProductBatchRecipeDetail> GetProductBatchRecipeDtls(double id, List<double> childEquipIds, PagingInfo pagingInfo)
        {
            // Detail rows are filtered through their parent recipe by note id and by IsHistory
            // false. WhereIf adds the child-equipment filter only when childEquipIds has entries,
            // so an empty list returns rows for all equipment.
            var query = Query<ProductBatchRecipeDetail>().Where(p => p.ProductBatchRecipe.ProductionNoteId == id && p.ProductBatchRecipe.IsHistory == false)
            .WhereIf(childEquipIds.Any(),
            p => childEquipIds.Contains((double)p.ProductBatchRecipe.ChildEquipId)).OrderBy(p => p.SiloCode);

            // Sorting by SiloCode happens before pagingInfo is applied, so the rows are split into
            // pages in silo order.
            var data = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var item in data)
            {
                // IsFirstShow mirrors the bool IsFirst as a YesNo value, for example true becomes
                // Yes.
                item.IsFirstShow = item.IsFirst ? YesNo.Yes : YesNo.No;
            }
            return data;
        }

        #endregion GetProductBatchRecipeDtls 取得生产通知配方明细分页

        #region GetProductionNoteMachineId 获取生产通知单对应机台ID

        /// <summary>
        /// 获取生产通知单对应机台ID
        /// </summary>
        /// <returns>指定生产通知的机台Id</returns>
        public virtual double? GetProductionNoteMachineId(double productionNoteId)
        {
            // Returns null when no note is found, and also when the note has no machine.
            var productionNote = GetProductionNote(productionNoteId);
            return productionNote?.MachineId;
        }

        #endregion GetProductionNoteMachineId 获取生产通知单对应机台ID

        #region GetColourList 获取颜色列表

        /// <summary>
        /// 获取颜色列表
        /// </summary>
        /// <returns>获取颜色列表</returns>
        public virtual EntityList<ColourViewModel> GetColourList(double productionNoteId)
        {
            // Stays empty when the note, its link row, its work order or its product is missing,
            // or when the product's colour text is empty.
            var retColorList = new EntityList<ColourViewModel>();
            var productionNote = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNote(productionNoteId);
            if (productionNote != null)
            {
                var silkProductionNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (silkProductionNote != null)
                {
                    var workOrder = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(silkProductionNote.WorkOrderId);
                    if (workOrder != null)
                    {
                        var item = AppRuntime.Service.Resolve<ItemController>().GetItem(workOrder.ProductId);
                        if (item != null && !string.IsNullOrEmpty(item.Color))
                        {
                            var color = item.Color;
                            // Removes the words meaning two-, three- and four-colour before
                            // splitting. For example, the two-colour word followed by "A&B"
                            // becomes "A&B".
                            color = color.Replace("双色", "").Replace("三色", "").Replace("四色", "");
                            // Splits on the ideographic comma and on '&', and Distinct drops
                            // repeats. "A&B&A" gives A and B. Empty pieces are kept, so "A&" gives
                            // A and an empty string.
                            var colorList = color.Split(new char[] { '、', '&' }).Distinct().ToList();
                            // One GUID is created per call and shared as the Id of every colour
                            // row. Code and Name both hold the colour text.
                            var number = Guid.NewGuid().ToString("N");
                            foreach (var c in colorList)
                            {
                                var colorViewModel = new ColourViewModel();
                                colorViewModel.Id = number;
                                colorViewModel.Code = c;
                                colorViewModel.Name = c;
                                retColorList.Add(colorViewModel);
                            }
                        }
                    }
                }
            }
            return retColorList;
        }

        #endregion GetColourList 获取颜色列表

        #region GenerateProductSpinPlates 数据库生成数据

        /// <summary>
        /// 数据库生成数据
        /// </summary>
        /// <returns>数据库生成数据</returns>
        public virtual EntityList<ProductSpinPlate> GenerateProductSpinPlates(double productionNoteId)
        {
            var productSpinPlatelist = new EntityList<ProductSpinPlate>();
            var productionNote = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNote(productionNoteId);
            // A missing note stops the whole generation with a validation error that carries the
            // id.
            if (productionNote == null) throw new ValidationException("没有找到Id:[{0}]的生产通知单".L10nFormat(productionNoteId));
            var itemInspectionEvent = new ItemInspectionEvent();
            itemInspectionEvent.ProductionNoteId = productionNoteId;
            // Inspection standards are requested for this note through IItemInspection. Each entry
            // supplies series, colour, weight text and root count.
            var parameterValueEventMessage = AppRuntime.Service.Resolve<IItemInspection>().GetItemInspections(itemInspectionEvent);
            // A null or empty result is treated as a validation error, so no spin plates are
            // created without inspection standards.
            if (parameterValueEventMessage == null || parameterValueEventMessage.Count == 0)
            {
                throw new ValidationException("没有找到物料检验标准/产品型号检验标准".L10nFormat(productionNoteId));
            };
            foreach (var model in parameterValueEventMessage)
            {
                var productSpinPlate = new ProductSpinPlate();
                // The row gets its own id here, and the note is attached both by id and by
                // reference.
                productSpinPlate.GenerateId();
                productSpinPlate.ProductionNoteId = productionNoteId;
                productSpinPlate.ProductionNote = productionNote;
                productSpinPlate.GrassSeries = model.GrassSilkSeries;
                productSpinPlate.WeightText = model.WeightText;
                // A missing RootQty is stored as 0.
                productSpinPlate.RootQty = model.RootQty.HasValue ? model.RootQty.Value : 0;
                // New plates start in the ToBeInstalled state with IsChanged false.
                productSpinPlate.SpinPlateState = CYVIVO.MES.ProductionNotes.Enum.SpinPlateState.ToBeInstalled;
                productSpinPlate.IsChanged = false;
                productSpinPlate.Color = model.Color;
                // Any exception from the back-feed lookup is caught and ignored. The row is still
                // added, and its back-item fields keep their initial values.
                try
                {
                    BackItemInfo BackItemInfo = new BackItemInfo();
                    BackItemInfo = GetSilkBackItem(model.GrassSilkSeries, model.Color, model.WeightText, Convert.ToDouble(productionNote.ProcessId), productionNote.No);
                    productSpinPlate.BackItemType = BackItemInfo.BackItemType;
                    productSpinPlate.BackItemRate = BackItemInfo.BackItemRate;
                    productSpinPlate.ItemId = BackItemInfo.ItemId;
                    productSpinPlate.ItemName = BackItemInfo.ItemName;
                }
                catch
                {
                }
                productSpinPlatelist.Add(productSpinPlate);
            }
            return productSpinPlatelist;
        }

        #endregion GenerateProductSpinPlates 数据库生成数据

        #region 捞取反喂料比例、物料、类型
        /// <summary>
        /// 捞取反喂料比例、物料、类型
        /// </summary>
        /// <param name="GrassSeries">草丝系列</param> 
        /// <param name="Color">颜色</param>
        /// <param name="WeightText">分量</param>
        /// <param name="ProcessId">工艺</param>
        /// <param name="ProductNo">生产通知单号</param>
        public virtual BackItemInfo GetSilkBackItem(string GrassSeries, string Color, string WeightText, double ProcessId, string ProductNo)
        {
            // These defaults are returned unchanged when the weight text does not parse: type No,
            // rate 0, item id 0 and an empty name.
            decimal? backItemRate = 0;
            double? backItemId = 0;
            string backItemName = "";
            BackItemType backItemType = BackItemType.No;
            #region 反喂料查询
            // The weight text is split at '±' and the part before it is parsed as the weight.
            // "12±0.5" gives 12, while a text such as "abc" fails to parse and returns the
            // defaults.
            var weight = WeightText.Split(new char[] { '±' });
            decimal maxWeight;
            if (decimal.TryParse(weight[0], out maxWeight))
            {
                // The work order is looked up by the production note number. Its IsMega and
                // IsAustralia flags choose which rate column is used below.
                var workOrder = AppRuntime.Service.Resolve<ProductionNoteController>().GetWorkOrder(ProductNo);
                // The overload that takes process, series, colour and weight returns the back-feed
                // setting row, or null if none matches.
                var silkBackItems = AppRuntime.Service.Resolve<ProductionNoteController>().GetSilkBackItem(ProcessId, GrassSeries, Color, maxWeight);
                if (silkBackItems is not null)
                {
                    // A setting with no BackItemType is reported as BackItemType.No.
                    if (!silkBackItems.BackItemType.HasValue)
                    {
                        backItemType = BackItemType.No;
                    }
                    else
                    {
                        backItemType = silkBackItems.BackItemType.Value;
                    }
                    // When either flag is set, BackItemRateA is used; otherwise BackItemRate is
                    // used. For example, a work order with IsMega true takes BackItemRateA.
                    if (workOrder.IsMega || workOrder.IsAustralia)
                    {
                        backItemRate = silkBackItems.BackItemRateA;
                    }
                    else
                    {
                        backItemRate = silkBackItems.BackItemRate;
                    }
                    // The setting's ItemId is copied even when it is null, so the returned ItemId
                    // can be null rather than 0.
                    backItemId = silkBackItems.ItemId;

                    if (silkBackItems.ItemId.HasValue)
                    {
                        // The item is fetched by id, and its Code, not its Name, is stored as the
                        // back-item name.
                        var items = AppRuntime.Service.Resolve<ProductionNoteController>().GetItemQ(Convert.ToDouble(backItemId));
                        if (items is not null)
                        {
                            backItemName = items.Code;
                        }
                        else
                        {
                            backItemName = "";
                        }
                    }
                    else
                    {
                        backItemName = "";
                    }
                }
                else
                {
                    // When no setting matches, the result gets the same defaults as an unparsable
                    // weight.
                    backItemType = BackItemType.No;
                    backItemRate = 0;
                    backItemId = 0;
                    backItemName = "";
                }
                BackItemInfo backItemInfo = new BackItemInfo();
                backItemInfo.BackItemType = backItemType;
                backItemInfo.BackItemRate = backItemRate;
                backItemInfo.ItemId = backItemId;
                backItemInfo.ItemName = backItemName;
                return backItemInfo;
            }
            else
            {
                BackItemInfo backItemInfo = new BackItemInfo();
                backItemInfo.BackItemType = backItemType;
                backItemInfo.BackItemRate = backItemRate;
                backItemInfo.ItemId = backItemId;
                backItemInfo.ItemName = backItemName;
                return backItemInfo;
            }
            #endregion 反喂料查询


        }

        #endregion 捞取反喂料比例、物料、类型

        #region GetSilkInventorys 取得原料库存查询列表

        /// <summary>
        /// 取得原料库存查询列表
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns>原料库存查询列表</returns>
        public virtual EntityList<SilkInventoryViewModel> GetSilkInventorys(double id)
        {
            // Stays empty when the note has no link row, when the work order id is not positive,
            // when the BOM is empty, when no BOM item is in the raw-silk groups, or when no labels
            // are found.
            var list = new EntityList<SilkInventoryViewModel>();
            var productionNote = Query<ProductionNote>().Where(p => p.Id == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            var workOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (workOrder is not null && workOrder.WorkOrderId > 0)
            {
                var workOrderId = workOrder.WorkOrderId;
                var itemIdList = Query<WorkOrderBom>().Where(p => p.WorkOrderId == workOrderId).ToList().Select(p => p.ItemId).ToList();

                // The ItemGroup join keeps only BOM items whose group code is S000001 or S000003,
                // and loads their view properties so ItemGroupName can be read.
                if (itemIdList.Count > 0)
                {
                    //物料池
                    var items = Query<Item>().Join<ItemGroup>((x, y) => (x.ItemGroupId != null && x.ItemGroupId == y.Id && itemIdList.Contains(x.Id) && (y.Code == "S000001" || y.Code == "S000003"))).ToList(new EagerLoadOptions().LoadWithViewProperty());
                    if (items.Count > 0)
                    {
                        Dictionary<double, Item> box = new Dictionary<double, Item>();
                        // The dictionary maps item id to item, so each grouped stock row can be
                        // matched back to its code, name and group.
                        box = items.ToDictionary(p => p.Id);
                        var silkItemIdList = items.Select(p => p.Id).Distinct().ToList();
                        if (silkItemIdList.Count > 0)
                        {
                            // Item labels of these items are joined to LotLpnOnhand on ItemId.
                            var itemLabels = Query<ItemLabel>().Join<LotLpnOnhand>((x, y) => (x.ItemId == y.ItemId && silkItemIdList.Contains(x.ItemId))).ToList(new EagerLoadOptions().LoadWithViewProperty());
                            if (itemLabels.Count > 0)
                            {
                                // Labels are grouped by item, quality state, colour masterbatch
                                // and product batch, and Qty is summed. Two labels of one item
                                // with the same key and Qty 10 and 15 become one row with Qty 25.
                                var itemGroups = itemLabels.GroupBy(p => new { p.ItemId, p.QualityState, p.ColorMasterBatch, p.ProductBatch }).Select(p => new
                                {
                                    p.Key.ItemId,
                                    p.Key.QualityState,
                                    p.Key.ColorMasterBatch,
                                    p.Key.ProductBatch,
                                    qty = p.Sum(x => x.Qty)
                                }).ToList();
                                foreach (var item in itemGroups)
                                {
                                    // Groups whose item id is not in the dictionary are skipped.
                                    if (box.ContainsKey(item.ItemId))
                                    {
                                        var itemModel = box[item.ItemId];
                                        var silkInventoryViewModel = new SilkInventoryViewModel();
                                        silkInventoryViewModel.ItemCode = itemModel?.Code;
                                        silkInventoryViewModel.ItemName = itemModel?.Name;
                                        silkInventoryViewModel.ItemGroup = itemModel?.ItemGroupName;
                                        silkInventoryViewModel.QualityState = item.QualityState;
                                        silkInventoryViewModel.ColorMasterBatch = item.ColorMasterBatch;
                                        silkInventoryViewModel.ProductBatch = item.ProductBatch;
                                        silkInventoryViewModel.Qty = item.qty;
                                        list.Add(silkInventoryViewModel);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        #endregion GetSilkInventorys 取得原料库存查询列表

        #region GetProductBatchCrafts 取得批次工艺

        /// <summary>
        /// 取得批次工艺
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns>批次工艺</returns>
        public virtual EntityList<ProductBatchCraft> GetProductBatchCrafts(double id)
        {
            // The list holds at most one craft, the one with the highest version.
            var list = new EntityList<ProductBatchCraft>();
            var productBatchCrafts = Query<ProductBatchCraft>().Where(p => p.ProductionNoteId == id).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (productBatchCrafts.Count > 0)
            {
                // The craft with the highest CraftVersion is chosen; for example, from versions 1,
                // 2 and 3, version 3 is returned.
                var productBatchCraft = productBatchCrafts.OrderByDescending(p => p.CraftVersion).FirstOrDefault();
                if (productBatchCraft != null)
                {
                    list.Add(productBatchCraft);
                }
            };
            return list;
        }

        #endregion GetProductBatchCrafts 取得批次工艺

        #region GetProductBatchParas 取得批次工艺参数

        /// <summary>
        /// 取得批次工艺参数
        /// </summary>
        /// <param name="id">生产通知单Id</param>
        /// <returns>取得批次工艺参数</returns>
        public virtual EntityList<ProductBatchPara> GetProductBatchParas(double id, PagingInfo pagingInfo)
        {
            var list = new EntityList<ProductBatchPara>();
            // Uses GetProductBatchCrafts, so only the latest craft version of the note is
            // considered.
            var productBatchCrafts = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductBatchCrafts(id);
            if (productBatchCrafts.Count == 0) return list;
            // Returns the parameters of that craft only when it is not flagged IsHistoryVer,
            // sorted by PararCode and then paged. If the latest craft is flagged, the result is
            // empty.
            return Query<ProductBatchPara>().Where(p => p.ProductBatchCraftId == productBatchCrafts.FirstOrDefault().Id && p.ProductBatchCraft.IsHistoryVer == false)
                .OrderBy(p => p.PararCode).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion GetProductBatchParas 取得批次工艺参数
    }
}
