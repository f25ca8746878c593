/*
 * Provides queries and calculations for production scheduling documents: the next sort index
 * within a process, lookup of documents by number or code, change logging, and quantity view
 * models. CreateSchedulingLog compares two versions of a scheduling by reflection over properties
 * marked with CompareAttribute and saves one log entry. GetDisspationRuleViewModel loads
 * grass-silk schedulings by id and derives gram weight and breadth from them. It then gets a
 * matching rule from DissipationController and computes a consumption quantity from the rule's
 * detail rows. The two change-quantity methods each read one scheduling and fill a
 * ChangeQtyViewModel.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using System.ComponentModel.Design;
using CYVIVO.MES.ProductionSchedulings.Grasssilks.ViewModels;
using CYVIVO.Core.Lib.DataEntitys;
using CYVIVO.MES.ProductionSchedulings.ViewModels;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController : DomainController
    {
        /// <summary>
        /// 获取排序号
        /// </summary>
        /// <param name="process">工序</param>
        /// <returns></returns>
        public virtual int GetSortIndex(SchedulingProcess process)
        {
            // Takes the highest SortIndex among schedulings of the same process, falling back to 0
            // when nothing comes back. The first scheduling of a process therefore gets 1, and a
            // process whose maximum is 7 gets 8.
            var maxSortIndex = Query<Scheduling>().Where(p => p.Process == process).Select(p => new { SORT_INDEX = p.SortIndex.MAX() }).FirstOrDefault()?.SortIndex ?? 0;

            return maxSortIndex + 1;
        }

        /// <summary>
        /// 根据编号查询对应的单据
        /// </summary>
        /// <param name="codes">单据编号集合</param>
        /// <returns></returns>
        public virtual EntityList<SchedulingBase> GetSchedulingByNo(List<string> codes)
        {
            // Item and the view properties are eager-loaded so the returned documents carry them
            // without further queries.
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(SchedulingBase.ItemProperty);
            elo.LoadWithViewProperty();

            // The query is handed to SplitContains as a lambda over a list of numbers, nos, rather
            // than being built on codes directly; the entity list it returns is the result.
            EntityList<SchedulingBase> schedulingDatas = codes.SplitContains(nos =>
                Query<SchedulingBase>().Where(p => nos.Contains(p.No))
                .ToList(options: elo)
            );
            return schedulingDatas;
        }

        /// <summary>
        /// 根据编码获取生产排单
        /// </summary>
        /// <param name="code">单据编码</param>
        /// <returns></returns>
        public virtual SchedulingBase GetScheduleByCode(string code)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();

            // Returns null when no document has this number; only view properties are loaded here,
            // not Item.
            var scheduling = Query<SchedulingBase>().Where(p => p.No == code)
                .FirstOrDefault(options: elo);

            return scheduling;
        }

        /// <summary>
        /// 创建生产记录
        /// </summary>
        /// <param name="oldScheduling"></param>
        public virtual void CreateSchedulingLog(SchedulingBase oldScheduling, ChangeType type, SchedulingBase newScheduling)
        {
            // The log is tied to the new scheduling's id, so newScheduling must be non-null even
            // when oldScheduling is null.
            SchedulingLog schedulingLog = new SchedulingLog();
            schedulingLog.ChangeType = type;
            schedulingLog.SchedulingId = newScheduling.Id;

            if (oldScheduling == null)
            {
                // With no previous version there is nothing to compare, so the content is just the
                // change type's label.
                schedulingLog.Content = type.ToLabel(); //记录创建内容
            }
            else
            {
                string content = string.Empty; // 修改内容
                // Properties come from oldScheduling's runtime type and are read from both
                // objects, so newScheduling must expose the same properties; only those carrying
                // CompareAttribute are compared.
                PropertyInfo[] properties = oldScheduling.GetType().GetProperties();
                foreach (var item in properties)
                {
                    CompareAttribute compareAttribute = item.GetCustomAttribute<CompareAttribute>();
                    string itemInfo = item.Name;
                    if (compareAttribute != null)
                    {
                        // The attribute's Compare text, not the property name, labels the change
                        // in the log.
                        itemInfo = compareAttribute.Compare;
                        object oldValue = item.GetValue(oldScheduling);
                        object newValue = item.GetValue(newScheduling);

                        // 如果新旧值为null时候，忽略比较
                        if (oldValue == null || newValue == null) continue;

                        // 如果新旧值不一样时候记录
                        if (!oldValue.Equals(newValue))
                        {
                            // Each differing value adds one line, e.g. "Qty：由[100] 改为 [120]"
                            // followed by CRLF; if nothing differs the content stays empty but the
                            // log is still saved.
                            content += itemInfo + "：由[" + (oldValue == null ? null : oldValue.ToString()) + "] 改为 [" + (newValue == null ? null : newValue.ToString()) + "]\r\n";
                        }
                    }
                }

                schedulingLog.Content = content;
            }

            // The log is saved immediately through RepositoryFactory, independently of any save of
            // the scheduling itself.
            RepositoryFactory.Save(schedulingLog);
        }
        /// <summary>
        /// 根据多个排单获取消耗规则
        /// </summary>
        /// <param name="schedulingIds"></param>
        /// <returns></returns>
        public virtual DisspationRuleViewModel GetDisspationRuleViewModel(List<double> schedulingIds)
        {
            DisspationRuleViewModel viewModel = new DisspationRuleViewModel();
            // The id is generated up front so that every row added below can point back to this
            // view model through DisspationRuleViewModelId.
            viewModel.GenerateId();
            // Item and view properties are eager-loaded because Item.GramWeight, IawnItem and
            // MesProcess are read below.
            EntityList<GrasssilkScheduling> schedulingList = Query<GrasssilkScheduling>().Where(p => schedulingIds.Contains(p.Id)).ToList(options: new EagerLoadOptions().LoadWith(SchedulingBase.ItemProperty).LoadWithViewProperty());
            // FirstOrDefault returns null when none of the ids match or the id list is empty, and
            // the empty view model is then returned.
            GrasssilkScheduling grasssilkScheduling = schedulingList.FirstOrDefault();
            if (grasssilkScheduling == null)
                return viewModel;
            // Gram weight comes only from the first scheduling's item and is stored as text; empty
            // or non-numeric text leaves it null.
            decimal? gramweight = null;
            decimal? breadth = null;
            if (grasssilkScheduling.Item != null)
            {
                if (grasssilkScheduling.Item.GramWeight.IsNotEmpty())
                {
                    if(decimal.TryParse(grasssilkScheduling.Item.GramWeight,out decimal intGramWeight))
                    {
                        gramweight = intGramWeight;
                    }
                }
            }
            // Breadth is overwritten per scheduling, so the last one with an IawnItem decides it.
            foreach (var item in schedulingList)
            {
                if(item.IawnItem!=null)
                {
                    breadth = item.IawnItem.CountBreadth;
                }
            }
            //消耗规则
            DissipationRule rule = AppRuntime.Service.Resolve<DissipationController>().GetDissipationRuleBy(grasssilkScheduling.Gauge, gramweight, schedulingList.Sum(p => p.GrassSilkQty), breadth);
            // The rule just resolved is matched on the first scheduling's Gauge, the gram weight,
            // the summed GrassSilkQty and the breadth; the same sum is kept as the total from
            // which the stepped extra usage is measured.
            decimal dissipationQty = schedulingList.Sum(p => p.GrassSilkQty);
            // Detail rows on these variables with the Additional way add a fixed DRTAdditional
            // amount to the base quantity.
            List<DissipationDefine> canAddExtraUsage = new List<DissipationDefine> { DissipationDefine.Dosage, DissipationDefine.WidthOfClothFive, DissipationDefine.WidthOfCloth };
            // Every pass overwrites the view model's scalar fields, so after the loop they reflect
            // the last scheduling.
            foreach (var item in schedulingList)
            {
                //消耗规则
                SeletGrasssilkViewModel seletViewModel = new SeletGrasssilkViewModel();
                seletViewModel.DisspationRuleViewModelId = viewModel.Id?.ToString();
                seletViewModel.CliqueQty = item.CliqueQty;
                seletViewModel.DefaultQty = decimal.Zero;
                seletViewModel.DissipationQty = item.DissipationQty;
                seletViewModel.GrassSilkQty = item.GrassSilkQty;
                seletViewModel.Qty = item.Qty;
                seletViewModel.PrductModel = item.PrductModel;
                seletViewModel.GrasssilkScheduling = item;
                seletViewModel.GrasssilkSchedulingId = item.Id;
                viewModel.SchedulingType = item.SchedulingType.ToLabel();

                viewModel.Qty = item.GrassSilkQty;
                viewModel.Space = item.Gauge;
                viewModel.Gramweight = gramweight.GetValueOrDefault();
                viewModel.DissipationQty = item.DissipationQty;
                // Without a rule no row is added to SeletGrasssilkViewModelList and DissipationQty
                // keeps the scheduling's stored value.
                if (rule != null)
                {
                    viewModel.DissipationRule = rule;
                    viewModel.FlatQty = rule.FlatQty;
                    viewModel.CurvedQty = rule.CurvedQty;
                    decimal dissipation = decimal.Zero;
                    List<double> RuleDtIds = rule.DissipationRuleDtlList.Select(p => p.Id).ToList();
                    // Detail rows are reloaded by id so that their view properties are available.
                    var rulesdtls = Query<DissipationRuleDtl>().Where(p => RuleDtIds.Contains(p.Id)).ToList(options: new EagerLoadOptions().LoadWithViewProperty());
                    // The 经编 process uses the flat base quantity and the FlatEvery step row; every
                    // other process uses the curved base and CurvedEvery.
                    if (item.MesProcess.PrimaryName == ProcessNameEnum.经编)
                    {
                        viewModel.DefaultQty = rule.FlatQty;
                        dissipation = rule.FlatQty;
                        // Only the first matching additional row is applied.
                        var ruleadd = rulesdtls.Where(p => canAddExtraUsage.Contains(p.DRTVariable) && p.DRTWay == Way.Additional).FirstOrDefault();
                        if (ruleadd != null)
                            dissipation = dissipation + Convert.ToDecimal(ruleadd.DRTAdditional);
                        var rulesdt = rulesdtls.Where(p => p.DRTVariable == DissipationDefine.Dosage).FirstOrDefault();
                        var rulesdtFlatEvery = rulesdtls.Where(p => p.DRTVariable == DissipationDefine.FlatEvery && p.DRTWay == Way.Additional).FirstOrDefault();
                        if (rulesdt != null && rulesdtFlatEvery != null)
                        {
                            decimal dissiton = Convert.ToDecimal(rulesdt.DissipationValue);
                            decimal flatEvery = Convert.ToDecimal(rulesdtFlatEvery.DissipationValue);
                            decimal addValue = Convert.ToDecimal(rulesdtFlatEvery.DRTAdditional);
                            // Each full step above the Dosage value adds addValue. Example: total
                            // 1200, Dosage 1000, step 100, additional 2 gives (1200-1000)/100*2 =
                            // 4. Convert.ToInt32 rounds to nearest, halves to even, so 2.5 becomes
                            // 2; a total below Dosage gives a negative step.
                            dissipation = dissipation + (decimal)Convert.ToInt32((dissipationQty - dissiton) / flatEvery * addValue);


                        }

                    }
                    else
                    {
                        // Same calculation as the flat branch, starting from the curved base
                        // quantity.
                        viewModel.DefaultQty = rule.CurvedQty;
                        dissipation = rule.CurvedQty;
                        var ruleadd = rulesdtls.Where(p => canAddExtraUsage.Contains(p.DRTVariable) && p.DRTWay == Way.Additional).FirstOrDefault();
                        if (ruleadd != null)
                            dissipation = dissipation + Convert.ToDecimal(ruleadd.DRTAdditional);
                        var rulesdt = rulesdtls.Where(p => p.DRTVariable == DissipationDefine.Dosage).FirstOrDefault();
                        var rulesdtFlatEvery = rulesdtls.Where(p => p.DRTVariable == DissipationDefine.CurvedEvery && p.DRTWay == Way.Additional).FirstOrDefault();
                        if (rulesdt != null && rulesdtFlatEvery != null)
                        {
                            decimal dissiton = Convert.ToDecimal(rulesdt.DissipationValue);
                            decimal flatEvery = Convert.ToDecimal(rulesdtFlatEvery.DissipationValue);

                            decimal addValue = Convert.ToDecimal(rulesdtFlatEvery.DRTAdditional);
                            // Same stepped formula as the flat branch, driven by the CurvedEvery
                            // row instead.
                            dissipation = dissipation + (decimal)Convert.ToInt32((dissipationQty - dissiton) / flatEvery * addValue);

                        }

                    }
                    // The total is the same for every scheduling, so each pass's result depends
                    // only on whether that scheduling's process is 经编.
                    viewModel.DissipationQty = dissipation;
                    viewModel.SeletGrasssilkViewModelList.Add(seletViewModel);
                }
            }
            viewModel.Breadth = breadth;
            return viewModel;
        }
        /// <summary>
        /// 获取改量信息
        /// </summary>
        /// <param name="schedulingId"></param>
        /// <returns></returns>
        public virtual ChangeQtyViewModel GetChangeQtyViewModel(double schedulingId)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWithViewProperty();
            // Only view properties are loaded; WorkOrder is read below through the scheduling.
            var scheduling = Query<SchedulingBase>().Where(p => p.Id == schedulingId).FirstOrDefault(options: elo);
            ChangeQtyViewModel viewModel = new ChangeQtyViewModel();
            viewModel.SchedulingId = scheduling.Id;
            viewModel.SchedulingQty = scheduling.Qty;
            viewModel.ChangedQty = decimal.Zero;
            // When no work order is attached, it is looked up by OrderNo; if that also finds none,
            // DispatchQty keeps its default.
            if (scheduling.WorkOrder == null)
            {
                var workOrder=Query<WorkOrder>().Where(p => p.No == scheduling.OrderNo).FirstOrDefault();
                if (workOrder != null)
                    viewModel.DispatchQty = workOrder.FinishQty;
            }
            else
            {
                viewModel.DispatchQty = scheduling.WorkOrder.FinishQty;
            }
            return viewModel;
        }
        /// <summary>
        /// 获取改任务时的计算已选任务量功能
        /// </summary>
        /// <param name="schedulingId"></param>
        /// <param name="dissipationQty"></param>
        /// <param name="grassSilkQty"></param>
        /// <returns></returns>
        public virtual ChangeQtyViewModel GetCountChangeQty(double schedulingId, decimal dissipationQty, decimal grassSilkQty)
        {
            // The stored quantities are read fresh so the change is measured against what is
            // saved, not against the caller's values.
            SchedulingBase scheduling = Query<SchedulingBase>().Where(p => p.Id == schedulingId).FirstOrDefault(options: new EagerLoadOptions().LoadWithViewProperty());
            ChangeQtyViewModel viewModel = new ChangeQtyViewModel();
            var schedingdispoation = scheduling.GrassSilkQty;
            // Example: stored GrassSilkQty 500 and DissipationQty 20 with inputs 450 and 15 give
            // 520 - 465 = 55.
            var swithDisplation = schedingdispoation + scheduling.DissipationQty - (grassSilkQty + dissipationQty);
            // Continuing the example, OrderQty 1000 gives a ChangedQty of 945, rounded to three
            // decimals.
            viewModel.ChangedQty = Math.Round(scheduling.OrderQty - swithDisplation, 3);
            return viewModel;
        }
    }
}
