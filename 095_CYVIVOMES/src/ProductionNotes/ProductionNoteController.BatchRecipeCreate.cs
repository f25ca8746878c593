/*
 * Handles production notes: batch recipes, open-complete records, silk work order lookups and a
 * fixture check. CreateBatchRecipes loads the chosen spin-plate rows and their standard recipes
 * and items. It builds one batch recipe per row with CreateProductBatchRecipe, merges
 * item/machine/equipment relations through SaveProductRecipeRelation, and saves both lists in one
 * MES transaction. CreateOpenCompleteRecord and UpdateOpenCompleteRecord treat a note's highest-Id
 * OpenCompleteRecord as the current run: they open a new one when none is open and stamp its end
 * with the database time. The remaining methods are lookups returning quantities as strings, silk
 * work order chains, back-item rule matches, and a divisibility check between fixture aperture
 * counts and root counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.Enums;
using CYVIVO.MES.StandardRecipes;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.Rbac;
using Exception = System.Exception;
using CYVIVO.MES.Recipes;
using LotLpnState = CYVIVO.Inventory.Onhands.OnhandState;
using System.Diagnostics;
using System.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Fixtures.Models;
using FixtureEncode = CYVIVO.Fixtures.Models.FixtureEncode;
using CYVIVO.Core.FixtureAccounts;
using Process = CYVIVO.Tech.Processs.Process;

namespace CYVIVO.MES.ProductionNotes
{
    public partial class ProductionNoteController : DomainController
    {
        /// <summary>
        /// 获取完成量
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        private string GetFinishQty(string WorkOrderNo)
        {
            // This default is returned if the BJ process is missing, no sibling work orders match,
            // the query gives no row, or any exception is raised inside the try block.
            string FinishQty = "0";
            try
            {
                var workOrder = Query<WorkOrder>().Where(p => p.No == WorkOrderNo).FirstOrDefault();//工单
                var proButing = Query<Process>().Where(p => p.Code == "BJ").FirstOrDefault();//拔茧工序
                // Gathers every work order on the same sales order and line as the given one,
                // limited by the literal MRP and SAP order type codes shown.
                var list = Query<WorkOrder>().Where(p => p.SaleOrderNo == workOrder.SaleOrderNo && p.SaleOrderLineNo == workOrder.SaleOrderLineNo && p.MRP == "A02" && p.SapOrderType != "ZP09").ToList();
                string WorkOrderIds = "";
                // Builds a quoted, comma-separated id list for the IN clause, so ids 101 and 102
                // give '101','102'.
                foreach (var item in list)
                {
                    if (WorkOrderIds == "")
                        WorkOrderIds = "'" + item.Id.ToString() + "'";
                    else
                        WorkOrderIds += ",'" + item.Id.ToString() + "'";
                }
                if (proButing!=null&&WorkOrderIds!="")
                {
                    using (var accesser = DbAccesserFactory.Create("MES"))
                    {
                        // Sums reported quantity of dispatch tasks for those orders at the BJ
                        // process, excluding phantom tasks and limited to the current inventory
                        // organisation. ISNULL turns an empty match into 0 while still returning
                        // one row.
                        string sql = $"select ISNULL(SUM(Report_Qty),0) AS ReportQty,ISNULL(SUM(Ng_Qty),0) AS NgQty from TM_DISP_TASK where Work_Order_Id IN ({WorkOrderIds}) " +
                              $"and Process_Id='{proButing.Id.ToString()}' and IS_PHANTOM = 0 and inv_org_id={AppRuntime.InvOrg.ToString()}";
                        DataTable dt = accesser.ExecuteDataTable(sql);
                        if (dt!=null&&dt.Rows.Count>0)
                        {
                            // Only ReportQty is used; Convert.ToInt32 turns the sum into a whole
                            // number before it becomes the returned string.
                            FinishQty = Convert.ToInt32(dt.Rows[0]["ReportQty"]).ToString();
                        }
                    }

                }

            }
            catch
            {

            }
            return FinishQty;
        }
        /// <summary>
        /// 获取不良品库存
        /// </summary>
        /// <param name="ProjectNo"></param>
        /// <returns></returns>
        private string GetNgQty(string ProjectNo)
        {
            string ngQty = "0";
            // Sums Qty over all on-hand lots of the project in the bad-goods state; an empty list
            // sums to 0 and yields "0".
            var list = Query<LotLpnOnhand>().Where(p => p.ProjectNo == ProjectNo && p.State == LotLpnState.BadGoods).ToList();
            ngQty = Convert.ToInt32(list.Sum(p => p.Qty)).ToString();
            return ngQty;
        }
        /// <summary>
        /// 保存 生产批次配方
        /// </summary>
        /// <param name="prodNoteId">生产执行单ID</param>
        /// <param name="prodSpinPlateIdList">本批数据ID</param>
        public virtual void CreateBatchRecipes(double prodNoteId, List<double> prodSpinPlateIdList)
        {
            var ProdutionNote = GetProductionNoteById(prodNoteId);
            // 本批泵转
            var prodSpinPlateList = Query<ProductSpinPlate>().Where(p => prodSpinPlateIdList.Contains(p.Id)).ToList();

            // 获取与本批对应的803库所有ID
            var prodSpinPlatesList = prodSpinPlateList.Select(p => p.Id).Distinct().ToList();

            // 标准配方ID
            var standardRecipeIdList = prodSpinPlateList
                .Where(p => p.StandardRecipeId > 0)
                .Select(p => p.StandardRecipeId.Value)
                .Distinct()
                .ToList();

            // Rows without a positive standard recipe id are ignored here and in the loop below;
            // if no row has one, the call is rejected before any recipe is read or built.
            if (!standardRecipeIdList.Any()) throw new Domain.Validation.ValidationException("未维护标准配方信息".L10N());

            var standardRecipeList = AppRuntime.Service.Resolve<StandardRecipeController>()
                .GetStandardRecipes(standardRecipeIdList);

            var standardRecipeDic = standardRecipeList.ToDictionary(p => p.Id);

            // Existing batch recipes of this note for any selected row block the call, and the
            // message lists their distinct recipe names. Running again for the same rows therefore
            // fails instead of creating duplicates.
            var batchRecipeList = Query<ProductBatchRecipe>()
                .Where(p => p.ProductionNoteId == prodNoteId && prodSpinPlatesList.Contains(p.ProductSpinPlateId.Value))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            if (batchRecipeList.Any())
                throw new Domain.Validation.ValidationException("批次配方信息:【{0}】已创建，不能重复创建".L10nFormat(string.Join(",", batchRecipeList.Select(p => p.StandardRecipeName).Distinct().ToList())));

            // Items for all recipe detail lines are loaded in one call and keyed by code, so
            // CreateProductBatchRecipe can resolve item ids without further queries.
            var itemCodeList = standardRecipeDic.Values.SelectMany(p => p.StandardRecipeDtl.Select(t => t.ItemCode)).Distinct().ToList();
            var itemList = AppRuntime.Service.Resolve<ItemController>().GetItems(itemCodeList);
            var itemDic = itemList.ToDictionary(p => p.Code);
            // The work order is reached through the note's first SilkWOProdNote link; its product
            // becomes the item of every batch recipe built in this call.
            var workOrder = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == prodNoteId).FirstOrDefault().WorkOrder;
            var batchRecipes = new EntityList<ProductBatchRecipe>();
            var productRecipeRelations = new EntityList<ProductRecipeRelation>();

            // One batch recipe is built per row and one product recipe relation per item, machine
            // and equipment, and all are saved together in one transaction so that either both
            // sets are stored or neither is.
            foreach (var spinPlate in prodSpinPlateList.Where(t => t.StandardRecipeId > 0))
            {
                standardRecipeDic.TryGetValue(spinPlate.StandardRecipeId.Value, out StandardRecipe standardRecipe);
                var batchRecipe = CreateProductBatchRecipe(ProdutionNote, workOrder, standardRecipe, spinPlate, itemDic);
                batchRecipes.Add(batchRecipe);
                // Relations are keyed on item, machine and child equipment. When two rows in this
                // batch share a key, only one relation is kept and the later row's recipe id wins:
                // rows with recipes 5 then 7 leave it at 7.
                var sameRelation = productRecipeRelations.FirstOrDefault(r => r.ItemId == batchRecipe.ItemId && r.MachineId == batchRecipe.MachineId && r.EquipId == batchRecipe.ChildEquipId);
                if (sameRelation != null)
                    sameRelation.StandardRecipeId = batchRecipe.StandardRecipeId;
                else
                    productRecipeRelations.Add(SaveProductRecipeRelation(batchRecipe));
            }

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(batchRecipes);
                RepositoryFactory.Save(productRecipeRelations);
                // Complete has to follow both saves; leaving the scope without it discards the
                // batch recipes and relations alike.
                scope.Complete();
            }
        }

        /// <summary>
        /// 批次配方创建
        /// </summary>
        /// <param name="note">执行单</param>
        /// <param name="workOrder">工单</param>
        /// <param name="standardRecipe">标准配方</param>
        /// <returns></returns>
        private ProductBatchRecipe CreateProductBatchRecipe(
            ProductionNote note,
            WorkOrder workOrder,
            StandardRecipe standardRecipe,
            ProductSpinPlate spinPlate,
           Dictionary<string, Items.Item> dicItem)
        {
            // Each new batch recipe starts at version 1 and is marked first. Standard and actual
            // weight both start at the recipe's batch weight, or 0 when no recipe was found.
            var batchRecipe = new ProductBatchRecipe();
            batchRecipe.GenerateId();
            batchRecipe.Version = 1;
            batchRecipe.StandardRecipeId = standardRecipe?.Id;
            batchRecipe.StandardRecipeCode = standardRecipe?.Code;
            batchRecipe.StandardRecipeName = standardRecipe?.Name;
            batchRecipe.StandardWeigh = standardRecipe?.BatchWeight ?? 0;
            batchRecipe.ActualWeigh = standardRecipe?.BatchWeight ?? 0;
            batchRecipe.StandardRecipe = standardRecipe;
            batchRecipe.ProductionNoteId = note.Id;
            batchRecipe.MachineId = note.MachineId;
            batchRecipe.ItemId = workOrder?.ProductId;
            batchRecipe.IsFirst = true;
            batchRecipe.ProductSpinPlateId = spinPlate.Id;
            batchRecipe.WorkOrderId = workOrder.Id;

            // One detail is created per standard recipe line, copying silo, item, type, quantity,
            // unit and rate. Its item id stays null when the line's code was not among the loaded
            // items.
            foreach (var act in standardRecipe.StandardRecipeDtl)
            {
                dicItem.TryGetValue(act.ItemCode, out Items.Item item);
                var detail = new ProductBatchRecipeDetail();
                detail.GenerateId();
                detail.StandardRecipeDetailId = act.Id;
                detail.ProductBatchRecipeId = batchRecipe.Id;
                detail.ItemId = item?.Id;
                detail.SiloCode = act.SiloCode;
                detail.ItemCode = act.ItemCode;
                detail.ItemName = act.ItemName;
                detail.ProductType = act.ProductType;
                detail.Qty = act.Qty;
                detail.Unit = act.Unit;
                detail.Rate = act.Rate;
                batchRecipe.DetailList.Add(detail);
            }
            // A row with a positive item id adds one more detail on silo N001 with type REG. Its
            // rate is the row's back-item rate as a percentage (0 when unset), and no quantity is
            // set.
            if (spinPlate.ItemId != null && spinPlate.ItemId > 0)
            {
                batchRecipe.DetailList.Add(new ProductBatchRecipeDetail
                {
                    SiloCode = SiloCode.N001,
                    ItemId = spinPlate.ItemId.Value,
                    ItemCode = spinPlate.Item?.Code,
                    ItemName = spinPlate.Item?.Name,
                    ProductType = RecipeProductType.REG,
                    Rate = spinPlate.BackItemRate ?? 0,
                    Unit = "%",
                    ProductBatchRecipeId = batchRecipe.Id
                });
            }

            return batchRecipe;
        }

        /// <summary>
        /// 批次配方创建 产品型号配方关系
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private ProductRecipeRelation SaveProductRecipeRelation(ProductBatchRecipe entity)
        {
            // Reuses a stored relation with the same item, machine and equipment, so saving
            // updates it rather than adding another; in either case only the standard recipe id is
            // overwritten.
            var productRecipeRelation = Query<ProductRecipeRelation>()
                .Where(p => p.ItemId == entity.ItemId && p.MachineId == entity.MachineId && p.EquipId == entity.ChildEquipId)
                .FirstOrDefault();
            if (productRecipeRelation == null)
            {
                productRecipeRelation = new ProductRecipeRelation();
                productRecipeRelation.GenerateId();
                productRecipeRelation.ItemId = entity.ItemId;
                productRecipeRelation.MachineId = entity.MachineId;
                productRecipeRelation.EquipId = entity.ChildEquipId;
            }
            productRecipeRelation.StandardRecipeId = entity.StandardRecipeId;

            return productRecipeRelation;
        }


        #region 开齐锭


        /// <summary>
        /// Returns all open-complete records of the note in query order; the callers below pick the
        /// latest one by highest Id.
        /// </summary>
        public virtual EntityList<OpenCompleteRecord> GetOpenCompleteRecords(double noteId)
        {
            return Query<OpenCompleteRecord>().Where(p => p.ProductionNoteId == noteId).ToList();
        }

        public virtual void CreateOpenCompleteRecord(double noteId)
        {
            // A new record is opened when the note has none or when its latest record already has
            // an end date. While the latest is still open nothing is added, so repeated calls
            // leave a single open run.
            var records = GetOpenCompleteRecords(noteId);
            if (!records.Any())
            {
                SaveOpenCompleteRecord(noteId);
            }
            else
            {
                var entity = records.Where(p => p.Id == records.Max(t => t.Id)).FirstOrDefault();
                if (entity != null && entity.EndDate != null)
                {
                    SaveOpenCompleteRecord(noteId);
                }
            }
        }

        /// <summary>
        /// Start and end times come from the database clock through the repository, not from the
        /// application server.
        /// </summary>
        public virtual DateTime GetOpenCompleteRecordDate()
        {
            return RepositoryFactory.Find<OpenCompleteRecord>().GetDbTime();
        }

        private void SaveOpenCompleteRecord(double noteId)
        {
            // The new record starts at the database time with no end date, which is what marks it
            // as the open run for the methods here.
            var begin = this.GetOpenCompleteRecordDate();

            var entity = new OpenCompleteRecord();
            entity.ProductionNoteId = noteId;
            entity.BeginDate = begin;
            entity.EndDate = null;
            RepositoryFactory.Save(entity);
        }

        public virtual void UpdateOpenCompleteRecord(double noteId)
        {
            var end = this.GetOpenCompleteRecordDate();

            // Only an open latest record is closed; if none exist or the latest is already closed,
            // the call changes nothing.
            var records = GetOpenCompleteRecords(noteId);
            if (records.Any())
            {
                var entity = records.Where(p => p.Id == records.Max(t => t.Id)).FirstOrDefault();
                if (entity != null && entity.EndDate == null)
                {
                    // Sets the end time on the latest record of this note only, so earlier closed
                    // runs keep their own end times.
                    DB.Update<OpenCompleteRecord>().Set(p => p.EndDate, end).Where(p => p.Id == entity.Id).Execute();
                }
            }
        }
        #endregion

        #region SilkWorkOrder
        /// <summary>
        /// 查询工单抽丝
        /// </summary>
        /// <param name="ProductNo"></param>
        /// <returns></returns>
        public virtual SilkWorkOrder GetWorkOrder(string ProductNo)
        {
            // Follows the note number to the note id, then to the first SilkWOProdNote link, then
            // to the silk work order. It returns null when that link points to no silk work order.
            var ProductionNoteId = Query<ProductionNote>().Where(p => p.No == ProductNo).FirstOrDefault().Id;
            var WorkOrderId = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == ProductionNoteId).FirstOrDefault().WorkOrderId;
            return Query<SilkWorkOrder>().Where(p=>p.Id== WorkOrderId).FirstOrDefault();
        }
        /// <summary>
        /// 查询抽丝工单附加
        /// </summary>
        /// <param name="productionNoteId"></param>
        /// <returns></returns>
        public virtual SilkWOProdNote GetSilkWOProdNote(double productionNoteId)
        {
            return Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNoteId).FirstOrDefault();
        }
        public virtual SilkBackItem GetSilkBackItem(double? ProcessId,string GrassSeries,string Color,decimal SilkWeight)
        {
            // Candidate rules must match process, silk model and colour exactly. The passes below
            // return the first rule, in query order, from the first pass that finds one.
            var listB = Query<SilkBackItem>().Where(p => p.ProcessId== ProcessId&&p.SilkModel==GrassSeries&& p.Color == Color).ToList();
            //1.大于
            SilkBackItem backItem;
            // Greater-than rules match when their weight is below the given weight, so a rule at
            // 10 matches 12 but not 10. The next pass matches less-than rules whose weight is
            // above it, and the last matches only or-equal rules at exactly the given weight.
            backItem = listB.Where(p => p.SilkWeight< SilkWeight&&(p.CompareType==CompareType.GreaterThan || p.CompareType == CompareType.GreaterThanOrEqual)).FirstOrDefault();
                if(backItem!=null)
                return backItem;
            //2.小于

            backItem = listB.Where(p => p.SilkWeight > SilkWeight&&(p.CompareType == CompareType.LessThan || p.CompareType == CompareType.LessThanOrEqual)).FirstOrDefault();
            if (backItem != null)
                return backItem;
            //3.等于
            backItem = listB.Where(p => p.SilkWeight == SilkWeight&&(p.CompareType== CompareType.LessThanOrEqual || p.CompareType == CompareType.GreaterThanOrEqual)).FirstOrDefault();
            if (backItem != null)
                return backItem;
            // Reached only when no pass found a rule, so this returns null.
            return backItem;

        }
        public virtual CYVIVO.Items.Item GetItemQ(double Id)
        {
            return Query<CYVIVO.Items.Item>().Where(p => p.Id == Id).FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// 校验夹头与孔数关系
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public virtual bool CheckProductSpinPlates(EntityList<ProductSpinPlate> list)
        {
            var FixtureEncodeController = AppRuntime.Service.Resolve<FixtureEncodeController>();

            // Distinct positive fixture encode ids are collected so all their encodes can be
            // fetched in a single call.
            var distFixtureIds = list.Where(p => p.FixtureEncodeId != null && p.FixtureEncodeId > 0)
               .Select(p => p.FixtureEncodeId).Distinct().ToList();
            List<double> ids = new List<double>();
            foreach (var item in distFixtureIds)
            {
                if ((item ?? 0) > 0)
                    ids.Add(item.Value);
            }

            var fixtureEncodeList = FixtureEncodeController.GetFixtureEncodes(ids);
            foreach (var item in list)
            {
                // Only new or changed rows are checked; rows in any other persistence state pass
                // without a check.
                if (item.PersistenceStatus == PersistenceStatus.Added || item.PersistenceStatus == PersistenceStatus.Modified)
                {
                    // Rows without a colour, without a matching fixture encode, or with a zero or
                    // negative count are skipped, and rows after them in the list are still
                    // checked.
                    if (item.Color.IsNullOrEmpty())
                        continue;
                    // Rows without a colour or a matching fixture encode are skipped, and later
                    // rows are still checked.
                    FixtureEncode itemEncode = fixtureEncodeList.Where(p => p.Id == item.FixtureEncodeId).FirstOrDefault();
                    if (itemEncode == null)
                        continue;
                    decimal qty = itemEncode.ApertureQty;
                    decimal root = item.RootQty ;//输入根数
                    // A zero or negative root count or aperture count skips the row; this also
                    // keeps the modulo below from dividing by zero.
                    if (root <= 0)
                        continue;
                    if (qty <= 0)
                        continue;
                    // The aperture count must be a whole multiple of the root count. For example,
                    // 24 apertures with 6 roots passes, while 5 roots leaves 4 and fails the whole
                    // list at once.
                    var result = qty % root;
                    if (result != 0)
                        return false;
                }
            }
            return true;
        }
    }
}
