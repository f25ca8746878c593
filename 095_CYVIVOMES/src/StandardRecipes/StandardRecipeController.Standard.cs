/*
 * Reads, filters, audits and deletes standard recipes and their detail lines, and feeds recipe
 * pickers for production notes and item views. Queries are built on Query<T>() with conditional
 * WhereIf filters and are usually loaded with view properties. Audit runs in one "MES"
 * transaction: it rejects a duplicate Code and Version, moves older audited versions of the same
 * code to history, then marks the selected recipes Audited. Delete refuses any recipe that already
 * has a ProductBatchRecipe pointing to it. Detail lists get their Item resolved from
 * ItemController by item code after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Common;
using CYVIVO.Common.InvOrg;
using CYVIVO.Items;
using CYVIVO.EMS;
using CYVIVO.Domain.Validation;
using NPOI.HSSF.UserModel;
using System.Linq.Expressions;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.EventMessages.QMS.ItemInspections;

namespace CYVIVO.MES.StandardRecipes
{
    public partial class StandardRecipeController : DomainController
    {
        /// <summary>
        /// Each text criterion adds its filter only when filled in, and its value is wrapped in '%'
        /// on both sides, so a Code of "A1" is matched as "%A1%"; State and IsHistory filter only
        /// when they have a value, and when no eager-load options are given, view properties are
        /// loaded.
        /// </summary>
        public virtual EntityList<StandardRecipe> GetList(StandardRecipeCriteria criteria, EagerLoadOptions elo = null)
        {
            if (elo == null) elo = new EagerLoadOptions().LoadWithViewProperty();

            var query = this.Query<StandardRecipe>()
                .WhereIf(criteria.Code.IsNotEmpty(), m => m.Code.Contains("%" + criteria.Code + "%"))
                .WhereIf(criteria.Name.IsNotEmpty(), m => m.Name.Contains("%" + criteria.Name + "%"))
                .WhereIf(criteria.ProductType.IsNotEmpty(), m => m.ItemGroup.Name.Contains("%" + criteria.ProductType + "%"))
                .WhereIf(criteria.ProductSeries.IsNotEmpty(), m => m.ProductSeries.Contains("%" + criteria.ProductSeries + "%"))
                .WhereIf(criteria.Color.IsNotEmpty(), m => m.Color.Contains("%" + criteria.Color + "%"))
                .WhereIf(criteria.State.HasValue, m => m.State == criteria.State.Value);
            if (criteria.IsHistory.HasValue)
            {
                // YesNo.Yes maps to true and any other value maps to false, so IsHistory = No
                // returns only current versions.
                var isHistoryVer = criteria.IsHistory == YesNo.Yes ? true : false;
                query = query.Where(p => p.IsHistory == isHistoryVer);
            }



            // Paging comes from the criteria, so the caller controls the page size and the total
            // count.
            return query.ToList(criteria.PagingInfo, elo);
        }

        public virtual EntityList<StandardRecipeDtl> GetDetails(double parentId, PagingInfo pagingInfo = null)
        {
            // Selects the detail rows of a single recipe, paged when pagingInfo is given.
            var query = this.Query<StandardRecipeDtl>()
                .Where(p => p.StandardRecipeId == parentId);
            var resultList = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // The Item navigation is filled in after loading, because it is looked up by item code
            // rather than joined.
            SetItem(resultList);
            return resultList;
        }

        /// <summary>
        /// Rows with an empty ItemCode are left out of the lookup; if no row has a code, the method
        /// returns without touching the list, otherwise every row is reassigned.
        /// </summary>
        private void SetItem(EntityList<StandardRecipeDtl> list)
        {
            var itemCodes = list.Where(p => p.ItemCode.IsNotEmpty()).Select(p => p.ItemCode).ToList();
            if (!itemCodes.Any()) return;
            var itemController = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>();
            // All codes go to ItemController in a single call, instead of one lookup per row.
            var items = itemController.GetItems(itemCodes);
            list.ForEach(x =>
            {
                // A code with no matching item sets both Item and ItemId to null, clearing any
                // value the row had before.
                x.Item = items.FirstOrDefault(p => p.Code == x.ItemCode);
                x.ItemId = x.Item?.Id;
            });
        }

        public virtual void Save(EntityList<StandardRecipe> list)
        {
            // Saves the whole list in one "MES" transaction; Complete is reached only if Save does
            // not throw.
            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(list);
                trans.Complete();
            }
        }

        /// <summary>
        /// 品名是否已经存待审核
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public virtual bool ValidCodeIsAduit(string code)
        {
            // Returns true when at least one recipe with exactly this code is in the ToBeAudited
            // state, and false otherwise.
            var list = Query<StandardRecipe>().Where(m => m.Code == code && m.State == StandardRecipeState.ToBeAudited).FirstOrDefault();
            if (list == null) // no exist
            {
                return false;
            }
            return true;
        }

        public virtual StandardRecipe GetStandardRecipe(StandardRecipe entity)
        {
            // Finds a different recipe (Id not equal) with the same Code and Version, whatever its
            // state or history flag; Audit uses a non-null result to reject the recipe.
            Expression<Func<StandardRecipe, bool>> condition = (m =>
            m.Code == entity.Code
            && m.Version == entity.Version
            && m.Id != entity.Id);
            var model = this.Query<StandardRecipe>().Where(condition).FirstOrDefault();
            return model;
        }

        /// <summary>
        /// 根据配方列表
        /// <param name="ids">ids</param>
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<StandardRecipe> GetStandardRecipes(List<double> ids)
        {
            // The Id filter runs for each tmpIds set that SplitContains hands to the lambda, and
            // the results are returned as one list with view properties loaded.
            return ids.SplitContains(tmpIds => this.Query<StandardRecipe>().Where(p => tmpIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 获取配方列表
        /// </summary>
        /// <param name="entity">配方表</param>
        /// <returns></returns>
        public virtual EntityList<StandardRecipe> GetStandardRecipeList(StandardRecipe entity)
        {
            // Returns the other current, audited recipes with the same code; Audit flags these as
            // history before it approves the new one.
            var model = this.Query<StandardRecipe>().Where(m => m.Code == entity.Code && m.IsHistory == false && m.State == StandardRecipeState.Audited && m.Id != entity.Id).ToList();
            return model;
        }

        /// <summary>
        /// 转换工序搜索标准配方
        /// </summary>
        /// <param name="grassSeries"></param>
        /// <param name="color"></param>
        /// <param name="keyword"></param>
        /// <param name="info"></param>
        public virtual EntityList<StandardRecipe> GetStandardRecipeByProcessName(string processName, string grassSeries, string color, string keyword, PagingInfo info)
        {
            var model = new EntityList<StandardRecipe>();
            // Any process name other than these three literals gets an empty list, without a
            // query.
            if (processName != "拉丝" && processName != "曲丝" && processName != "网丝")
            {
                return model;
            }
            var query = this.Query<StandardRecipe>()
                .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited);
            // '拉丝' is paired with StandardRecipeCate.ZS, '网丝' with MESH, and the remaining
            // accepted name '曲丝' with QS.
            if (processName == "拉丝")
            {
                query.Where(a => a.RecipeCate == StandardRecipeCate.ZS);
            }
            else if (processName == "网丝")
            {
                query.Where(a => a.RecipeCate == StandardRecipeCate.MESH);
            }
            else
            {
                query.Where(a => a.RecipeCate == StandardRecipeCate.QS);
            }
            // The series and colour are matched exactly, not by pattern; keyword is not used in
            // this method.
            query.Where(p => p.ProductSeries == grassSeries && p.Color == color);
            model = query.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            return model;
        }

        /// <summary>
        /// 标准配方
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<StandardRecipe> GetStandardRecipeList_N(double productionNoteId, string keyword, PagingInfo info)
        {
            var model = new EntityList<StandardRecipe>();
            var allModel = new EntityList<StandardRecipe>();
            // When the production note is not found, the else branch below runs the general
            // audited-and-current search.
            var entity = this.Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (entity != null)
            {
                switch (entity.ProcessName)
                {
                    // '拉丝' and '曲丝' notes look for recipes that fit the item inspections recorded
                    // for this note; any other process name takes the default branch.
                    case "拉丝":
                    case "曲丝":
                        var inspectionController = AppRuntime.Service.Resolve<IItemInspection>();
                        var itmInsEnt = new ItemInspectionEvent();
                        itmInsEnt.ProductionNoteId = productionNoteId;
                        var dtls = inspectionController.GetItemInspections(itmInsEnt);
                        // With no inspection records, model is the keyword search and allModel is
                        // the same search without the keyword; the final check compares the two.
                        if (dtls == null || dtls.Count == 0)
                        {
                            model = this.Query<StandardRecipe>()
                             .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited)
                             .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%")).ToList(info, new EagerLoadOptions().LoadWithViewProperty());

                            allModel = this.Query<StandardRecipe>()
                             .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
                            break;
                        }
                        else
                        {
                            // The distinct series and colours from the inspections become the
                            // allowed ProductSeries and Color sets, so a recipe must match one
                            // value from each set.
                            var SilkSeries = dtls.Select(p => p.GrassSilkSeries).Distinct().ToList();
                            var Colors = dtls.Select(p => p.Color).Distinct().ToList();
                            var dtl = this.Query<StandardRecipe>()
                               .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited);
                            // '拉丝' is paired with StandardRecipeCate.ZS and '曲丝' with QS, the same
                            // pairing as GetStandardRecipeByProcessName.
                            if (entity.ProcessName == "拉丝")
                            {
                                dtl.Where(a => a.RecipeCate == StandardRecipeCate.ZS);
                            }
                            else
                            {
                                dtl.Where(a => a.RecipeCate == StandardRecipeCate.QS);
                            }
                            dtl.Where(a => SilkSeries.Contains(a.ProductSeries) && Colors.Contains(a.Color));
                            dtl.WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%"));
                            model = dtl.ToList(info, new EagerLoadOptions().LoadWithViewProperty());

                            // allModel repeats the category, series and colour filters without the
                            // keyword, for the count comparison after the switch.
                            var all = this.Query<StandardRecipe>()
                               .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited);
                            if (entity.ProcessName == "拉丝")
                            {
                                all.Where(a => a.RecipeCate == StandardRecipeCate.ZS);
                            }
                            else
                            {
                                all.Where(a => a.RecipeCate == StandardRecipeCate.QS);
                            }
                            all.Where(a => SilkSeries.Contains(a.ProductSeries) && Colors.Contains(a.Color));
                            allModel = all.ToList(info, new EagerLoadOptions().LoadWithViewProperty());
                            break;
                        }
                    default:
                        // The default branch fills only model, so allModel stays the empty list
                        // created above.
                        model = this.Query<StandardRecipe>()
                            .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited)
                            .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%")).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
                        break;
                }
            }
            else
            {
                model = this.Query<StandardRecipe>()
                              .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited)
                              .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%")).ToList(info, new EagerLoadOptions().LoadWithViewProperty());

                allModel = this.Query<StandardRecipe>()
                    .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
            }
            // The fallback applies only when both lists are empty, because equal counts with a
            // non-empty model skip the inner check. For example, if no recipe matches the
            // inspected series and colour, both counts are 0 and the plain keyword search over all
            // audited current recipes is returned.
            if (model.Count() == allModel.Count())
            {
                if (model == null || model.Count == 0)
                {
                    model = this.Query<StandardRecipe>()
                   .Where(a => a.IsHistory == false && a.State == StandardRecipeState.Audited)
                   .WhereIf(keyword.IsNotEmpty(), p => p.Code.Contains("%" + keyword + "%") || p.Name.Contains("%" + keyword + "%")).ToList(info, new EagerLoadOptions().LoadWithViewProperty());
                }
            }

            return model;
        }

        public virtual void Audit(List<double> ids)
        {
            // All requested recipes must be ToBeAudited; one in any other state rejects the whole
            // batch before the transaction starts.
            var list = Query<StandardRecipe>().Where(m => ids.Contains(m.Id)).ToList();
            if (list.Any(m => m.State != StandardRecipeState.ToBeAudited))
                throw new ValidationException("只有状态为【待审核】的数据才能审核".L10N());

            using (var trans = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                list.ForEach(m =>
                {
                    // A duplicate Code and Version throws inside the scope, so Complete is never
                    // called and the history changes made for earlier recipes in the batch are not
                    // committed.
                    var isHavedVersion = AppRuntime.Service.Resolve<StandardRecipeController>().GetStandardRecipe(m);
                    if (isHavedVersion != null)
                    { throw new ValidationException("存在相同版本配方（{0}），不允许审核！".L10nFormat(isHavedVersion.Code)); }
                    var entity = AppRuntime.Service.Resolve<StandardRecipeController>().GetStandardRecipeList(m);
                    // Earlier audited versions of the same code are marked as history, so only the
                    // recipe being approved stays current.
                    entity.ForEach(k => k.IsHistory = true);
                    RepositoryFactory.Save(entity);
                }
                );
                // States are changed only after every recipe has passed the duplicate check and
                // its older versions have been handled.
                list.ForEach(m =>
                {
                    m.State = StandardRecipeState.Audited;
                });
                RepositoryFactory.Save(list);
                trans.Complete();
            }
        }

        public virtual void Delete(List<double> ids)
        {
            // An empty ids list loads nothing, and the save at the end has nothing to remove.
            var list = Query<StandardRecipe>().Where(m => ids.Contains(m.Id)).ToList();
            // Every InvOrg id is loaded so that the batch-recipe lookup below runs within all of
            // those organisations.
            var invOrgIds = Query<InvOrg>().ToList().Select(p => p.Id).ToList();
            var productRecipes = new EntityList<ProductBatchRecipe>();
            using (InvOrgs.With(invOrgIds))
            {
                // The ids are cast to double? because StandardRecipeId on ProductBatchRecipe is
                // nullable, so Contains compares values of the same type.
                var stdIds = ids.Select(p => (double?)p);
                var productRecipesWithInv = Query<ProductBatchRecipe>().Where(p => stdIds.Contains(p.StandardRecipeId)).ToList();
                productRecipes.AddRange(productRecipesWithInv);
            }

            // Any recipe with at least one batch recipe stops the whole delete, so no recipe in
            // the request is removed.
            if (list.Any(l => productRecipes.Any(t => t.StandardRecipeId == l.Id)))
                throw new ValidationException("该配方已产生批次配方记录，不允许 ！".L10N());

            list.ForEach(m =>
            {
                // Recipes are only marked Removed here; the delete happens when
                // RepositoryFactory.Save runs.
                m.PersistenceStatus = PersistenceStatus.Removed;
            });

            RepositoryFactory.Save(list);
        }

        /// <summary>
        /// 获取物料批次配方，关联批次配方表获取设备批次配方，关联标准配方获取配方编号与描述
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public virtual EntityList<ItemRecipeViewModel> GetItemRecipeViewModels(double Id , PagingInfo pagingInfo)
        {
            EntityList<ItemRecipeViewModel> l = new EntityList<ItemRecipeViewModel>();
            // Counts the batch recipes that have a detail line for the given item; grouping by
            // ItemId, Id and CreateDate counts a recipe once even when several of its detail lines
            // match.
            var count = this.Query<ProductBatchRecipe>().Join<ProductBatchRecipeDetail>((a, b) => a.Id == b.ProductBatchRecipeId)
                .Where<ProductBatchRecipeDetail>((a, b) => b.ItemId == Id)
                .OrderByDescending(m => m.CreateDate)
                .GroupBy(m => new { m.ItemId, m.Id, m.CreateDate })
                .Select(m => new { m.Id }).Count();
            // The same grouped query, paged, gives the batch recipe ids for the requested page
            // only.
            var gamRecipe = Query<ProductBatchRecipe>().Join<ProductBatchRecipeDetail>((a, b) => a.Id == b.ProductBatchRecipeId)
                .Where<ProductBatchRecipeDetail>((a, b) => b.ItemId == Id)
                .OrderByDescending(m => m.CreateDate)
                .GroupBy(m => new { m.ItemId, m.Id, m.CreateDate })
                .Select(m => new { m.Id }).ToList<GetStandardRecipeIdViewModel>(pagingInfo);
            var ids = gamRecipe.Select(m => m.id).ToList();

            //组装VM
            var productBatchRecipes = Query<ProductBatchRecipe>().Where(m => ids.Contains(m.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var item in productBatchRecipes)
            {
                var ff = new ItemRecipeViewModel();
                ff.MachineName = item.Machine.Name;
                ff.EquipAccountCode = item.EquipAccount.Code;
                ff.EquipAccountName = item.EquipAccount.Name;
                ff.StandardRecipeCode = item.StandardRecipeCode;
                ff.StandardRecipeName = item.StandardRecipeName;
                l.Add(ff);
            }
            // The total comes from the separate count query, not from the page size, so paging
            // shows every matching batch recipe.
            l.SetTotalCount(count);
            return l;
        }
    }
}
