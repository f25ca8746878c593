/*
 * Serves the optimization stage of an MSR FMEA element: it builds the layout view model, lists
 * optimizations by failure node, feeds Pareto and matrix charts, and finishes the element.
 * Finishing runs in a fixed order. Stored optimizations and measures are merged into the element.
 * The merged data goes through a chain of validators that collect one message line per missing
 * field. The element, its children, its FmeaElement and the Optimize stage plan are then saved
 * inside one transaction scope. After that scope, every measure is copied, together with its
 * failure chain and risk data, into experience records. Chart requests are delegated to a
 * separately injected OptimizationElementService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.FMEA.Experiences;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.RiskAnalysis;
using System.Data;
using CYVIVO.FMEA.Core;

namespace CYVIVO.FMEA.Optimizations
{
    /// <summary>
    /// Derives from OptimizationElementService but also holds a separate injected instance of it,
    /// and the chart methods below call through that instance.
    /// </summary>
    public class MsrFmeaOptimizationService : OptimizationElementService
    {
        /// <summary>
        /// Data access objects are assigned once by the constructor and, being readonly, never
        /// reassigned afterwards.
        /// </summary>
        readonly MsrFmeaElementDao _msrFmeaElementDao;
        readonly MsrFmeaOptimizationDao _msrFmeaOptimizationDao;
        readonly OptimizationElementService _optimizationElementService;
        readonly FmeaExperienceDao _fmeaExperienceDao;
        readonly FmeaElementDao _fmeaElementDao;
        readonly FmeaElementStagePlanDao _fmeaElementStagePlanDao;
        readonly MsrFmeaOptMeasureDao _msrFmeaOptMeasureDao;
        readonly MsrFmeaFunctionDao _msrFmeaFunctionDao;
        readonly MsrFmeaFailureDao _msrFmeaFailureDao;
        readonly MsrFmeaRiskActionDao _msrFmeaRiskActionDao;
        readonly MsrFmeaRiskSeverityDao _msrFmeaRiskSeverityDao;

        /// <summary>
        /// fmeaExpElementDao is handed only to the base constructor and not stored in a field here;
        /// every other parameter maps one to one onto the field of the same type.
        /// </summary>
        public MsrFmeaOptimizationService(
            MsrFmeaElementDao msrFmeaElementDao,
            MsrFmeaOptimizationDao msrFmeaOptimizationDao,
            OptimizationElementService optimizationElementService,
            FmeaExperienceDao fmeaExperienceDao,
            FmeaElementDao fmeaElementDao,
            FmeaElementStagePlanDao fmeaElementStagePlanDao,
            FmeaExpElementDao fmeaExpElementDao,
            MsrFmeaOptMeasureDao msrFmeaOptMeasureDao,
            MsrFmeaFunctionDao msrFmeaFunctionDao,
            MsrFmeaFailureDao msrFmeaFailureDao,
            MsrFmeaRiskActionDao msrFmeaRiskActionDao,
            MsrFmeaRiskSeverityDao msrFmeaRiskSeverityDao)
            :base(fmeaExpElementDao)
        {
            _msrFmeaElementDao = msrFmeaElementDao;
            _msrFmeaOptimizationDao = msrFmeaOptimizationDao;
            _optimizationElementService = optimizationElementService;
            _fmeaExperienceDao = fmeaExperienceDao;
            _fmeaElementDao = fmeaElementDao;
            _fmeaElementStagePlanDao = fmeaElementStagePlanDao;
            _msrFmeaOptMeasureDao = msrFmeaOptMeasureDao;
            _msrFmeaFunctionDao = msrFmeaFunctionDao;
            _msrFmeaFailureDao = msrFmeaFailureDao;
            _msrFmeaRiskActionDao = msrFmeaRiskActionDao;
            _msrFmeaRiskSeverityDao = msrFmeaRiskSeverityDao;
        }


        /// <summary>
        /// Child elements come from GetList with the tree parent id, the element id and a true
        /// flag. Optimizations are filtered by MsrFmeaElementId equal to the element's Id.
        /// </summary>
        public virtual MsrFmeaElementViewModel GetLayoutViewMode(FmeaElementAnalyseBase fel)
        {
            var msrFmeaElementViewModel = new MsrFmeaElementViewModel();
            msrFmeaElementViewModel.MainComponentData = _msrFmeaElementDao.GetList(fel.TreePId, fel.Id, true);
            msrFmeaElementViewModel.OptimizationList = _msrFmeaOptimizationDao.FindMany(c => c.MsrFmeaElementId == fel.Id);
            return msrFmeaElementViewModel;
        }

        /// <summary>
        /// Collects the ids of the failures stored under the selected node, then asks for
        /// optimizations of fmeaId restricted to those failure ids, so a node with no failures
        /// passes an empty id list on.
        /// </summary>
        public virtual EntityList<MsrFmeaOptimization> GetFmeaOptimizationByNode(double fmeaId, double? selecNode)
        {
            EntityList<MsrFmeaFailure> failures = _msrFmeaFailureDao.FindMany(c => c.MsrFmeaElementId == selecNode, null, new EagerLoadOptions().LoadWithViewProperty());
            List<double> failureIds = failures.Select(c => c.Id).ToList();
            return _msrFmeaOptimizationDao.GetListByFauilIds(fmeaId, failureIds);
        }

        /// <summary>
        /// Complete is reached only after validation passes and every save has run, so a
        /// ValidationException or a failed save exits the scope before it is completed.
        /// </summary>
        public virtual void FinishFmea(MsrFmeaElement element)
        {
            using (var tran = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Merging happens before validation so that stored optimizations and measures not
                // yet loaded into the element are validated as well.
                element = CombineOptimizationData(element);
                // Children are read before any save here, and each one later gets its
                // ElementUpdateStatus reset to None.
                var childrenElements = _msrFmeaElementDao.GetList(element.TreePId, element.Id, true);
                string validMsg;
                if (!ValidationOptimizationIntegrity(element, out validMsg))
                {
                    throw new ValidationException(validMsg);
                }
                element.FmeaElement.ElementStatus = FmeaElementStatus.Finish;
                // The finish time comes from the database clock, while the revise time comes from
                // the local clock.
                element.FmeaElement.ActualFinishTime = _fmeaElementDao.GetDbTime();
                element.FmeaElement.ReviseTime = DateTime.Now;
                if (!element.IsFinished)
                {
                    element.IsFinished = true;
                }
                // Only the Optimize stage plan is marked finished, and it is saved separately
                // after the FmeaElement.
                FmeaElementStagePlan stagePlan = element.FmeaElement.StageList.FirstOrDefault(c => c.Stage == FMEAStage.Optimize);
                stagePlan.FmeaStageStatus = FmeaStageStatus.Finish;
                _msrFmeaElementDao.Save(element);
                childrenElements.ForEach(item =>
                {
                    item.ElementUpdateStatus = ElementUpdateStatus.None;
                    _msrFmeaElementDao.Save(item);
                });
                _fmeaElementDao.Save(element.FmeaElement);
                _fmeaElementStagePlanDao.Save(stagePlan);
                tran.Complete();
            }
            //保存后台ts的详细信息
            BuildFmeaExperience(element);
        }

        /// <summary>
        /// Adds each stored optimization that is neither in the in-memory list nor in its
        /// DeletedList, so in-memory edits win and pending deletions are not brought back.
        /// MarkSaved flags the added rows as already persisted. Example: in-memory {1,2}, deleted
        /// {3}, stored {1,3,4} gives only 4 added. Measures are merged the same way per
        /// optimization.
        /// </summary>
        public virtual MsrFmeaElement CombineOptimizationData(MsrFmeaElement element)
        {
            EntityList<MsrFmeaOptimization> OptimizationList = _msrFmeaOptimizationDao.GetListByFmeaId(element.Id);
            EntityList<MsrFmeaOptMeasure> measureList = _msrFmeaOptMeasureDao.GetListByFmeaId(element.Id);
            if (OptimizationList.IsNotEmpty())
            {
                //优化
                OptimizationList.ForEach(srcOptimization =>
                {
                    // In-memory rows are compared by Id, and deleted rows by GetId cast to double.
                    if (!element.OptimizationList.Any(x => x.Id == srcOptimization.Id) && !element.OptimizationList.DeletedList.Any(x => (double)x.GetId() == srcOptimization.Id))
                    {
                        element.OptimizationList.Add(srcOptimization);
                        srcOptimization.MarkSaved();
                    }
                });
            }
            // Runs over the merged list, so optimizations added just above also receive their
            // stored measures, matched by OptimizationId.
            element.OptimizationList.ForEach(optimization =>
            {
                var childrenMeasure = measureList.ToList().FindAll(c => c.OptimizationId == optimization.Id);
                if (childrenMeasure.IsNotEmpty())
                    childrenMeasure.ForEach(srcMeasure =>
                    {
                        if (!optimization.MeasureList.Any(x => x.Id == srcMeasure.Id) && !optimization.MeasureList.DeletedList.Any(x => (double)x.GetId() == srcMeasure.Id))
                        {
                            optimization.MeasureList.Add(srcMeasure);
                            srcMeasure.MarkSaved();
                        }
                    });
            });
            return element;
        }

        /// <summary>
        /// Any optimization whose AP is High or Middle must have at least one measure. Any
        /// optimization that has measures gets its own fields and its measures' fields checked. An
        /// optimization with no measures and any other AP passes. Messages are joined line by line,
        /// and the method returns true only when none were produced.
        /// </summary>
        public virtual bool ValidationOptimizationIntegrity(MsrFmeaElement element, out string errorMsg)
        {
            errorMsg = string.Empty;
            StringBuilder builder = new StringBuilder();
            if (element.OptimizationList.IsNotEmpty())
            {
                foreach (MsrFmeaOptimization optimization in element.OptimizationList)
                {
                    // A null ApLevel is neither High nor Middle and falls to the else branch.
                    if (optimization.ApLevel == Standards.ApStandards.ApLevel.High || optimization.ApLevel == Standards.ApStandards.ApLevel.Middle)
                    {
                        //必须输入优化措施
                        if (optimization.MeasureList.IsNotEmpty())
                        {
                            string msg = string.Empty;
                            if (!ValidationOptimizationAndMeasure(optimization, out msg))
                            {
                                builder.Append(msg);
                                builder.AppendLine();
                            }
                        }
                        else
                        {
                            // The message names the failure through GetFailureReason and states
                            // that measures are required when AP is H or M.
                            builder.Append("[{0}]的Ap为H或M时，优化措施不能为空".L10nFormat(GetFailureReason(optimization)));
                            builder.AppendLine();
                        }
                    }
                    else
                    {
                        if (optimization.MeasureList.IsNotEmpty())
                        {
                            string msg = string.Empty;
                            if (!ValidationOptimizationAndMeasure(optimization, out msg))
                            {
                                builder.Append(msg);
                                builder.AppendLine();
                            }
                        }
                    }
                }
            }
            errorMsg = builder.ToString();
            // errorMsg is always assigned, and it is empty exactly when validation succeeds.
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// Labels an optimization in messages: its own FailureReason text when present, otherwise
        /// the Description of its linked Failure.
        /// </summary>
        string GetFailureReason(MsrFmeaOptimization optimization)
        {
            if (optimization.FailureReason.IsNullOrEmpty())
            {
                return optimization.Failure.Description;
            }
            else
            {
                return optimization.FailureReason;
            }
        }

        /// <summary>
        /// Both checks always run, so one returned message can hold optimization-field lines
        /// followed by measure-field lines.
        /// </summary>
        bool ValidationOptimizationAndMeasure(MsrFmeaOptimization optimization, out string msg)
        {
            //验证优化
            StringBuilder messageBuilder = new StringBuilder();
            string optimizationMsg = string.Empty;
            if (!ValidationOptimizationRequire(optimization, out optimizationMsg))
            {
                messageBuilder.Append(optimizationMsg);
                messageBuilder.AppendLine();
            }

            //验证措施
            string measureMsg = string.Empty;
            if (!ValidationMeasureRequire(optimization, out measureMsg))
            {
                messageBuilder.Append(measureMsg);
                messageBuilder.AppendLine();
            }

            msg = messageBuilder.ToString();
            return msg == string.Empty;

        }

        /// <summary>
        /// 验证优化措施表数据
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ValidationMeasureRequire(MsrFmeaOptimization optimization, out string msg)
        {
            // Every measure is checked for prevent measure, detect measure, liable person and
            // planned finish time. Each gap adds a line naming the optimization's failure, so two
            // measures missing the same field give two identical lines.
            StringBuilder builder = new StringBuilder();
            foreach (MsrFmeaOptMeasure measure in optimization.MeasureList)
            {
                if (measure.PreventMeasure.IsNullOrEmpty())
                {
                    builder.Append("[{0}]的优化措施的[预防措施]不能为空".L10nFormat(GetFailureReason(optimization)));
                    builder.AppendLine();
                }
                if (measure.DetectMeasure.IsNullOrEmpty())
                {
                    builder.Append("[{0}]的优化措施的[探测措施]不能为空".L10nFormat(GetFailureReason(optimization)));
                    builder.AppendLine();
                }
                if (!measure.LiablePersonId.HasValue)
                {
                    builder.Append("[{0}]的优化措施的[责任人]不能为空".L10nFormat(GetFailureReason(optimization)));
                    builder.AppendLine();
                }
                if (!measure.PlanFinishTime.HasValue)
                {
                    builder.Append("[{0}]的优化措施的[计划完成时间]不能为空".L10nFormat(GetFailureReason(optimization)));
                    builder.AppendLine();
                }
            }
            msg = builder.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// 验证优化表数据
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ValidationOptimizationRequire(MsrFmeaOptimization optimization, out string msg)
        {
            // The re-assessed severity, occurrence, detection and post-optimization AP are all
            // required, and each missing one adds its own line.
            StringBuilder builder = new StringBuilder();

            if (!optimization.Severity.HasValue)
            {
                builder.Append("[{0}]的[严重度S（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                builder.AppendLine();
            }
            if (!optimization.Occurance.HasValue)
            {
                builder.Append("[{0}]的[发生度O（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                builder.AppendLine();
            }
            if (!optimization.Detection.HasValue)
            {
                builder.Append("[{0}]的[探测度D（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                builder.AppendLine();
            }
            if (!optimization.ApLevel.HasValue)
            {
                builder.Append("[{0}]的[优化后AP]不能为空".L10nFormat(GetFailureReason(optimization)));
                builder.AppendLine();
            }

            msg = builder.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// Finds the experience for the element's range plan or creates one from that plan. A new
        /// one is only given an id here and is saved at the end. An existing one has an empty
        /// ItemName backfilled, is marked Modified and saved at once through RepositoryFactory,
        /// then saved again at the end.
        /// </summary>
        private void BuildFmeaExperience(MsrFmeaElement element)
        {
            FmeaExperience fmeaExperience = _fmeaExperienceDao.GetFmeaExperienceByFmeaRangePlanId(element.FmeaRangePlanId);
            if (fmeaExperience == null)
            {
                var rangePlan = element.FmeaRangePlan;                //取分析计划
                // Creating a new experience needs the range plan, so a missing plan throws instead
                // of producing a record without item and standard data.
                if (rangePlan == null) throw new EntityNotFoundException(typeof(FmeaRangePlan), element.FmeaRangePlanId);
                fmeaExperience = new FmeaExperience
                {
                    FmeaRangePlanId = element.FmeaRangePlanId,
                    ItemId = rangePlan.ItemId,
                    ItemName = rangePlan.Item?.Name,
                    FmeaType = FmeaType.MSR,
                    FmeaStandardName = rangePlan?.FmeaStandard?.Name,
                    SecurityLevel = rangePlan.SecurityLevel,
                    ResponsiblePersonName = rangePlan.ResponsiblePerson.Name
                };
                // The id is generated now because SetExpDetail copies fmeaExperience.Id into each
                // new experience element.
                fmeaExperience.GenerateId();
            }
            else
            {
                if (fmeaExperience.ItemName.IsNullOrEmpty()) fmeaExperience.ItemName = element?.FmeaRangePlan?.Item?.Name;
                fmeaExperience.PersistenceStatus = PersistenceStatus.Modified;
                RepositoryFactory.Save(fmeaExperience);
            }

            // Shared across all SetExpDetail calls so that measures whose failures lie under the
            // same parent, focus and child element names collect into one experience element.
            List<FmeaExpElement> fmeaExpElements = new List<FmeaExpElement>();

            // Flattens the measures of the in-memory optimizations, which FinishFmea has already
            // merged with stored data.
            List<MsrFmeaOptMeasure> measureList = new List<MsrFmeaOptMeasure>();
            element.OptimizationList.ForEach(optimization =>
            {
                measureList.AddRange(optimization.MeasureList);
            });
            // Lookup lists are loaded once. Elements, functions and failures cover the whole range
            // plan. Optimizations and severities cover only this element, and risk actions are
            // loaded for those severities. SetExpDetail then resolves each measure by searching
            // these lists in memory rather than querying per measure.
            List<MsrFmeaElement> dataBaseFmeaElementList = _msrFmeaElementDao.FindMany(c => c.FmeaRangePlanId == element.FmeaRangePlanId).ToList();
            List<double> fmeaElementIds = dataBaseFmeaElementList?.Select(c => c.Id)?.ToList();
            List<MsrFmeaFunction> dataBaseFunctionList = _msrFmeaFunctionDao.FindMany(c => fmeaElementIds.Contains(c.MsrFmeaElementId)).ToList();
            List<MsrFmeaFailure> dataBaseFailureList = _msrFmeaFailureDao.FindMany(c => fmeaElementIds.Contains(c.MsrFmeaElementId)).ToList();
            List<MsrFmeaOptimization> dataBaseOptimizationList = _msrFmeaOptimizationDao.FindMany(c => c.MsrFmeaElementId == element.Id).ToList();
            List<MsrFmeaRiskSeverity> dataBaseFmeaRiskSeverityList = _msrFmeaRiskSeverityDao.FindMany(c => c.FmeaElementId == element.Id).ToList();
            List<double> fmeaRiskSeverityIds = dataBaseFmeaRiskSeverityList?.Select(c => c.Id).ToList();
            List<MsrFmeaRiskAction> dataBaseFmeaRiskActionList = null;
            // Risk actions are queried only when the severity id list is non-null.
            if (fmeaRiskSeverityIds != null) dataBaseFmeaRiskActionList = _msrFmeaRiskActionDao.FindMany(c => fmeaRiskSeverityIds.Contains(c.SeverityId)).ToList();
            // With no measures the experience is still saved, along with an empty
            // experience-element list.
            if (measureList.IsNotEmpty())
            {
                measureList.ForEach(measure =>
                {
                    SetExpDetail(measure, fmeaExperience, fmeaExpElements, dataBaseFmeaElementList,
                        dataBaseFunctionList, dataBaseFailureList, dataBaseOptimizationList, dataBaseFmeaRiskSeverityList, dataBaseFmeaRiskActionList);
                });
            }
            _fmeaExperienceDao.Save(fmeaExperience);
            _fmeaExpElementDao.Save(fmeaExpElements.AsEntityList());
        }

        /// <summary>
        /// Walks from the measure to its optimization, to that optimization's failure (child
        /// level), to the parent failure of that (focus level) and to its parent (parent level),
        /// taking the function and element of each level. The risk action is matched by the child
        /// failure id, and the severity by the action's SeverityId. One detail row is appended to
        /// the experience element found or created for the three element names.
        /// </summary>
        private void SetExpDetail(MsrFmeaOptMeasure measure,
            FmeaExperience fmeaExperience, List<FmeaExpElement> fmeaExpElements,
            List<MsrFmeaElement> dataBaseFmeaElementList,
            List<MsrFmeaFunction> dataBaseFunctionList,
            List<MsrFmeaFailure> dataBaseFailureList,
            List<MsrFmeaOptimization> dataBaseOptimizationList,
            List<MsrFmeaRiskSeverity> dataBaseFmeaRiskSeverityList,
            List<MsrFmeaRiskAction> dataBaseFmeaRiskActionList)
        {
            var optimization = dataBaseOptimizationList.FirstOrDefault(c => c.Id == measure.OptimizationId);
            // The variable parentFunction holds the child failure's own function and is written to
            // ChildFunction below, while grandFailureFuntion holds the parent-level function.
            var childrenFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == optimization.FailureId);
            var parentFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == childrenFailure?.FunctionId);
            var riskAcion = dataBaseFmeaRiskActionList.FirstOrDefault(c => c.FailureId == childrenFailure.Id);
            var riskSeverity = dataBaseFmeaRiskSeverityList.FirstOrDefault(c => c.Id == riskAcion?.SeverityId);
            var childrenFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == childrenFailure?.MsrFmeaElementId);
            var focusFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == childrenFailure?.ParentFailureId);
            var focusFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == focusFailure?.FunctionId);
            var focusFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == focusFailure?.MsrFmeaElementId);
            var parentFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == focusFailure?.ParentFailureId);
            var grandFailureFuntion = dataBaseFunctionList.FirstOrDefault(c => c.Id == parentFailure?.FunctionId);
            var parentFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == parentFailure?.MsrFmeaElementId);
            // Matching uses only the three element names within this call's list. Example: two
            // measures whose failures share the same parent, focus and child names end up as two
            // detail rows under one experience element.
            var experienceElement = fmeaExpElements.Find(c =>
            c.ParentElement == parentFmeaElement?.Name && c.FocusElement == focusFmeaElement?.Name && c.ChildElement == childrenFmeaElement?.Name);
            // The version is computed before knowing whether the element already exists in the
            // local list; a failure without a focus element passes a null focus name.
            var version = GetExperienceVeson(fmeaExperience.Id, focusFmeaElement?.Name, parentFmeaElement?.Name);
            // The computed version is applied only when a new experience element is created here.
            if (experienceElement == null)
            {
                experienceElement = new FmeaExpElement();
                experienceElement.GenerateId();
                experienceElement.Version = version;
                experienceElement.FmeaExperienceId = fmeaExperience.Id;
                experienceElement.ParentElement = parentFmeaElement?.Name;
                experienceElement.FocusElement = focusFmeaElement?.Name;
                experienceElement.ChildElement = childrenFmeaElement?.Name;
                fmeaExpElements.Add(experienceElement);
            }

            var FmeaExpElementDetail = new FmeaExpElementDetail();
            FmeaExpElementDetail.FmeaExpElementId = experienceElement.Id;
            FmeaExpElementDetail.ParentFunction = grandFailureFuntion?.Function;
            FmeaExpElementDetail.FocusFunction = focusFunction?.Function;
            FmeaExpElementDetail.ChildFunction = parentFunction?.Function;
            FmeaExpElementDetail.ParentFailure = parentFailure?.Description;
            FmeaExpElementDetail.Severity = riskSeverity?.Severity;
            FmeaExpElementDetail.FocusFailure = focusFailure?.Description;
            FmeaExpElementDetail.ChildFailure = childrenFailure?.Description;
            FmeaExpElementDetail.PreventControl = riskAcion?.PreventControl;
            FmeaExpElementDetail.Occurance = riskAcion?.Occurrency;
            FmeaExpElementDetail.DetectControl = riskAcion?.DetectionControl;
            FmeaExpElementDetail.Detection = riskAcion?.Detection;
            // A missing risk action or a risk action without an AP level records Low; OptApLevel
            // below uses the same default.
            if (riskAcion != null && riskAcion.ApLevel.HasValue) FmeaExpElementDetail.ApLevel = riskAcion.ApLevel.Value; else FmeaExpElementDetail.ApLevel = Standards.ApStandards.ApLevel.Low;
            FmeaExpElementDetail.PreventMeasure = measure.PreventMeasure;
            FmeaExpElementDetail.DetectMeasure = measure.DetectMeasure;
            FmeaExpElementDetail.PlanFinishTime = measure.PlanFinishTime;
            FmeaExpElementDetail.Evidence = optimization?.Evidence;
            FmeaExpElementDetail.ExecuteTime = optimization?.ExecuteTime;
            FmeaExpElementDetail.OptSeverity = optimization?.Severity;
            FmeaExpElementDetail.OptOccurance = optimization?.Occurance;
            FmeaExpElementDetail.OptDetection = optimization?.Detection;
            if (optimization != null && optimization.ApLevel.HasValue) FmeaExpElementDetail.OptApLevel = optimization.ApLevel.Value; else FmeaExpElementDetail.OptApLevel = Standards.ApStandards.ApLevel.Low;
            FmeaExpElementDetail.Remark = optimization?.Remark;
            // Relies on a liable person being present. FinishFmea's validation requires one on
            // every measure before this method is reached.
            FmeaExpElementDetail.LiablePersonId = measure.LiablePersonId.Value;
            FmeaExpElementDetail.MeasureStatus = measure.MeasureStatus;
            experienceElement.DetailList.Add(FmeaExpElementDetail);
        }

        /// <summary>
        /// The optimizations are copied into an EntityList of the base type OptimizationCore
        /// because GetPareto takes that type.
        /// </summary>
        public virtual ParetoChartViewModel GetFmeaParetoStore(double fmeaId)
        {
            EntityList<MsrFmeaOptimization> list = _msrFmeaOptimizationDao.GetListByFmeaId(fmeaId);
            EntityList<OptimizationCore> optimizationList = new EntityList<OptimizationCore>();
            optimizationList.AddRange(list);
            return _optimizationElementService.GetPareto(optimizationList);
        }

        /// <summary>
        /// Resolves the element by id; an unknown id or an element with no optimizations yields an
        /// empty list. matrixType is passed through without being read here.
        /// </summary>
        public virtual List<MatrixChartViewModel> GetMatrixStore(double fmeaElementId, string matrixType)
        {
            List<MatrixChartViewModel> matrixChartViewModelLi = new List<MatrixChartViewModel>();
            MsrFmeaElement msrFmeaElement = _msrFmeaElementDao.GetMsrFmeaElement(fmeaElementId);
            if (msrFmeaElement == null) return matrixChartViewModelLi;
            EntityList<MsrFmeaOptimization> optimizationList = _msrFmeaOptimizationDao.GetListByFmeaId(msrFmeaElement.Id);
            if (optimizationList.IsNotEmpty())
            {
                // The empty list is passed in and then replaced by the list the delegated service
                // returns.
                matrixChartViewModelLi = _optimizationElementService.CreateMatrixChartViewModel(optimizationList.AsEntityList<OptimizationCore>(), matrixChartViewModelLi, matrixType);
            }
            return matrixChartViewModelLi;
        }
    }
}
