/*
 * Saves scheduling plan editions with their result rows, looks editions up, and compares two
 * editions. SavePlanResult writes a new edition and then attaches the given result rows to it.
 * PlanEditionCompare loads the result rows of two editions, or a live list in place of the second,
 * and drops rows that start before a cutoff day taken from the editions' display-zone text. It
 * pairs the remaining rows by work order code and then by task detail id, and marks each row as
 * added, deleted or changed, with an "old->new" text for every differing field. It then filters
 * and pages the list in memory. Result rows come from PlanResultController, so only rows on the
 * current user's active facilities take part.
 */
using CYVIVO.APS.Scheduling.ProductionPlan;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CYVIVO.APS.Scheduling.PlanEdition
{
    /// <summary>
    ///  领域模型交互处理类。
    /// </summary>
    public class PlanEditionController : DomainController
    {
        /// <summary>
        /// The edition gets its id from GenerateId before either save, so every result row can be
        /// linked to it. The edition is saved first and the rows second. Each row is marked New and
        /// pointed at this edition, so rows that came from another edition are saved again under
        /// this one.
        /// </summary>
        public virtual void SavePlanResult(string planEditionCode ,string trimZoneDate ,string displayZoneDate ,string description ,List<PlanResult> planResults)
        {
            PlanEdition planEdition = new PlanEdition();
            planEdition.GenerateId();
            planEdition.Code = planEditionCode;
            planEdition.TrimZoneDate = trimZoneDate;
            planEdition.DisplayZoneDate = displayZoneDate;
            planEdition.Description = description;
            RepositoryFactory.Save(planEdition);
            EntityList<PlanResult> planResultEntity = new EntityList<PlanResult>();
            //写入方案版本项
            
            planResultEntity.AddRange(planResults);

            planResultEntity.ForEach(p =>
            {
                p.PersistenceStatus = PersistenceStatus.New;
                p.PlanEditionId = planEdition.Id;
                p.PlanEdition = planEdition;
            });            
            RepositoryFactory.Save(planResultEntity);   
        }


        public virtual PlanEdition GetLatestPlanEdition(string keyword)
        {
            // The newest edition by CreateDate is returned, or null if there are none; keyword
            // plays no part in the query.
            var ret = Query<PlanEdition>().OrderByDescending(x=>x.CreateDate).FirstOrDefault();
            return ret;
        }

        public virtual PlanEdition GetPlanEditionById(double id)
        {
            // Returns null when no edition has this id.
            var ret = Query<PlanEdition>().Where(x => x.Id == id).FirstOrDefault();
            return ret;
        }

        /// <summary>
        /// Each criterion that is set adds one more Where call, so a set of filled criteria narrows
        /// the result. Null or empty text criteria and unset dates add no filter.
        /// </summary>
        public virtual EntityList<PlanEdition> GetPlanEditions(PlanEditionCriteria criteria)
        {
            var query = Query<PlanEdition>();
            if (!criteria.Code.IsNullOrEmpty())
            {
                query.Where(p => p.Code.Contains(criteria.Code));
            }
            if (!criteria.Description.IsNullOrEmpty())
            {
                query.Where(p => p.Description.Contains(criteria.Description));
            }
            if (criteria.DisplayZoneStartDate.HasValue)
            {
                // The start-date filter matches the short date followed by "-%" against the stored
                // "start-end" text. The end-date filters below put "%-" in front of the date
                // instead.
                string trimZoneStartDate = criteria.DisplayZoneStartDate.Value.ToShortDateString()+ "-%";
                query.Where(p => p.DisplayZoneDate.Contains(trimZoneStartDate));
            }
            if (criteria.DisplayZoneEndDate.HasValue)
            {
                string trimZoneStartDate = "%-" + criteria.DisplayZoneEndDate.Value.ToShortDateString();
                query.Where(p => p.DisplayZoneDate.Contains(trimZoneStartDate));
            }
            if (criteria.TrimZoneStartDate.HasValue)
            {
                string trimZoneStartDate = criteria.TrimZoneStartDate.Value.ToShortDateString() + "-%";
                query.Where(p => p.TrimZoneDate.Contains(trimZoneStartDate));               
            }
            if (criteria.TrimZoneEndDate.HasValue)
            {
                string trimZoneEndDate = "%-" + criteria.TrimZoneEndDate.Value.ToShortDateString();
                query.Where(p => p.TrimZoneDate.Contains(trimZoneEndDate));                
            }

            // Paging comes from the criteria, and view properties are eager-loaded for display.
            var ret = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return ret;
        }
        public virtual EntityList<PlanEdition> GetPlanEditionList(PagingInfo pagingInfo, string code)
        {
            var query = Query<PlanEdition>();
            query.Where(p => p.Code.Contains(code));
            var ret = query.ToList(pagingInfo);
            return ret;
        }
        
        /// <summary>
        /// The arguments are swapped if needed so that planA always holds the smaller id: (7, 3)
        /// becomes A=3, B=7. When currentPlanResults is given, it replaces B's stored rows. In that
        /// case the cutoff for B is now plus daysBeforeNow, and planB is not used to load anything.
        /// </summary>
        public virtual EntityList<PlanResultViewModel> PlanEditionCompare(double planA, double planB, PlanResultViewModelCriteria criteria, List<PlanResult> currentPlanResults = null ,int daysBeforeNow = 0)
        {
            if (planA > planB)
            {
                double i = planA;
                planA = planB;
                planB = i;
            }

            EntityList<PlanResultViewModel> Results = new EntityList<PlanResultViewModel>();
            EntityList<PlanResult> PlanResult1 = AppRuntime.Service.Resolve<PlanResultController>().GetPlanResultsByPlanEditionId(planA);
            var PlanResult2 = new EntityList<PlanResult>();
            
            DateTime _datetimeBefore = DateTime.MinValue;
            //截止时间取A方案对比时间轴与B方案对比时间轴（或当前时间）的最大值
            var  PlanEditionA = AppRuntime.Service.Resolve<PlanEditionController>().GetPlanEditionById(planA);
            // A's display-zone start, or DateTime.MinValue if it cannot be read.
            var  timeLineBefore = GetBeforeTimeLine(PlanEditionA);
            DateTime datetimePlanResult2;
                        
            if (currentPlanResults != null)
            {
                PlanResult2.AddRange(currentPlanResults);
                datetimePlanResult2 = DateTime.Now.AddDays(daysBeforeNow);
            }
            else
            {
                PlanResult2 = AppRuntime.Service.Resolve<PlanResultController>().GetPlanResultsByPlanEditionId(planB);                
                var PlanEditionB = AppRuntime.Service.Resolve<PlanEditionController>().GetPlanEditionById(planB);
                datetimePlanResult2 = GetBeforeTimeLine(PlanEditionB);
            }
            
            // The later of the two start points becomes the cutoff. It is then cut down to
            // midnight of its day by a round trip through the short date string. For example, a
            // cutoff of 14:30 on some day becomes 00:00 of that day, so rows starting at 00:00
            // that day are dropped and rows from 00:01 on are kept.
            _datetimeBefore = timeLineBefore < datetimePlanResult2 ? datetimePlanResult2: timeLineBefore;
            _datetimeBefore = DateTime.Parse(_datetimeBefore.ToShortDateString());
            
            //过滤时间轴在截止时间之后的结果集
            List<PlanResult> resultsA = PlanResult1.Where(x => x.StartTime > _datetimeBefore).ToList();
            List<PlanResult> resultsB = PlanResult2.Where(x => x.StartTime > _datetimeBefore).ToList();
            //同工单进行分组，如工单相同，按任务明细进行左右对比。
            var dicResults1 = resultsA.GroupBy(x => x.ProcessTechOrderCode).ToDictionary(x=>x.First().ProcessTechOrderCode,y=> new List<PlanResult>(y));
            var dicResults2 = resultsB.GroupBy(x => x.ProcessTechOrderCode).ToDictionary(x => x.First().ProcessTechOrderCode, y => new List<PlanResult>(y));

            foreach(var key in dicResults1.Keys)
            {
                if(dicResults2.ContainsKey(key))
                {
                    // A work order present on both sides is compared row by row, using the
                    // precision the caller asked for.
                    var compareResult = PlanResultListCompare(dicResults1[key], dicResults2[key], criteria.TimePrecision);
                    Results.AddRange(compareResult);
                }
                else
                {
                    // A work order found only in A has all its rows reported as deleted; one found
                    // only in B, below, has all its rows reported as added.
                    dicResults1[key].ForEach(x => Results.Add(new PlanResultViewModel(x, "删除")));
                }
            }
            foreach(var key in dicResults2.Keys)
            {
                if (!dicResults1.ContainsKey(key))
                {
                    dicResults2[key].ForEach(x => Results.Add(new PlanResultViewModel(x, "新增")));
                }
            }
            // The filters below compare the change-type labels by substring. "Show" flags that are
            // off remove the matching label.
            var list = Results.ToList();
            //过滤
            if (!criteria.ShowNoChange)
                list = list.Where(x => !"无变化".Contains(x.ChangeType)).ToList();
            if (!criteria.ShowNew)
                list = list.Where(x => !"新增".Contains(x.ChangeType)).ToList();
            if (!criteria.ShowUpdate)
                list = list.Where(x => !"修改".Contains(x.ChangeType)).ToList();
            if (!criteria.ShowDelete)
                list = list.Where(x => !"删除".Contains(x.ChangeType)).ToList();
            if(criteria.ChangeItem != PlanResultConst.ChangeItem.NotProvided)
            {
                var ChangeItem = criteria.ChangeItem.ToString();
                // The chosen item name is matched as a substring of the semicolon-separated
                // ChangeItem text, and only rows whose text does not contain it are kept.
                list = list.Where(x => !x.ChangeItem.Contains(ChangeItem)).ToList();

            }
            //输出  
            int totalCount = list.Count;
            int pageNumber = criteria.PagingInfo.PageNumber;
            int pageSize = criteria.PagingInfo.PageSize;
            // The total is counted before paging, so the client sees the full size. Page numbers
            // start at 1: page 3 with size 20 skips 40 rows and takes the next 20. Rows are sorted
            // by production order and then work order, so the pages follow that order.
            list = list.OrderBy(x => x.ProductionOrderCode).ThenBy(z => z.ProcessTechOrderCode).ToList();
            Results.Clear();
            list = list.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
            Results.AddRange(list);
            Results.SetTotalCount(totalCount);

            return Results;
        }


        /// <summary>
        /// 获取对比方案 时间对比轴
        /// </summary>
        /// <param name="planEditionA"></param>
        /// <returns></returns>
        private DateTime GetBeforeTimeLine(PlanEdition planEditionA)
        {
            DateTime _dateTimeBefore1 = DateTime.MinValue; 

            // DisplayZoneDate is read as "start-end". Only a text that splits into exactly two
            // parts is parsed, and only its first part is used. Any other shape, or a start that
            // fails to parse, gives DateTime.MinValue, and that loses to the other side when the
            // later value is chosen as the cutoff.
            string timeLineA = planEditionA.DisplayZoneDate;
            string[] timelines = timeLineA.Split('-');
            if (timelines.Length == 2)
            {
                DateTime.TryParse(timelines[0],out _dateTimeBefore1);
            }
            return _dateTimeBefore1;           
        }
        public virtual EntityList<PlanResultViewModel> PlanEditionLookUp(PlanResultViewModelCriteria criteria )
        {
            EntityList < PlanResult > entity = AppRuntime.Service.Resolve<PlanResultController>().GetPlanResultsForLookUp(criteria);
            EntityList<PlanResultViewModel> planResultViewModels = new EntityList<PlanResultViewModel>();
            // Lookup rows carry an empty change type. The query's TotalCount is copied over so
            // paging still works.
            entity.ForEach(x => planResultViewModels.Add(new PlanResultViewModel(x, "")));
            planResultViewModels.SetTotalCount(entity.TotalCount);
            return planResultViewModels;
        }

        private List<PlanResultViewModel> PlanResultListCompare(List<PlanResult> listA , List<PlanResult> listB , TimePrecisionType TimePrecision)
        {
            List<PlanResultViewModel> planResultViewModels = new List<PlanResultViewModel>();
            // Both lists are sorted by StartTime before the dictionaries are built. Within one
            // work order, each PlanTaskDetailId must occur at most once per side, or ToDictionary
            // throws ArgumentException.
            listA = listA.OrderBy(x => x.StartTime).ToList();
            listB = listB.OrderBy(x => x.StartTime).ToList();
            var planResultA = listA.ToDictionary(x => x.PlanTaskDetailId, y => y);
            var planResultB = listB.ToDictionary(x => x.PlanTaskDetailId, y => y);
            foreach (var Akey in planResultA.Keys)
            {
                if (planResultB.ContainsKey(Akey))
                {
                    // A task present on both sides yields one merged row. A-only tasks are marked
                    // deleted here, and B-only tasks are marked added in the next loop.
                    var planCompare = PlanResultCompare(planResultA[Akey], planResultB[Akey], TimePrecision);
                    planResultViewModels.Add(planCompare);
                }
                else
                {
                    planResultViewModels.Add(new PlanResultViewModel(planResultA[Akey], "删除"));
                }
            }
            foreach (var Bkey in planResultB.Keys)
            {
                if (!planResultA.ContainsKey(Bkey))
                {
                    planResultViewModels.Add(new PlanResultViewModel(planResultB[Bkey], "新增"));
                }
            }  
            return planResultViewModels;
        }

        private PlanResultViewModel PlanResultCompare(PlanResult planResult1, PlanResult planResult2, TimePrecisionType TimePrecision)
        {
            bool isChange = false;
            // Every field is set to the shared value when both sides match, or to "A->B" when they
            // differ. The "->" in that text is then the signal to set isChange and append "Field;"
            // to ChangeItem. For example, priority 2 vs 5 gives "2->5", and ChangeItem gains
            // "Priority;".
            PlanResultViewModel viewModel = new PlanResultViewModel();
            viewModel.ProductionOrderCode = planResult1.ProductionOrderCode == planResult2.ProductionOrderCode ? planResult1.ProductionOrderCode : planResult1.ProductionOrderCode + "->" + planResult2.ProductionOrderCode;
            if (viewModel.ProductionOrderCode.Contains("->")) { isChange = true; viewModel.ChangeItem += "ProductionOrderCode;"; }                        

            viewModel.ProcessTechOrderCode = planResult1.ProcessTechOrderCode == planResult2.ProcessTechOrderCode ? planResult1.ProcessTechOrderCode : planResult1.ProcessTechOrderCode + "->" + planResult2.ProcessTechOrderCode;
            if (viewModel.ProcessTechOrderCode.Contains("->")) { isChange = true; viewModel.ChangeItem += "ProcessTechOrderCode;"; }
            viewModel.ProcessTechRoute = planResult1.ProcessTechRoute == planResult2.ProcessTechRoute ? planResult1.ProcessTechRoute : planResult1.ProcessTechRoute + "->" + planResult2.ProcessTechRoute;
            if (viewModel.ProcessTechRoute.Contains("->")) { isChange = true; viewModel.ChangeItem += "ProcessTechRoute;"; }
            viewModel.Priority = planResult1.Priority == planResult2.Priority ? planResult1.Priority.ToString() : planResult1.Priority.ToString() + "->" + planResult2.Priority.ToString();
            if (viewModel.Priority.Contains("->")) { isChange = true; viewModel.ChangeItem += "Priority;"; }
            viewModel.PlanAmount = planResult1.PlanAmount == planResult2.PlanAmount ? planResult1.PlanAmount.ToString() : planResult1.PlanAmount.ToString() + "->" + planResult2.PlanAmount.ToString();
            if (viewModel.PlanAmount.Contains("->")) { isChange = true; viewModel.ChangeItem += "PlanAmount;"; }
            // Duration and Eff are compared after rounding to two decimals, so 1.231 and 1.234
            // both read "1.23" and count as unchanged, while 1.234 and 1.236 read "1.23->1.24".
            viewModel.Duration = planResult1.Duration.ToString("f2") == planResult2.Duration.ToString("f2") ? planResult1.Duration.ToString("f2") : planResult1.Duration.ToString("f2") + "->" + planResult2.Duration.ToString("f2");
            if (viewModel.Duration.Contains("->")) { isChange = true; viewModel.ChangeItem += "Duration;"; }
            viewModel.Eff = planResult1.Eff.ToString("f2") == planResult2.Eff.ToString("f2") ? planResult1.Eff.ToString("f2") : planResult1.Eff.ToString("f2") + "->" + planResult2.Eff.ToString("f2");
            if (viewModel.Eff.Contains("->")) { isChange = true; viewModel.ChangeItem += "Eff;"; }
            viewModel.SaleNo = planResult1.SaleNo == planResult2.SaleNo ? planResult1.SaleNo : planResult1.SaleNo + "->" + planResult2.SaleNo;
            if (viewModel.SaleNo.Contains("->")) { isChange = true; viewModel.ChangeItem += "SaleNo;"; }
            viewModel.SAM = planResult1.SAM == planResult2.SAM ? planResult1.SAM.ToString() : planResult1.SAM.ToString() + "->" + planResult2.SAM.ToString();
            if (viewModel.SAM.Contains("->")) { isChange = true; viewModel.ChangeItem += "SAM;"; }
            // Time fields are compared at the requested precision. RawMaterialDate instead uses
            // the full default ToString text.
            viewModel.StartTime = GetCompareDateTime(planResult1.StartTime, planResult2.StartTime, TimePrecision);
            if (viewModel.StartTime.Contains("->")) { isChange = true; viewModel.ChangeItem += "StartTime;"; }
            viewModel.EndTime = GetCompareDateTime(planResult1.EndTime, planResult2.EndTime, TimePrecision);
            if (viewModel.EndTime.Contains("->")) { isChange = true; viewModel.ChangeItem += "EndTime;"; }
            viewModel.RawMaterialDate = planResult1.RawMaterialDate.ToString() == planResult2.RawMaterialDate.ToString() ? planResult1.RawMaterialDate.ToString() : planResult1.RawMaterialDate.ToString() + "->" + planResult2.RawMaterialDate.ToString();
            if (viewModel.RawMaterialDate.Contains("->")) { isChange = true; viewModel.ChangeItem += "RawMaterialDate;"; }
            viewModel.RequireDelivery = GetCompareDateTime(planResult1.RequireDelivery, planResult2.RequireDelivery, TimePrecision);
            if (viewModel.RequireDelivery.Contains("->")) { isChange = true; viewModel.ChangeItem += "RequireDelivery;"; }
            viewModel.ResourceCode = planResult1.ResourceCode == planResult2.ResourceCode ? planResult1.ResourceCode : planResult1.ResourceCode + "->" + planResult2.ResourceCode;
            if (viewModel.ResourceCode.Contains("->")) { isChange = true; viewModel.ChangeItem += "ResourceCode;"; }
            viewModel.Status = planResult1.Status == planResult2.Status ? planResult1.Status.ToLabel() : planResult1.Status.ToLabel() + "->" +  planResult2.Status.ToLabel();
            if (viewModel.Status.Contains("->")) { isChange = true; viewModel.ChangeItem += "Status;"; }
            viewModel.TransferBatch = planResult1.TransferBatch == planResult2.TransferBatch ? planResult1.TransferBatch.ToString() : planResult1.TransferBatch.ToString() + "->" + planResult2.TransferBatch.ToString();
            if (viewModel.TransferBatch.Contains("->")) { isChange = true; viewModel.ChangeItem += "TransferBatch;"; }
            viewModel.TransportTime = planResult1.TransportTime == planResult2.TransportTime ? planResult1.TransportTime.ToString() : planResult1.TransportTime.ToString() + "->" + planResult2.TransportTime.ToString();
            if (viewModel.TransportTime.Contains("->")) { isChange = true; viewModel.ChangeItem += "TransportTime;"; }
            // ChangeType is set to the localized "modified" label only when at least one field
            // differs; otherwise it keeps its default from the constructor.
            if(isChange)
            {
                viewModel.ChangeType = "修改".L10N();
            }

            return viewModel;
        }

        //获取时间对比描述,如时间信息相同，截取 无变化的描述
        private string GetCompareDateTime(DateTime Time1 , DateTime Time2 , TimePrecisionType timePrecision)
        {
            // Both times are formatted at the same precision, and the two strings are then
            // compared. At minute precision, 08:30:10 and 08:30:50 both read "…08:30" and give no
            // change, while 08:30 and 08:31 yield "…08:30->…08:31".
            var Time1Percision = GetDateTimePrecision(Time1, timePrecision);
            var Time2Percision = GetDateTimePrecision(Time2, timePrecision);
            string strTime = Time1Percision == Time2Percision ? Time1Percision : Time1Percision + "->" + Time2Percision;
            return strTime;
        }
        //获取时间精度
        private string GetDateTimePrecision(DateTime Time ,TimePrecisionType timePrecision)    
        {
            string DateTimeString = "";
            // A precision not listed here leaves both strings empty, so the two times always
            // compare as equal.
            switch (timePrecision)
            {
                case TimePrecisionType.Second:
                    DateTimeString = Time.ToLongFormat1();
                    break;
                case TimePrecisionType.Minute:
                    DateTimeString = Time.ToString("yyyy/MM/dd HH:mm");
                    break;
                case TimePrecisionType.Hour:
                    DateTimeString = Time.ToString("yyyy/MM/dd HH");
                    break;
                case TimePrecisionType.Day:
                    DateTimeString = Time.ToShortFormat1();
                    break;
            }
            return DateTimeString;
        }
       
    }
}
