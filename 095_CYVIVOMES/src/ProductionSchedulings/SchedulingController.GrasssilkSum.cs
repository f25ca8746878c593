/*
 * Turns grass-silk scheduling rows into remark strings and into associated-plan records.
 * GrasssilkSum and UnifiedGrasssilkSum load the selected schedulings by id and run a validator
 * chosen by the scheduling process. They then call CreateAssociatedPlan, which picks the item ids
 * to expand and gathers GenerateSchedulingData rows from GetGenerateSchedulingData, the
 * masterbatch BOM query or the recursive getGenerateSchedulingData walk. It merges quantities per
 * material and writes one plan per row inside an "MES" transaction scope. GetAssociatedPlans reads
 * those plans back, adding tufting plan dates when the parent scheduling is a twisting one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Items;
using CYVIVO.Tech.Processs;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {
        #region 制桶

        /// <summary>
        /// 草丝排产单备注
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual string GetGrasssilkSchedulingRemarks(double woId)
        {
            // Loads every grass-silk scheduling row of the work order with view properties,
            // because the lazily shown IawnItemName is read below.
            var datas = Query<GrasssilkScheduling>().Where(p => p.WorkOrderId == woId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            if (datas == null || datas.Count == 0)
                return "";

            // Remarks are collected once each, in first-seen order, ignoring null or empty ones.
            var remarks = datas.Where(p => !string.IsNullOrEmpty(p.Remarks)).Select(p => p.Remarks).Distinct().ToList();

            // Only rows whose remark contains the "加强除水" marker contribute their item name, and
            // each name is taken once.
            var glues = datas.Where(p => !string.IsNullOrEmpty(p.Remarks) && p.Remarks.Contains("加强除水")).Select(p => p.IawnItemName).Distinct().ToList();

            // Keeps the text after the last '-' of each item name, so "X-01" becomes "01"; a name
            // without '-' yields an empty entry.
            var codes = glues.Select(glue => { int index = glue.LastIndexOf('-'); return index != -1 ? glue.Substring(index + 1) : ""; }).ToList();

            // Example: remarks ["A","B"] and codes ["01","02"] give "A,B,01,02"; with no remarks
            // the leading comma is trimmed, giving "01,02". Commas inside the string are not
            // trimmed.
            var str = $@"{string.Join(",", remarks)},{string.Join(",", codes)}".Trim(',');
            //只去掉重复值
            var rtStr = AppRuntime.Service.Resolve<ZENNOTIABaseDataController>().RemoveDuplicateStr(str);

            return rtStr;
        }

        /// <summary>
        /// 草丝排产单胶水 有修改需要提醒品检同事
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual string GetGrasssilkSchedulingGlues(double woId)
        {
            // Same row load as GetGrasssilkSchedulingRemarks, but only the marker rows matter
            // here.
            var datas = Query<GrasssilkScheduling>().Where(p => p.WorkOrderId == woId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            if (datas == null || datas.Count == 0)
                return "";

            var glues = datas.Where(p => !string.IsNullOrEmpty(p.Remarks) && p.Remarks.Contains("加强除水")).Select(p => p.IawnItemName).Distinct().ToList();

            // Codes are the suffix after the last '-' of each marked item name, as in the remarks
            // method.
            var codes = glues.Select(glue => { int index = glue.LastIndexOf('-'); return index != -1 ? glue.Substring(index + 1) : ""; }).ToList();

            // No marked rows means no glue text at all, rather than the bare marker.
            if (codes.Count() == 0)
                return "";

            // Example: codes ["01","02"] give "加强除水01,02"; codes [""] give "加强除水," and Trim drops
            // the trailing comma.
            var str = $@"加强除水{string.Join(",", codes)}".Trim(',');

            var rtStr = AppRuntime.Service.Resolve<ZENNOTIABaseDataController>().RemoveDuplicateStr(str);

            return rtStr;
        }

        /// <summary>
        /// Returns a page of plans linked to the scheduling Id; for a twisting scheduling each plan
        /// also gets the start and end dates of the tufting scheduling with the same contract and
        /// contract line.
        /// </summary>
        public virtual EntityList<AssociatedPlan> GetAssociatedPlans(PagingInfo pagingInfo, double Id)
        {
            //根据Id获取关联排产工艺类型
            var schedulingBase = RF.GetById<SchedulingBase>(Id, null);
            // Paging applies to the plans, so the tufting lookup below covers just the current
            // page.
            var datas = Query<AssociatedPlan>().Where(p => p.AssociatedId == Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            //获取制丝权重
            if (schedulingBase.Process == SchedulingProcess.Twisting)
            {
                var contractNos = datas.Select(p => p.ContractNo).ToList();
                // Narrows tufting schedulings by contract number in the query; the contract line
                // is matched in memory below.
                var weights = Query<SchedulingBase>().Where(p => p.Process == SchedulingProcess.Tufting && contractNos.Contains(p.ContractNo)).ToList();
                foreach (var item in datas)
                {
                    // When several tufting schedulings share a contract and line, the first one
                    // found supplies the dates; plans without a match keep their own dates.
                    var weight = weights.FirstOrDefault(p => p.ContractNo == item.ContractNo && p.ContractLineNo == item.ContractLineNo);
                    if (weight != null)
                    {
                        item.TuftedStartDate = weight.StartPlanDate;
                        item.TuftedEndDate = weight.EndPlanDate;
                    }
                }
            }
            return datas;
        }
        /// <summary>
        /// 创建排产汇总
        /// </summary>
        /// <param name="schedulingIds">排产Id集合</param>
        public virtual void GrasssilkSum(List<double> schedulingIds, SchedulingProcess schedulingProcess)
        {
            // Validation depends on the process: twisting checks the twisting grouping,
            // masterbatch kinds need an item, and all others need one common finished product.
            var schedulings = GetSchedulingByIds(schedulingIds, new EagerLoadOptions().LoadWithViewProperty());
            if (schedulingProcess == SchedulingProcess.Twisting)
                ValidateGrasssilkSchedulingTwisting(schedulings);
            else if (schedulingProcess == SchedulingProcess.ColorMasterbatch || schedulingProcess == SchedulingProcess.Masterbatch)
                ValidateGrasssilkSchedulingItem(schedulings);
            else
                ValidateGrasssilkScheduling(schedulings);
            // Passing isUnified as false makes CreateAssociatedPlan throw when the BOM yields no
            // data, unless the process is twisting.
            CreateAssociatedPlan(schedulings, "", schedulingProcess);
        }

        /// <summary>
        /// 合批排产创建排产汇总
        /// </summary>
        /// <param name="schedulingIds">排产id集合</param>
        public virtual void UnifiedGrasssilkSum(List<double> schedulingIds)
        {
            // Each scheduling must have an item before either masterbatch pass runs.
            var schedulings = GetSchedulingByIds(schedulingIds, new EagerLoadOptions().LoadWithViewProperty());
            ValidateGrasssilkSchedulingItem(schedulings);
            var colorMt = schedulings.Where(p => !p.IsColorMasterbatch).AsEntityList();
            var masterbatch = schedulings.Where(p => !p.IsMasterbatch).AsEntityList();
            // Both passes run inside one scope; the throw below happens before Complete, so the
            // scope is not completed when neither pass produced data.
            using (var tx = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                var isColorMasterbatchSucess = false;
                if (colorMt.Count > 0)
                    isColorMasterbatchSucess = CreateAssociatedPlan(colorMt, "", SchedulingProcess.ColorMasterbatch, true);
                var isMasterbatchSucess = false;
                if (masterbatch.Count > 0)
                    isMasterbatchSucess = CreateAssociatedPlan(masterbatch, "", SchedulingProcess.Masterbatch, true);
                // Each pass is called with isUnified true and does not throw on its own, so an
                // error is raised only when both passes find nothing in the BOM.
                if (!isColorMasterbatchSucess && !isMasterbatchSucess)
                    throw new ValidationException("草丝排产中物料编码在产品BOM中找不到数据，请检查数据".L10N());
                tx.Complete();
            }
        }

        /// <summary>
        /// 验证草丝排产单是否符合创建排产汇总条件
        /// </summary>
        private void ValidateGrasssilkSchedulingItem(EntityList<SchedulingBase> schedulings)
        {


            // Any scheduling lacking the semi-finished item blocks the whole batch.
            if (schedulings.Any(p => p.Item == null))
            {
                throw new ValidationException("草丝排产中半成品草丝料号数据为空，请检查数据".L10N());
            }

        }
        /// <summary>
        /// 验证草丝排产单是否符合创建排产汇总条件
        /// </summary>
        private void ValidateGrasssilkScheduling(EntityList<SchedulingBase> schedulings)
        {


            // Each scheduling needs a finished product before the schedulings can be summed
            // together.
            if (schedulings.Any(p => p.ProdItem == null))
            {
                throw new ValidationException("草丝排产中成品草丝数据为空，请检查数据".L10N());
            }

            // Grouping by ProdItemId enforces one finished product per batch; a single group, or
            // none, passes.
            if (schedulings.GroupBy(p => p.ProdItemId).Count() > 1)
                throw new ValidationException("草丝排产中成品草丝不一致，不能合批操作，请检查数据".L10N());
        }
        private void ValidateGrasssilkSchedulingTwisting(EntityList<SchedulingBase> schedulings)
        {
            // Schedulings with no twisting item (null or 0) are left out; the rest must share
            // factory, twisting item and item, so more than one combination is rejected.
            if (schedulings.Where(p => p.TwistingItemId > 0).GroupBy(p => new { p.FactoryId, p.TwistingItemId, p.ItemId }).Count() > 1)
                throw new ValidationException("必须是同物料、同加捻料号才允许汇总排产，请检查数据".L10N());
        }

        /// <summary>
        /// 创建汇总
        /// </summary>
        /// <param name="schedulings"></param>
        /// <param name="orderNo"></param>
        /// <param name="schedulingProcess"></param>
        private void CreateAssociatedPlanNotTwisting(EntityList<SchedulingBase> schedulings, string orderNo, SchedulingProcess schedulingProcess)
        {
            // Reloads the schedulings by id, builds plan lines through an overload, and inserts
            // them in one batch.
            var list = GetSchedulingByIds(schedulings.Select(p => p.Id).ToList(), new EagerLoadOptions().LoadWithViewProperty());
            var lineList = new EntityList<AssociatedPlan>();
            var scheduling = list.FirstOrDefault();
            CreateAssociatedPlan(list, lineList, orderNo, scheduling, true);
            RepositoryFactory.BatchInsert(lineList);
        }

        /// <summary>
        /// 创建关联单
        /// </summary>
        /// <param name="schedulings"></param>
        /// <param name="orderNo"></param>
        /// <param name="schedulingProcess"></param>
        private bool CreateAssociatedPlan(EntityList<SchedulingBase> schedulings, string orderNo, SchedulingProcess schedulingProcess, bool isUnified = false)
        {
            // Re-reads the schedulings from storage so view properties are loaded, whatever the
            // caller passed in.
            var list = GetSchedulingByIds(schedulings.Select(p => p.Id).ToList(), new EagerLoadOptions().LoadWithViewProperty());
            var sType = "";

            //获取所有排产料号
            var qty = list.Sum(p => p.Qty);
            var itemIds = list.Select(p => p.ItemId).Distinct().ToList();
            var schedulingIds = list.Select(p => p.Id).ToList();

            var schedulingDatas = new List<GenerateSchedulingData>();
            // Default source: scheduling data for each distinct item; the twisting, KDK and
            // masterbatch branches below replace it.
            itemIds.ForEach(p => schedulingDatas.AddRange(GetGenerateSchedulingData(p)));

            if (schedulingProcess == SchedulingProcess.Twisting)
            {
                // Twisting discards the default data and expands the twisting items instead,
                // skipping schedulings whose twisting item is null or 0.
                schedulingDatas.Clear();
                //加捻料号为Null或0就不要去跑他
                itemIds = list.Where(w => (w.TwistingItemId != null && w.TwistingItemId > 0)).Select(p => (double)p.TwistingItemId).Distinct().ToList();
                itemIds.ForEach(p => schedulingDatas.AddRange(GetGenerateSchedulingData(p)));
            }

            if (schedulingProcess == SchedulingProcess.Masterbatch || schedulingProcess == SchedulingProcess.ColorMasterbatch)
            {
                // Masterbatch kinds expand the scheduling items themselves, the same ids chosen
                // above.
                itemIds = list.Select(p => p.ItemId).Distinct().ToList();
            }

            if (schedulingProcess == SchedulingProcess.KDK)
            {
                //kdk需要B06的物料排产 直接取id等于 它的父件id
                var productBomList = Query<ProductBomDetail>().LeftJoin<ProductBom>((x, y) => x.ProductBomId == y.Id).Where<ProductBom>((x, y) => x.Item.MrpPerson == "B06" && itemIds.Contains(y.ProductId)).ToList();
                itemIds = productBomList.Select(p => p.ItemId).Distinct().ToList();
                sType = "成品草丝";
                schedulingDatas.Clear();
                itemIds.ForEach(p => schedulingDatas.AddRange(GetGenerateSchedulingData(p)));

            }
            if (schedulingProcess == SchedulingProcess.Masterbatch)
            {
                schedulingDatas.Clear();


                //(1）去产品物料清单的子件里，包含是“母粒””、并且料品属性采购类型为“E”的料号，参加埋位。
                //（2）去产品物料清单的子件里，包含料品分组编码为“纸箱（S00004）”的料号，参加埋位。
                //（3）在产品物料清单的子件里，不包含基本用量为0的料号。
                var generateSchedulingDatas = GetGenerateSchedulingDataByMasterbatch(itemIds);
                foreach (var sch in list)
                {
                    // A zero quantity falls back to GrassSilkQty; this changes the in-memory
                    // scheduling used for the sums below.
                    sch.Qty = sch.Qty == decimal.Zero ? sch.GrassSilkQty : sch.Qty;
                    foreach (var item in generateSchedulingDatas.Where(p => p.ProductId == sch.ItemId && p.BasicQty > 0))
                    {
                        // Child demand is the parent quantity scaled by consumption per basic
                        // quantity, rounded to 3 places: Qty 1000, Consumption 2, BasicQty 100
                        // gives 20.000.
                        var qtyTemp = Math.Round(sch.Qty * item.Consumption / item.BasicQty, 3);
                        // Rows are merged by material: an existing row gains the new quantity and
                        // parent id; otherwise the BOM row itself is added with this quantity.
                        if (schedulingDatas.Any(p => p.ItemId == item.ItemId))
                        {
                            foreach (var gll in schedulingDatas)
                            {
                                if (gll.ItemId == item.ItemId)
                                {
                                    gll.Qty += qtyTemp;
                                    gll.ProductIds.Add(sch.ItemId);
                                }
                            }
                        }
                        else
                        {
                            // The first parent that needs this material records its id and sets
                            // the starting quantity.
                            item.ProductIds.Add(sch.ItemId);
                            item.Qty = qtyTemp;
                            schedulingDatas.Add(item);
                        }
                    }
                }
                sType = "物料编码";
            }

            if (schedulingProcess == SchedulingProcess.ColorMasterbatch)
            {
                schedulingDatas.Clear();
                foreach (var sch in list)
                {
                    sch.Qty = sch.Qty == decimal.Zero ? sch.GrassSilkQty : sch.Qty;
                    var productBomList = new List<GenerateSchedulingData>();
                    // Collects the "YF00025" group leaves under this item, with factors multiplied
                    // along the BOM path, into a fresh list per scheduling.
                    getGenerateSchedulingData(sch.ItemId, ref productBomList);
                    var productBomListN = productBomList.Distinct().ToList();
                    foreach (var item in productBomListN)
                    {
                        item.ProductId = sch.ItemId;
                        // Factors here are already multiplied down the path, so the same formula
                        // gives leaf demand, using the same merge by material as the masterbatch
                        // branch.
                        var qtyTemp = Math.Round(sch.Qty * item.Consumption / item.BasicQty, 3);

                        if (schedulingDatas.Any(p => p.ItemId == item.ItemId))
                        {
                            foreach (var gll in schedulingDatas)
                            {
                                if (gll.ItemId == item.ItemId)
                                {
                                    gll.Qty += qtyTemp;
                                    gll.ProductIds.Add(sch.ItemId);
                                }
                            }
                        }
                        else
                        {
                            item.ProductIds.Add(sch.ItemId);
                            item.Qty = qtyTemp;
                            schedulingDatas.Add(item);
                        }

                    }
                }
                sType = "物料编码";
            }

            // An empty result is an error only for a direct, non-twisting call; the unified call
            // checks both passes together.
            if (schedulingDatas.Count == 0 && schedulingProcess != SchedulingProcess.Twisting && !isUnified)
                throw new ValidationException("[{0}]草丝排产中{1}在产品BOM中找不到数据，请检查数据".L10nFormat(schedulingProcess.ToLabel(), sType));
            var proess = AppRuntime.Service.Resolve<ProcessController>().GetProcess();

            // Processes are keyed by Code for the per-row plan creation; ToDictionary throws if
            // two processes share a code.
            var processDic = proess.ToDictionary(p => p.Code, p => p);
            // All plan rows are created together; if any creation throws, Complete is not reached.
            using (var tx = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                schedulingDatas.ForEach(item =>
                {
                    CreateAssociatedPlan(item, GetAssociatedPlanNo, processDic);
                });
                tx.Complete();
            }

            // Tells UnifiedGrasssilkSum whether this pass produced any plan rows.
            return schedulingDatas.Any();
        }

        /// <summary>
        /// 获取物料母粒及纸箱 重构Datalist的方式
        /// </summary>
        /// <param name="itemIds"></param>
        /// <returns></returns>
        public virtual List<GenerateSchedulingData> GetGenerateSchedulingDataByMasterbatch(List<double> itemIds)
        {
            // Picks BOM children that are either marked "母粒" with purchase type "E", or in item
            // group "S00004", under any of the given parents; rows with BasicQty 0 are kept here
            // and filtered out by the masterbatch branch of CreateAssociatedPlan.
            var list = Query<ProductBomDetail>().LeftJoin<ProductBom>((x, y) => x.ProductBomId == y.Id).Where<ProductBom>((x, y) => (x.Item.Masterbatch == "母粒" && x.Item.PurchaseType == "E" || x.Item.ItemGroup.Code == "S00004") && itemIds.Contains(y.ProductId)).Select<ProductBom>((x, y) => new { y.ProductId, x.ItemId, y.BasicQty, Consumption = x.UnitQty }).ToList<GenerateSchedulingData>();

            return list.ToList();
        }

        /// <summary>
        /// 计算合批料号的父级
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="productBomListN"></param>
        /// <param name="BasicQty"></param>
        /// <param name="UnitQty"></param>
        private void getGenerateSchedulingData(double itemId, ref List<GenerateSchedulingData> productBomListN, decimal BasicQty = decimal.MinusOne, decimal UnitQty = decimal.MinusOne)
        {
            // Children in group "YF00025" are leaves: each is added with its BOM basic quantity
            // and consumption multiplied by the factors carried from above; decimal.MinusOne means
            // no factor yet, as at the top call.
            var productBoms = Query<ProductBomDetail>().LeftJoin<ProductBom>((x, y) => x.ProductBomId == y.Id).Where<ProductBom>((x, y) => x.Item.ItemGroup.Code == "YF00025" && y.ProductId == itemId).Select<ProductBom>((x, y) => new { y.ProductId, x.ItemId, y.BasicQty, Consumption = x.UnitQty }).ToList<GenerateSchedulingData>();
            foreach (var item in productBoms)
            {
                GenerateSchedulingData productBom = new GenerateSchedulingData();
                productBom.ItemId = item.ItemId;
                // Example: top item basic 100, child C consumption 5; C's BOM basic 10 with leaf
                // consumption 2 gives leaf BasicQty 1000 and Consumption 10, so Qty × 10 / 1000
                // matches Qty × 5/100 × 2/10.
                if (BasicQty != decimal.MinusOne)
                {
                    productBom.BasicQty = item.BasicQty * BasicQty;
                }
                else
                {
                    productBom.BasicQty = item.BasicQty;
                }
                if (UnitQty != decimal.MinusOne)
                {
                    productBom.Consumption = item.Consumption * UnitQty;
                }
                else
                {
                    productBom.Consumption = item.Consumption;
                }

                productBomListN.Add(productBom);
            }

            // Children outside "YF00025" are not added themselves; each is expanded in turn with
            // the accumulated factors.
            var productList = Query<ProductBomDetail>().LeftJoin<ProductBom>((x, y) => x.ProductBomId == y.Id).Where<ProductBom>((x, y) => x.Item.ItemGroup.Code != "YF00025" && y.ProductId == itemId).Select<ProductBom>((x, y) => new { y.ProductId, x.ItemId, y.BasicQty, Consumption = x.UnitQty }).ToList<GenerateSchedulingData>();
            if (productList != null && productList.Count > 0)
            {
                foreach (var item in productList)
                {
                    decimal totalBasicQty = item.BasicQty;
                    if (BasicQty != decimal.MinusOne)
                    {
                        totalBasicQty = totalBasicQty * BasicQty;
                    }
                    decimal totalUnitQty = item.Consumption;
                    if (UnitQty != decimal.MinusOne)
                    {
                        totalUnitQty = totalUnitQty * UnitQty;
                    }


                    // Recursion stops at items whose BOM has no child lines; the shared list
                    // gathers leaves from every branch.
                    getGenerateSchedulingData(item.ItemId, ref productBomListN, totalBasicQty, totalUnitQty);
                }
            }


        }

        #endregion 制桶
    }
}
