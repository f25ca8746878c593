/*
 * Maintains per-equipment production batch recipes for a production note and sends them to SCADA.
 * Recipes are seeded from stored product-to-recipe relations or from an audited standard recipe.
 * They are then edited detail by detail and either saved in place or upgraded into a new version,
 * whose old row becomes history. A recipe flagged by UpdateProductBatchRecipeFlag is turned into a
 * new version by AutoCreateProductBatchRecipe through RecipeSaveFromJob once four hours have
 * passed. RecipeDistribute builds, logs and posts the SCADA payload and, when the recipe-log
 * config is on, queues the same body in BatchRecipeLog so that DoBatchRecipe can resend it a
 * configured number of times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using CYVIVO.Core.Equipments;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.StandardRecipes;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.Recipes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.ZENNOTIA.BaseData.Interfaces;
using CYVIVO.Core.Interfases;
using CYVIVO.Core.Logs;
using CYVIVO.Core.Interfases.Datas;
using Newtonsoft.Json;
using CYVIVO.MES.ProductBatchRecipes.Data;
using CYVIVO.Data;
using ValidationException = CYVIVO.Domain.Validation.ValidationException;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 配方
    /// </summary>
    public class ProductBatchRecipeController : DomainController
    {
        /// <summary>
        /// 保存配方
        /// </summary>
        /// <param name="list">配方数据</param>
        public virtual void Save(EntityList<ProductBatchRecipe> list)
        {
            // Saves edited recipes in one MES transaction. Only the first entity's
            // ProductionNoteId is used to find the work order, whose ProductId is then stamped on
            // every entity, so the list is expected to come from one note. An entity that arrives
            // with IsHistory set is not saved in place but upgraded into a new version. An empty
            // list saves nothing.
            double? nodeId = list.Select(p => p.ProductionNoteId).FirstOrDefault();

            // Resolves the work order through the note-to-work-order link. When no link exists
            // this is null, and ItemId becomes null on every entity below.
            var workOrder = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == nodeId).FirstOrDefault()?.WorkOrder;

            List<double> ids = list.Select(p => p.Id).ToList();

            // Details are eager loaded only when some entity will be upgraded, because only the
            // upgrade branch reads dbRecipe.DetailList.
            var eagerLoad = new EagerLoadOptions();
            if (list.Any(x => x.IsHistory))
                eagerLoad.LoadWith(ProductBatchRecipe.DetailListProperty);

            // One query fetches the stored rows for all ids. An id with no stored row is treated
            // as new and inserted.
            var dbRecipes = this.Query<ProductBatchRecipe>().Where(p => ids.Contains(p.Id)).ToList(eagerLoadOptions: eagerLoad);

            EntityList<ProductBatchRecipe> lists = new EntityList<ProductBatchRecipe>();

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                list.ForEach(x =>
                {
                    // Runs before ItemId is overwritten on the next lines, so the relation is
                    // keyed on the ItemId the entity arrived with.
                    SaveProductStandard(x);

                    var dbRecipe = dbRecipes.FirstOrDefault(p => p.Id == x.Id);
                    x.ItemId = workOrder?.ProductId;
                    // Insert or update is decided by whether the id was found in the database, not
                    // by the entity's own state.
                    x.PersistenceStatus = dbRecipe != null ? PersistenceStatus.Update : PersistenceStatus.Insert;
                    // Clears the IsFirst flag that CreateProductBatchRecipe sets to true on
                    // freshly initialised recipes.
                    x.IsFirst = false;

                    if (x.IsHistory)
                    {
                        // An upgrade needs a stored, current row. Either check failing throws out
                        // of the transaction scope before Complete, so nothing saved earlier in
                        // this call is committed.
                        if (dbRecipe == null)
                            throw new ValidationException("数据不存在,无法升级!".L10N());

                        if (dbRecipe.IsHistory)
                            throw new ValidationException("数据为历史数据,无法升级!".L10N());

                        #region 新增记录删除记录
                        // The new version copies the incoming values and gets a fresh id and
                        // Version+1, so 2 becomes 3. It is reset to a current, non-pending row
                        // with no ChangeDate.
                        var copyEntity = new ProductBatchRecipe();
                        copyEntity.Clone(x, CloneOptions.NewSingleEntity());
                        copyEntity.GenerateId();
                        copyEntity.Version = x.Version + 1;
                        copyEntity.IsHistory = false;
                        copyEntity.IsCreateNew = false;
                        copyEntity.ChangeDate = null;
                        copyEntity.PersistenceStatus = PersistenceStatus.Insert;

                        RepositoryFactory.Save(copyEntity);

                        // The new detail set merges stored and incoming details. A stored detail
                        // survives only if it was neither deleted nor present in the incoming
                        // list, and every incoming detail is added. Example: stored 1, 2, 3,
                        // incoming 3 and a new 9, deleted 2 gives 1, 3 and 9.
                        var deleteDetailIds = x.DetailList.DeletedList.Select(y => y.GetId());
                        var modifyDetailIds = x.DetailList.Select(y => y.Id);
                        var details = new EntityList<ProductBatchRecipeDetail>();
                        details.AddRange(dbRecipe.DetailList.Where(p => !deleteDetailIds.Contains(p.Id) && !modifyDetailIds.Contains(p.Id)));
                        details.AddRange(x.DetailList);
                        // Each detail is inserted as a new row under the new version, with
                        // SourceId pointing at the detail it was copied from. The stored version's
                        // detail rows are left as they were.
                        details.ForEach(p =>
                        {
                            var copyDetail = new ProductBatchRecipeDetail();
                            copyDetail.Clone(p, CloneOptions.NewSingleEntity());
                            copyDetail.GenerateId();
                            copyDetail.PersistenceStatus = PersistenceStatus.Insert;
                            copyDetail.ProductBatchRecipeId = copyEntity.Id;
                            copyDetail.SourceId = p.Id;
                            RepositoryFactory.Save(copyDetail);

                        });

                        // The stored row is marked history only after the copy and its details are
                        // saved. The incoming entity itself is not saved on this branch.
                        dbRecipe.IsHistory = true;
                        RepositoryFactory.Save(dbRecipe);
                        #endregion
                    }
                    else
                    {
                        RepositoryFactory.Save(x);//如果使用自定义Save，除了Repo.Save还要 log,如果在SaveEventHandler有些逻辑也需要在这里重复
                    }
                });
                // Commits every save above together, including the relation rows written by
                // SaveProductStandard.
                scope.Complete();
            }
        }

        /// <summary>
        /// 自动配方保存（来自后台JOB)
        /// </summary>
        /// <param name="list"></param>
        public virtual void RecipeSaveFromJob(List<ProductBatchRecipe> list)
        {
            // Follows the same flow as Save, for a plain List of recipes from one production note,
            // and adds a final bulk update that clears IsCreateNew. AutoCreateProductBatchRecipe
            // sets IsHistory on every entity before calling this, so on that path each entity
            // takes the upgrade branch.
            double? nodeId = list.Select(p => p.ProductionNoteId).FirstOrDefault();

            var workOrder = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == nodeId).FirstOrDefault()?.WorkOrder;

            List<double> ids = list.Select(p => p.Id).ToList();

            var eagerLoad = new EagerLoadOptions();
            // Details load whenever any entity is an upgrade, which on the job path is all of
            // them.
            if (list.Any(x => x.IsHistory))
                eagerLoad.LoadWith(ProductBatchRecipe.DetailListProperty);

            var dbRecipes = this.Query<ProductBatchRecipe>().Where(p => ids.Contains(p.Id)).ToList(eagerLoadOptions: eagerLoad);

            EntityList<ProductBatchRecipe> lists = new EntityList<ProductBatchRecipe>();

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                list.ForEach(x =>
                {
                    SaveProductStandard(x);

                    var dbRecipe = dbRecipes.FirstOrDefault(p => p.Id == x.Id);
                    x.ItemId = workOrder?.ProductId;
                    x.PersistenceStatus = dbRecipe != null ? PersistenceStatus.Update : PersistenceStatus.Insert;
                    x.IsFirst = false;

                    // On the job path IsHistory was set in memory, while dbRecipe is freshly read.
                    // The history check therefore passes unless the stored row was already
                    // upgraded.
                    if (x.IsHistory)
                    {
                        if (dbRecipe == null)
                            throw new ValidationException("数据不存在,无法升级!".L10N());

                        if (dbRecipe.IsHistory)
                            throw new ValidationException("数据为历史数据,无法升级!".L10N());

                        #region 新增记录删除记录
                        var copyEntity = new ProductBatchRecipe();
                        copyEntity.Clone(x, CloneOptions.NewSingleEntity());
                        copyEntity.GenerateId();
                        copyEntity.Version = x.Version + 1;
                        copyEntity.IsHistory = false;
                        copyEntity.IsCreateNew = false;
                        copyEntity.ChangeDate = null;
                        copyEntity.PersistenceStatus = PersistenceStatus.Insert;

                        RepositoryFactory.Save(copyEntity);

                        var deleteDetailIds = x.DetailList.DeletedList.Select(y => y.GetId());
                        var modifyDetailIds = x.DetailList.Select(y => y.Id);
                        var details = new EntityList<ProductBatchRecipeDetail>();
                        details.AddRange(dbRecipe.DetailList.Where(p => !deleteDetailIds.Contains(p.Id) && !modifyDetailIds.Contains(p.Id)));
                        details.AddRange(x.DetailList);
                        details.ForEach(p =>
                        {
                            var copyDetail = new ProductBatchRecipeDetail();
                            copyDetail.Clone(p, CloneOptions.NewSingleEntity());
                            copyDetail.GenerateId();
                            copyDetail.PersistenceStatus = PersistenceStatus.Insert;
                            // Links the copy to the new version's id, so the stored version's
                            // details stay attached to the now historical row.
                            copyDetail.ProductBatchRecipeId = copyEntity.Id;
                            copyDetail.SourceId = p.Id;
                            RepositoryFactory.Save(copyDetail);

                        });

                        dbRecipe.IsHistory = true;
                        RepositoryFactory.Save(dbRecipe);
                        #endregion
                    }
                    else
                    {
                        RepositoryFactory.Save(x);//如果使用自定义Save，除了Repo.Save还要 log,如果在SaveEventHandler有些逻辑也需要在这里重复
                    }
                });

                // Clears the pending flag on the submitted ids, which after the upgrades are the
                // historical rows; the new copies were inserted with IsCreateNew already false.
                // Because it runs inside the scope, the flag clears only if the upgrades commit.
                DB.Update<ProductBatchRecipe>().Set(p => p.IsCreateNew, false).Where(p=>ids.Contains(p.Id)).Execute();

                scope.Complete();
            }

        }

        /// <summary>
        /// 产品标准配方维护
        /// </summary>
        private void SaveProductStandard(ProductBatchRecipe entity)
        {
            // Upserts the product-recipe relation for the item, machine and child equipment, so
            // that InitByRecipeRelation can later reuse the chosen standard recipe. A missing
            // relation is created with a new id. An existing one only has its StandardRecipeId
            // replaced, and that value may be null.
            var productRecipeRelation = this.Query<ProductRecipeRelation>()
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

            RepositoryFactory.Save(productRecipeRelation);
        }

        /// <summary>
        /// 根据现有生产信息初始生产配方
        /// </summary>
        public virtual EntityList<ProductBatchRecipe> InitProductRecipeByNote(double noteId)
        {
            // Returns the note's current recipes if any exist. Otherwise it builds one recipe per
            // matching equipment, attaches details copied from the standard recipe and saves them.
            // When the note has no linked work order, an empty list comes back unsaved.
            var note = this.GetById<ProductionNote>(noteId);

            // Only non-history rows count, so a note whose earlier versions were upgraded returns
            // its current versions instead of reinitialising.
            var list = this.Query<ProductBatchRecipe>().Where(p => p.ProductionNoteId == note.Id && p.IsHistory == false).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());

            if (list.Any())
                return list;

            var eagerLoad = new EagerLoadOptions();
            // EquipModel is eager loaded because GetStandardRecipesByRule reads
            // equipAccount.EquipModel.Code.
            eagerLoad.LoadWith(EquipAccount.EquipModelProperty);

            var equipAccounts = AppRuntime.Service.Resolve<EquipAccountController>().GetEquipsByMachine(note.MachineId, null, eagerLoad);

            var workOrder = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == note.Id).FirstOrDefault()?.WorkOrder;

            if (workOrder == null)
                return list;

            // Stored relations take priority. The match rule is tried only when no relation exists
            // for this product, this machine and any of its equipment.
            list = InitByRecipeRelation(note, workOrder, equipAccounts);

            if (!list.Any())
            {
                list = InitByMatchRule(note, workOrder, equipAccounts); //标准配方因多条件匹配为一条初始数据，转换为多条配方，匹配到的机台子设备都插入一条
            }

            using (var scope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                list.ForEach(x =>
                {
                    // A recipe without a standard recipe is saved with an empty detail list.
                    if (!x.StandardRecipeId.HasValue)
                        return;

                    // Details are built with ProductBatchRecipeId already set to the recipe id
                    // generated in CreateProductBatchRecipe, so they link up before anything is
                    // saved.
                    var details = InitDetailsByStd(x.StandardRecipeId.Value, x.Id);

                    x.DetailList.AddRange(details);
                });

                // Saves the whole list inside the transaction, so an error here leaves none of the
                // new recipes committed.
                RepositoryFactory.Save(list);

                scope.Complete();
            }

            return list;

        }

        /// <summary>
        /// 根据产品配方关系配方初始
        /// </summary>
        private EntityList<ProductBatchRecipe> InitByRecipeRelation(ProductionNote note, WorkOrder workOrder, EntityList<EquipAccount> equipAccounts)
        {
            // Builds one recipe per relation row that matches the work order's product, the note's
            // machine and any equipment of that machine.
            EntityList<ProductBatchRecipe> result = new EntityList<ProductBatchRecipe>();

            // Ids are cast to nullable so that Contains can compare them with the nullable
            // EquipId.
            var equipIds = equipAccounts.Select(p => (double?)p.Id).ToList();

            var datas = this.Query<ProductRecipeRelation>().Where(p => p.ItemId == workOrder.ProductId
                                                                               && p.MachineId == note.MachineId
                                                                               && equipIds.Contains(p.EquipId)).ToList();

            if (!datas.Any())
                return result;

            var stdIds = datas.Select(p => p.StandardRecipeId).ToList();
            var standardRecipes = this.Query<StandardRecipe>().Where(p => stdIds.Contains((double?)p.Id)).ToList();


            datas.ForEach(x =>
            {
                var account = equipAccounts.FirstOrDefault(p => p.Id == x.EquipId);
                // Either lookup can yield null. A relation whose equipment or standard recipe is
                // not in the loaded lists still produces a recipe, with those fields left empty.
                var standardRecipe = standardRecipes.FirstOrDefault(p => p.Id == x.StandardRecipeId);

                result.Add(CreateProductBatchRecipe(note, workOrder, standardRecipe, account));
            });

            return result;
        }

        /// <summary>
        /// 匹配规则生成初始配方
        /// </summary>
        /// <param name="note"></param>
        /// <param name="workOrder"></param>
        /// <param name="equipAccounts"></param>
        /// <returns></returns>
        private EntityList<ProductBatchRecipe> InitByMatchRule(ProductionNote note, WorkOrder workOrder, EntityList<EquipAccount> equipAccounts)
        {
            // A standard recipe is looked up only when the machine has exactly one equipment. With
            // several, every equipment gets a recipe with no standard recipe and so no details.
            // With none, the result is empty.
            EntityList<ProductBatchRecipe> result = new EntityList<ProductBatchRecipe>();

            StandardRecipe standardRecipe = null;
            if (equipAccounts.Count == 1)
                standardRecipe = GetStandardRecipesByRule(workOrder.Product, equipAccounts.FirstOrDefault()); //如果生产这匹,按此方式匹配

            equipAccounts.ForEach(equipAccount =>
            {
                result.Add(CreateProductBatchRecipe(note, workOrder, standardRecipe, equipAccount));
            });

            return result;
        }

        private ProductBatchRecipe CreateProductBatchRecipe(ProductionNote note, WorkOrder workOrder, StandardRecipe standardRecipe, EquipAccount equipAccount)
        {
            // New recipes start at Version 1 with IsFirst true. Both weights take the standard
            // batch weight, or 0 when there is no standard recipe. WorkOrderId reads workOrder
            // directly, so callers pass a non-null work order.
            var entity = new ProductBatchRecipe();
            entity.GenerateId();
            entity.Version = 1;
            entity.StandardRecipeId = standardRecipe?.Id;
            entity.StandardRecipeCode = standardRecipe?.Code;
            entity.StandardRecipeName = standardRecipe?.Name;
            entity.StandardWeigh = standardRecipe?.BatchWeight ?? 0;
            entity.ActualWeigh = standardRecipe?.BatchWeight ?? 0;
            entity.StandardRecipe = standardRecipe;
            entity.ProductionNoteId = note.Id;
            entity.MachineId = note.MachineId;
            entity.ItemId = workOrder?.ProductId;
            entity.ChildEquipId = equipAccount?.Id;
            entity.EquipAccount = equipAccount;
            entity.IsFirst = true;
            entity.WorkOrderId = workOrder.Id;

            return entity;
        }

        private StandardRecipe GetStandardRecipesByRule(Item product, EquipAccount equipAccount)
        {
            // Candidates are current, audited standard recipes whose product series equals the
            // product's ShortSpecModel. A candidate that also matches the product colour and the
            // equipment's model code is preferred. Otherwise the first candidate is taken, and
            // null is returned when there is none.
            var list = this.Query<StandardRecipe>().Where(p => p.IsHistory == false
                                                             && p.State == StandardRecipeState.Audited
                                                             && p.ProductSeries == product.ShortSpecModel )
                                                            .ToList();

            var data = list.FirstOrDefault(p => p.Color == product.Color && p.EquipModelCode == equipAccount.EquipModel.Code); //匹配机型和颜色
            return data ?? list.FirstOrDefault();
        }

        /// <summary>
        /// 按查询条件分页查询生产配方；未选择包含历史版本时只查当前版本
        /// </summary>
        /// <param name="criteria">查询条件</param>
        public virtual EntityList<ProductBatchRecipe> GetList(ProductBatchRecipeCriteria criteria)
        {
            // Each non-empty criterion is applied as a substring match. Unless history is
            // explicitly requested, only current versions are returned. Results are newest first
            // and paged by criteria.PagingInfo.
            var query = this.Query<ProductBatchRecipe>();
            if (criteria.ProductionNoteNo.IsNotEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (criteria.MachineNo.IsNotEmpty()) query.Where(p => p.Machine.Code.Contains(criteria.MachineNo));
            if (criteria.EquipCode.IsNotEmpty()) query.Where(p => p.EquipAccount.Code.Contains(criteria.EquipCode));
            if (criteria.StandardRecipeCode.IsNotEmpty()) query.Where(p => p.StandardRecipe.Code.Contains(criteria.StandardRecipeCode));
            if (criteria.IsHistory != YesNo.Yes) query.Where(p => p.IsHistory == false);
            if (criteria.WorkOrderNo.IsNotEmpty()) query.Where(p => p.WorkOrder.No.Contains(criteria.WorkOrderNo));
            if (criteria.Lot.IsNotEmpty()) query.Where(p => p.WorkOrder.LotCode.Contains(criteria.Lot));
            if (criteria.ProductSeries.IsNotEmpty()) query.Where(p => p.StandardRecipe.ProductSeries.Contains(criteria.ProductSeries));
            if (criteria.Color.IsNotEmpty()) query.Where(p => p.StandardRecipe.Color.Contains(criteria.Color));
            query.OrderByDescending(p => p.CreateDate);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产配方下的详情
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductBatchRecipeDetail> GetDetails(double parentId, PagingInfo pagingInfo = null)
        {
            // Returns the detail rows of one recipe, with view properties loaded; all of them when
            // pagingInfo is null.
            var query = this.Query<ProductBatchRecipeDetail>().Where(p => p.ProductBatchRecipeId == parentId);

            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据标准配方初始生产配方
        /// </summary>
        public virtual EntityList<ProductBatchRecipeDetail> InitDetailsByStd(double stdRecipeId, double productRecipeId)
        {
            // Copies each standard recipe detail into a new, unsaved batch recipe detail. Each
            // copy has its own id, is linked to productRecipeId, and points back to its source
            // through StandardRecipeDetailId. Saving is left to the caller, as
            // InitProductRecipeByNote does.
            var datas = AppRuntime.Service.Resolve<StandardRecipeController>().GetDetails(stdRecipeId, null);

            var result = new EntityList<ProductBatchRecipeDetail>();
            
            datas.ForEach(x =>
            {
                var entity = new ProductBatchRecipeDetail();
                entity.GenerateId();
                entity.StandardRecipeDetailId = x.Id;
                entity.StandardRecipeDetail = x;
                entity.ProductBatchRecipeId = productRecipeId;

                entity.Item = x.Item;
                entity.ItemId = x.ItemId;
                entity.SiloCode = x.SiloCode;
                entity.ItemCode = x.ItemCode;
                entity.ItemName = x.ItemName;
                entity.ProductType = x.ProductType;
                entity.Qty = x.Qty;
                entity.Unit = x.Unit;
                entity.Rate = x.Rate;

                result.Add(entity);
            });

            return result;
        }

        /// <summary>
        /// 验证规则
        /// </summary>
        public virtual ItemGroup VaildItemGroup(string code)
        {
            // Returns the first item group with exactly this code, or null.
            return this.Query<ItemGroup>().Where(m => m.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 配方下发
        /// </summary>
        /// <param name="id"></param>
        /// <param name="employeeId"></param>
        public virtual void RecipeDistribute(double id, double? employeeId)
        {
            // Builds the SCADA recipe payload for one recipe, posts it, records the call in the
            // interface log and marks the recipe distributed on success. A failure message, from
            // SCADA or from the HTTP call, is thrown as a ValidationException only after the log
            // is saved, and IsDistribute stays unchanged.
            var dbNow = RepositoryFactory.Find<InterfaceLog>().GetDbTime();

            string body = string.Empty;

            string msg = string.Empty;
            string retData = string.Empty;

            var productBatchRecipe = this.GetById<ProductBatchRecipe>(id);
            //调用url
            var scadaUrl = AppRuntime.Config.Get("SCADA:Url");
            // A missing SCADA:Url setting stops distribution before anything is logged.
            if (scadaUrl == null)
            {
                throw new ValidationException("SCADA:Url未配置".L10N());
            }
            // The endpoint name is appended as it is, so the configured base URL must already end
            // where the path segment begins.
            scadaUrl = scadaUrl + "DistributionRecipeData";
            // The SCADA collection point for the child equipment on the note's machine supplies
            // ScadaTableName. That value is sent as AssetsCode and also keys the BatchRecipeLog
            // rows.
            var tableName = this.Query<ScadaDataCollect>().Where(p=>p.EquipAccountId == productBatchRecipe.ChildEquipId && p.WipResourceId==productBatchRecipe.ProductionNote.MachineId).FirstOrDefault();
            if (tableName == null)
            {
                throw new ValidationException("子设备编码对应的SCADA数采点位数据不存在，请检查数据".L10N());
            }
            var infLogService = AppRuntime.Service.Resolve<InfDataLogController>();

            List<RecipeDistributeData> datas = new List<RecipeDistributeData>();
            RecipeDistributeData recipeData = new RecipeDistributeData();
            recipeData.AssetsCode = tableName.ScadaTableName;

            // The work order is found through the note-to-work-order link. The code below needs
            // both the link and a work order number.
            var onScadaOrder = this.Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productBatchRecipe.ProductionNoteId)
                                                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            string orderNo = onScadaOrder.WorkOrder?.No;

            // Only the last eight characters of the work order number are used, and they must
            // parse as an int. A number shorter than eight characters makes Substring throw before
            // this check.
            if (!int.TryParse(orderNo.Substring(orderNo.Length - 8), out int orderNoInt))
                throw new ValidationException("工单号不满足数据转换要求".L10N());

            // Splits the number into a high and a low 16-bit part. Example: 00131073 parses to
            // 131073, giving 131073 / 65536 = 2 and 131073 % 65536 = 1. Eight digits top out at
            // 99999999, so the high part stays at most 1525.
            int orderNo1 = orderNoInt / 65536;

            int orderNo2 = orderNoInt % 65536;

            MiItem siloOrder = new MiItem();
            siloOrder.ParamName = "工单1";
            siloOrder.ParamValue = orderNo1.ToString();
            recipeData.Mi.Add(siloOrder);
            MiItem siloOrder2 = new MiItem();
            siloOrder2.ParamName = "工单2";
            siloOrder2.ParamValue = orderNo2.ToString();
            recipeData.Mi.Add(siloOrder2);

            // Every SiloCode value yields one pair of parameters, so a silo without a detail is
            // still sent, with type and ratio 0.
            List<SiloCode> enumList = Enum.GetValues(typeof(SiloCode)).Cast<SiloCode>().ToList();

            // At most one detail is expected to carry IsFirst, which
            // UpdateProductBatchRecipeDetail and InsertProductBatchRecipeDetail check. That
            // detail's silo label is sent, or 0 when no detail is flagged.
            var dele = productBatchRecipe.DetailList.Where(d => d.IsFirst).FirstOrDefault();
            if (dele != null)
            {
                MiItem siloMode = new MiItem();
                siloMode.ParamName = "色母先下";
                siloMode.ParamValue = dele.SiloCode.ToLabel();
                recipeData.Mi.Add(siloMode);
            }
            else
            {
                MiItem siloMode = new MiItem();
                siloMode.ParamName = "色母先下";
                siloMode.ParamValue = "0";
                recipeData.Mi.Add(siloMode);
            }
            enumList.ForEach(p =>
            {
                MiItem mi = new MiItem();
                MiItem mi2 = new MiItem();
                // If several details share a silo code, only the first one is sent.
                var detail = productBatchRecipe.DetailList.Where(d => d.SiloCode == p).FirstOrDefault();
                if (detail != null)
                {
                    // REG and ADD rates are sent in tenths and may have at most one decimal place:
                    // 12.5 becomes 125, while 12.55 gives 125.5 and is rejected. The type is sent
                    // as the enum's integer value.
                    if (detail.ProductType == RecipeProductType.REG || detail.ProductType == RecipeProductType.ADD)
                    {
                        decimal rate = detail.Rate * 10;
                        if (rate % 1 != 0)
                            throw new ValidationException("料仓{0}比例不满足配方下发传输要求".L10nFormat(detail.SiloCode));

                        GetMiItem(p, mi, mi2, ((int)detail.ProductType).ToString(), Convert.ToInt32(rate).ToString());
                    }
                    else if (detail.ProductType == RecipeProductType.NotEnabled)
                    {
                        // A disabled silo sends its type with ratio 0, whatever its stored rate.
                        GetMiItem(p, mi, mi2, ((int)detail.ProductType).ToString(), "0");
                    }
                    else if (detail.ProductType == RecipeProductType.NAT)
                    {
                        // NAT rates are sent unscaled and must be whole numbers.
                        decimal rate = detail.Rate;
                        if (rate % 1 != 0)
                            throw new ValidationException("料仓{0}比例不满足配方下发传输要求".L10nFormat(detail.SiloCode));
                        GetMiItem(p, mi, mi2, ((int)detail.ProductType).ToString(), Convert.ToInt32(rate).ToString());
                    }
                }
                else
                {
                    GetMiItem(p, mi, mi2, "0", "0");
                }
                // When no branch above applied, both items are still added, but with no name or
                // value.
                recipeData.Mi.Add(mi);
                recipeData.Mi.Add(mi2);
            });
            datas.Add(recipeData);
            // The body is a JSON array that holds this single recipe entry.
            body = JsonConvert.SerializeObject(datas);

            // The log row is written as not executed before the call, so a record exists even if
            // the request never completes.
            var dataInfLog = infLogService.SaveScadaInfDataLog(InfType.配方下发, body, DateTime.Now, CallDirection.MES向外调用, CallResult.未执行, scadaUrl, 1, productBatchRecipe.Machine?.Code);

            try
            {
                var startTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                dataInfLog.BeginDate = startTime;
                // The raw ResponseStr is stored in the log before it is parsed.
                var dr = HttpHelper.Post<RecipeReturn>(scadaUrl, body);
                dataInfLog.ResponseContent = dr.ResponseStr;

                var endTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                dataInfLog.EndDate = endTime;

                // The response is read as an array, and only its first element decides success. An
                // empty array makes res[0] throw, and the catch below records that as a failure.
                var res = JsonConvert.DeserializeObject<List<RecipeReturn>>(dr.ResponseStr); 
                if (res != null && !res[0].Status)
                {
                    msg = res[0].Message;
                }
                // The employee is stamped on the log object here, and again by a direct update
                // after the save below.
                if (employeeId.HasValue && employeeId.Value > 0)
                {
                    dataInfLog.CreateBy = employeeId.Value;
                    dataInfLog.UpdateBy = employeeId.Value;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the call, the timing queries or the parsing becomes the
                // failure message. It is not rethrown here; it is raised after the finally block.
                var errorTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                dataInfLog.EndDate = errorTime;
                msg = "调用SCADA接口异常：{0}".L10nFormat(ex.Message);
            }
            finally
            {
                // The finally block sets the log result and, for a call with no failure message,
                // queues the body for resending.
                if (!msg.IsNullOrEmpty())
                {
                    dataInfLog.ErrorMsg = msg;
                    dataInfLog.CallResult = CallResult.失败;
                }
                else
                {
                    dataInfLog.CallResult = CallResult.成功;

                    try
                    {
                        // The resend queue is optional. With the recipe-log config open, earlier
                        // open BatchRecipeLog rows for this asset are closed and a new row with
                        // RecipeSum 0 is added for DoBatchRecipe. With LimitCode on, the asset
                        // must appear in conf.AssetsCode followed by a comma; for example "A1,B2,"
                        // admits B2.
                        RecipeLogConfigValue conf = ConfigService.GetConfig<RecipeLogConfigValue>(new RecipeLogConfig());
                        if (conf != null && conf.IsOpen)
                        {
                            string AssetsCode = tableName.ScadaTableName;
                            if (conf.LimitCode)
                            {
                                if (conf.AssetsCode.IndexOf(AssetsCode + ",") > -1)
                                {
                                    // Closing the older rows first keeps at most one open resend
                                    // row per asset, so only the latest body is resent.
                                    DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Where(p => p.AssetsCode == AssetsCode && p.IsEnd == false).Execute();

                                    var batchRecipe = new BatchRecipeLog();
                                    batchRecipe.AssetsCode = AssetsCode;
                                    batchRecipe.RecipeSum = 0;
                                    batchRecipe.IsEnd = false;
                                    batchRecipe.DieHeadId = id;
                                    batchRecipe.RecipeUrl = scadaUrl;
                                    batchRecipe.RecipeContent = body;
                                    batchRecipe.MachineCode = productBatchRecipe.Machine?.Code;
                                    RepositoryFactory.Save(batchRecipe);
                                }
                            }
                            else
                            {
                                DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Where(p => p.AssetsCode == AssetsCode && p.IsEnd == false).Execute();

                                var batchRecipe = new BatchRecipeLog();
                                batchRecipe.AssetsCode = AssetsCode;
                                batchRecipe.RecipeSum = 0;
                                batchRecipe.IsEnd = false;
                                batchRecipe.DieHeadId = id;
                                batchRecipe.RecipeUrl = scadaUrl;
                                batchRecipe.RecipeContent = body;
                                batchRecipe.MachineCode = productBatchRecipe.Machine?.Code;
                                RepositoryFactory.Save(batchRecipe);
                            }
                        }
                    }
                    catch { }
                }
                // Errors while queueing are swallowed, so they cannot turn a successful
                // distribution into a failure. The interface log is saved in either case.
                RepositoryFactory.Save(dataInfLog);
                try
                {
                    // CreateBy and UpdateBy are written again by a direct update after the save.
                    // Any error from that update is ignored.
                    if (employeeId.HasValue && employeeId.Value > 0)
                    {
                        DB.Update<ScadaInfDataLog>()
                            .Set(p => p.CreateBy, employeeId.Value)
                            .Set(p => p.UpdateBy, employeeId.Value)
                            .Where(p => p.Id == dataInfLog.Id).Execute();
                    }
                }
                catch (Exception)
                {
                }
            }

            // The error is raised only after logging, so a failed call still leaves its interface
            // log entry.
            if (!msg.IsNullOrEmpty())
            {
                throw new ValidationException(msg.L10N());
            }

            // IsDistribute is set only after a call that produced no failure message.
            DB.Update<ProductBatchRecipe>().Set(p => p.IsDistribute, true).Where(p => p.Id == id).Execute();

        }
        /// <summary>
        /// 转换下发参数
        /// </summary>
        /// <param name="siloCode"></param>
        /// <param name="mi1"></param>
        /// <param name="mi2"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        private void GetMiItem(SiloCode siloCode, MiItem mi1, MiItem mi2, string value1, string value2)
        {
            // Maps a silo to its channel type and channel ratio parameter names. Silos not listed
            // leave both items untouched.
            switch (siloCode)
            {
                case SiloCode._1号料仓:
                    mi1.ParamName = "一号通道";
                    mi1.ParamValue = value1;
                    mi2.ParamName = "一号通道占比";
                    mi2.ParamValue = value2;
                    break;
                case SiloCode._2号料仓:
                    mi1.ParamName = "二号通道";
                    mi1.ParamValue = value1;
                    mi2.ParamName = "二号通道占比";
                    mi2.ParamValue = value2;
                    break;
                case SiloCode._3号料仓:
                    mi1.ParamName = "三号通道";
                    mi1.ParamValue = value1;
                    mi2.ParamName = "三号通道占比";
                    mi2.ParamValue = value2;
                    break;
                case SiloCode._4号料仓:
                    mi1.ParamName = "四号通道";
                    mi1.ParamValue = value1;
                    mi2.ParamName = "四号通道占比";
                    mi2.ParamValue = value2;
                    break;
                case SiloCode._7号料仓:
                    mi1.ParamName = "七号通道";
                    mi1.ParamValue = value1;
                    mi2.ParamName = "七号通道占比";
                    mi2.ParamValue = value2;
                    break;
                case SiloCode._8号料仓:
                    mi1.ParamName = "八号通道";
                    mi1.ParamValue = value1;
                    mi2.ParamName = "八号通道占比";
                    mi2.ParamValue = value2;
                    break;
            }
        }

        /// <summary>
        /// 配方下发，根据物料组 获取物料
        /// </summary>
        public virtual EntityList<Item> GetItem(PagingInfo info, string keyword,double id)
        {
            // Offers items for a recipe detail, restricted to item groups chosen by the process of
            // the recipe's production note. A missing note or process gives an empty list. A
            // process not listed below applies no group filter, so every item is offered.
            var node = this.Query<ProductBatchRecipe>().Where(p => p.Id == id).FirstOrDefault()?.ProductionNote;
            if (node == null||node.Process==null)
            {
                return new EntityList<Item>();
            }
            List<string> itemGroup = new List<string>();
            List<double?> itemGroupIds = new List<double?>();
            if (node.Process.PrimaryName == ProcessNameEnum.色母上料)
            {
                itemGroup.AddRange(new List<string>() { "YF00017", "YF00020", "YF00023", "YF00025", "YF00022", "S000005" });
            }
            else if (node.Process.PrimaryName == ProcessNameEnum.原材料上料|| node.Process.PrimaryName == ProcessNameEnum.原料上料)
            {
                itemGroup.AddRange(new List<string>() { "YF00017", "YF00018", "YF00020", "YF00023", "YF00025", "YF00022", "S000004", "S000005" });
            }
            else if (node.Process.PrimaryName == ProcessNameEnum.静电炉)
            {
                itemGroup.AddRange(new List<string>() { "YF00018", "YF00021" });
            }


            var itemQuery = this.Query<Item>();
            if (itemGroup.Count>0)
            {
                // Group codes are resolved to ids first, and items are then matched on
                // ItemGroupId. Codes with no stored group simply drop out.
                itemGroupIds = this.Query<ItemGroup>().Where(p => itemGroup.Contains(p.Code)).ToList().Select(t => t?.Id).ToList();
                itemQuery.Where(p => itemGroupIds.Contains(p.ItemGroupId));
            }
            if (keyword.IsNotEmpty())
            {
                itemQuery.Where(p => p.Name.Contains("%" + keyword + "%") || p.Code.Contains("%" + keyword + "%"));
            }

            // Items are ordered by code and paged through info.
            var data = itemQuery.OrderBy(p => p.Code).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            return data;
        }

        /// <summary>
        /// 配方下发，根据物料组验证 物料
        /// </summary>
        public virtual bool IsMatchItemGroup(double? itemId, double id)
        {
            // Checks that an item belongs to the allowed groups, but only for the process handled
            // below. Other processes always pass, and a recipe without a note or process fails.
            // The group codes repeat those in GetItem for the same process, so the two lists must
            // change together.
            var node = this.Query<ProductBatchRecipe>().Where(p => p.Id == id).FirstOrDefault()?.ProductionNote;
            if (node == null || node.Process == null)
            {
                return false;
            }

            List<string> itemGroup = new List<string>();
            List<double?> itemGroupIds = new List<double?>();

            if (node.Process.PrimaryName== ProcessNameEnum.色母上料)
            {
                itemGroup.AddRange(new List<string>() { "YF00017", "YF00020", "YF00023", "YF00025", "YF00022", "S000005" });

                var itemQuery = this.Query<Item>();
                if (itemGroup.Count > 0)
                {
                    itemGroupIds = this.Query<ItemGroup>().Where(p => itemGroup.Contains(p.Code)).ToList().Select(t => t?.Id).ToList();
                    itemQuery.Where(p => itemGroupIds.Contains(p.ItemGroupId));
                }
                // The item id filter combined with the group filter leaves at most one item, so
                // any match means the item is allowed.
                itemQuery.Where(p => p.Id == itemId);
                var data = itemQuery.OrderBy(p => p.Code).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return data.Count > 0 ? true : false;
            }
            return true;
        }

        /// <summary>
        /// 配方下发，批量更新
        /// </summary>
        public virtual void UpdateSiloCodes(List<UpdateSiloCodeData> datas)
        {
            // Each entry is a separate update of one detail's silo code. This method opens no
            // transaction of its own, so entries processed before a failing one stay applied.
            datas.ForEach(p => {
                DB.Update<ProductBatchRecipeDetail>()
                .Where(x => x.Id == p.Id)
                .Set(x => x.SiloCode, p.SiloCode)
                .Execute();
            });
        }

        /// <summary>
        /// 配方下发，更新详情
        /// </summary>
        public virtual void UpdateProductBatchRecipeDetail(ProductBatchRecipeDetail data)
        {
            // A detail whose InUseCbx is not Yes is deleted instead of updated.
            if (data.InUseCbx==YesNo.Yes)
            {
                //只有一条色母先下的数据，先写死验证
                if (data.IsFirstShow==YesNo.Yes)
                {
                    // Only one detail per recipe may be flagged first. The detail being edited is
                    // excluded, so re-saving the current holder passes.
                    var datas = this.Query<ProductBatchRecipeDetail>().Where(p => p.ProductBatchRecipeId == data.ProductBatchRecipeId && p.IsFirst==true && p.Id!=data.Id)
                                                  .ToList().FirstOrDefault();
                    if(datas != null) throw new ValidationException("已存在色母先下的配方，请重新修改保存!".L10N());
                }
                // Only the listed columns are written, and IsFirst mirrors IsFirstShow.
                DB.Update<ProductBatchRecipeDetail>()
                .Where(p => p.Id == data.Id)
                .Set(p => p.SiloCode, data.SiloCode)
                .Set(p => p.ItemId, data.ItemId)
                .Set(p => p.ItemCode, data.ItemCode)
                .Set(p => p.ItemName, data.ItemName)
                .Set(p => p.ProductType, data.ProductType)
                .Set(p => p.Unit, data.Unit)
                .Set(p => p.Rate, data.Rate)
                .Set(p => p.IsFirst, data.IsFirstShow == YesNo.Yes ? true : false)
                .Execute();
            }
            else
            {
                DB.Delete<ProductBatchRecipeDetail>().Where(p => p.Id == data.Id).Execute();
            }
        }

        /// <summary>
        /// 配方下发，详情插入
        /// </summary>
        public virtual void InsertProductBatchRecipeDetail(ProductBatchRecipeDetail data)
        {
            //只有一条色母先下的数据，先写死验证
            if (data.IsFirstShow == YesNo.Yes)
            {
                // Applies the same single-first rule as UpdateProductBatchRecipeDetail. A new
                // detail has no stored row yet, so no id is excluded.
                var datas = this.Query<ProductBatchRecipeDetail>().Where(p => p.ProductBatchRecipeId == data.ProductBatchRecipeId && p.IsFirst==true)
                                                .ToList().FirstOrDefault();
                if (datas != null) throw new ValidationException("已存在色母先下的配方，请重新修改添加!".L10N());
            }
            RepositoryFactory.Save(data);
        }


        /// <summary>
        /// 配方下发，父级按钮更新
        /// </summary>
        public virtual void UpdateProductBatchRecipeFlag(ProductBatchRecipeDetail data)
        {
            // Marks the parent recipe of the given detail as pending a new version and stamps
            // ChangeDate with database time. AutoCreateProductBatchRecipe picks it up once that
            // time is more than four hours old. Only data.ProductBatchRecipeId is read.
            var dbNow = RepositoryFactory.Find<ProductBatchRecipe>().GetDbTime();
            DB.Update<ProductBatchRecipe>()
              .Set(p => p.IsCreateNew, true)
              .Set(p => p.ChangeDate, dbNow)
              .Where(p => p.Id == data.ProductBatchRecipeId)
              .Execute();
        }

        /// <summary>
        /// 生产配方自动生配方
        /// </summary>
        public virtual int AutoCreateProductBatchRecipe()
        {
            // Pending recipes whose ChangeDate is older than four hours are upgraded into new
            // versions. Example: ChangeDate 08:00 and a run at 12:30 give a cutoff of 08:30, so
            // the recipe qualifies; a run at 11:30 leaves it for a later run.
            var minsTime = DateTime.Now.AddHours(-4);
            var list = this.Query<ProductBatchRecipe>().Where(p => p.IsCreateNew == true && p.ChangeDate < minsTime && p.IsHistory == false)
                                                .ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
           
            foreach (var item in list)
            {
                // Setting IsHistory in memory sends every recipe down the upgrade branch of
                // RecipeSaveFromJob. The database rows are not changed here.
                item.IsHistory = true;
            }

            if (list.Count == 0)
            {
                return 0;
            }
            //根据不同附属工单处理
            var groupsDatas = list.GroupBy(p => p.ProductionNoteId).ToList();
            // Recipes are grouped by production note because RecipeSaveFromJob resolves the work
            // order from the first entity's note only. Each group runs in its own transaction, so
            // a group that throws stops the loop, but earlier groups stay committed.
            foreach (var datas in groupsDatas)
            {
                RecipeSaveFromJob(datas.ToList());
            }
        
            // Returns the number of recipes upgraded, or 0 when none were pending.
            return list.Count;
        }
       
        /// <summary>
        /// 配方自动下发
        /// </summary>
        public virtual void DoBatchRecipe()
        {
            // Resends queued recipe bodies to SCADA. With the config closed, every open queue row
            // is closed without being sent.
            RecipeLogConfigValue conf = ConfigService.GetConfig<RecipeLogConfigValue>(new RecipeLogConfig());
            if (conf != null && conf.IsOpen)
            {
                // Rows created in the last ten minutes of database time are resent, oldest first.
                // Older open rows are closed at the end without being sent.
                var dbTime = RepositoryFactory.Find<BatchRecipeLog>().GetDbTime().AddMinutes(-10);

                //以前需处理条例为待执行超过10分钟的数据，将其去掉，以免产生错误数据
                var batchRecipeLogs = this.Query<BatchRecipeLog>().Where(p => p.IsEnd == false && p.CreateDate > dbTime)
                                                    .OrderBy(p => p.CreateDate)
                                                    .ToList();
                // conf.RecipeSum is the number of job sends after which a row closes.
                int configSum = conf.RecipeSum;

                var infLogService = AppRuntime.Service.Resolve<InfDataLogController>();

                foreach (var item in batchRecipeLogs)
                {
                    // With LimitCode on, a row whose asset is not in the comma-terminated
                    // AssetsCode list is closed without being sent.
                    if (conf.LimitCode)
                    {
                        if (conf.AssetsCode.IndexOf(item.AssetsCode + ",") > -1)
                        {
                            string msg = string.Empty;

                            // Each resend is logged like a manual distribution, using the queued
                            // body and URL.
                            var dataInfLog = infLogService.SaveScadaInfDataLog(InfType.配方下发, item.RecipeContent, DateTime.Now, CallDirection.MES向外调用, CallResult.未执行, item.RecipeUrl, 1, item.MachineCode);

                            try
                            {
                                var startTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                                dataInfLog.BeginDate = startTime;
                                var dr = HttpHelper.Post<RecipeReturn>(item.RecipeUrl, item.RecipeContent);
                                dataInfLog.ResponseContent = dr.ResponseStr;

                                var endTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                                dataInfLog.EndDate = endTime;

                                var res = JsonConvert.DeserializeObject<List<RecipeReturn>>(dr.ResponseStr);
                                if (res != null && !res[0].Status)
                                {
                                    msg = res[0].Message;
                                }
                            }
                            catch (Exception ex)
                            {
                                var errorTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                                dataInfLog.EndDate = errorTime;
                                msg = "调用SCADA接口异常：{0}".L10nFormat(ex.Message);
                            }
                            finally
                            {
                                if (!msg.IsNullOrEmpty())
                                {
                                    dataInfLog.ErrorMsg = msg;
                                    dataInfLog.CallResult = CallResult.失败;
                                }
                                else
                                {
                                    dataInfLog.CallResult = CallResult.成功;
                                }
                                RepositoryFactory.Save(dataInfLog);
                                //判断是否达到配置的发送条数
                                if (item.RecipeSum + 1 < configSum)
                                {
                                    // RecipeSum counts sends whether or not they succeeded.
                                    // Example with 3 configured: successive runs see 0, 1 and 2,
                                    // and the third writes 3 and closes the row. A configured
                                    // value of 1 or less closes the row after its first job send.
                                    DB.Update<BatchRecipeLog>().Set(p => p.RecipeSum, (item.RecipeSum + 1)).Where(p => p.Id == item.Id).Execute();
                                }
                                else
                                {
                                    DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Set(p => p.RecipeSum, (item.RecipeSum + 1)).Where(p => p.Id == item.Id).Execute();
                                }
                            }
                        }
                        else
                        {
                            DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Where(p => p.Id == item.Id).Execute();
                        }
                    }
                    else
                    {
                        // Applies the same resend, logging and counting as the LimitCode branch,
                        // to every queued row.
                        string msg = string.Empty;

                        var dataInfLog = infLogService.SaveScadaInfDataLog(InfType.配方下发, item.RecipeContent, DateTime.Now, CallDirection.MES向外调用, CallResult.未执行, item.RecipeUrl, 1, item.MachineCode);

                        try
                        {
                            var startTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                            dataInfLog.BeginDate = startTime;
                            var dr = HttpHelper.Post<RecipeReturn>(item.RecipeUrl, item.RecipeContent);
                            dataInfLog.ResponseContent = dr.ResponseStr;

                            var endTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                            dataInfLog.EndDate = endTime;

                            var res = JsonConvert.DeserializeObject<List<RecipeReturn>>(dr.ResponseStr);
                            if (res != null && !res[0].Status)
                            {
                                msg = res[0].Message;
                            }
                        }
                        catch (Exception ex)
                        {
                            var errorTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();
                            dataInfLog.EndDate = errorTime;
                            msg = "调用SCADA接口异常：{0}".L10nFormat(ex.Message);
                        }
                        finally
                        {
                            if (!msg.IsNullOrEmpty())
                            {
                                dataInfLog.ErrorMsg = msg;
                                dataInfLog.CallResult = CallResult.失败;
                            }
                            else
                            {
                                dataInfLog.CallResult = CallResult.成功;
                            }
                            RepositoryFactory.Save(dataInfLog);
                            //判断是否达到配置的发送条数
                            if (item.RecipeSum + 1 < configSum)
                            {
                                DB.Update<BatchRecipeLog>().Set(p => p.RecipeSum, (item.RecipeSum + 1)).Where(p => p.Id == item.Id).Execute();
                            }
                            else
                            {
                                DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Set(p => p.RecipeSum, (item.RecipeSum + 1)).Where(p => p.Id == item.Id).Execute();
                            }
                        }
                    }

                }


                // Rows older than the ten-minute window are closed one by one, so a stale body is
                // never resent.
                var batchRecipeLogsAll = this.Query<BatchRecipeLog>().Where(p => p.IsEnd == false && p.CreateDate <= dbTime)
                                                    .ToList();
                foreach (var item in batchRecipeLogsAll)
                {
                    DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Where(p => p.Id == item.Id).Execute();
                }
            }
            else
            {
                // Disabling the config also clears the queue, so re-enabling it later does not
                // resend old bodies.
                DB.Update<BatchRecipeLog>().Set(p => p.IsEnd, true).Where(p => p.IsEnd == false).Execute();
            }
        }

    }
}
