/*
 * Finishes the optimization stage of a process FMEA element and supplies the data for its
 * optimization screens. FinishFmea runs the main path inside one transaction scope:
 * CombineOptimizationData merges stored optimizations and measures into the edited element, and
 * ValidationOptimizationIntegrity collects every missing field into one message and throws. The
 * element, its stage plan and its sibling rows are then saved, and BuildFmeaExperience copies each
 * measure into experience rows grouped by a parent, focus and child element chain. Validation has
 * to run before BuildFmeaExperience, because SetExpDetail reads LiablePersonId.Value on every
 * measure. The other public methods read optimizations by element or by failure and pass them to
 * the injected OptimizationElementService to build Pareto and matrix charts.
 */
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.Experiences;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.QualityControlPlans;
using CYVIVO.FMEA.RiskAnalysis;
using CYVIVO.FMEA.Standards.ApStandards;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.Optimizations
{
    public class ProcessFmeaOptimizationService : OptimizationElementService
    {
        private readonly ProcessFmeaElementDao _processFmeaElementDao;
        private readonly ProcessFmeaOptimizationDao _processFmeaOptimizationDao;
        /// <summary>
        /// An injected OptimizationElementService instance, separate from this object's own base
        /// class, that builds the Pareto and matrix chart data.
        /// </summary>
        private readonly OptimizationElementService _optimizationElementService;
        private readonly QualityControlPlanService _qualityControlPlanService;
        private readonly FmeaExperienceDao _fmeaExperienceDao;
        private readonly FmeaElementDao _fmeaElementDao;
        /// <summary>
        /// Holds the stage plans that FinishFmea saves after it marks their Optimize stage as
        /// finished.
        /// </summary>
        private readonly FmeaElementStagePlanDao _fmeaElementStagePlanDao;
        /// <summary>
        ///     优化措施
        /// </summary>
        private readonly ProcessFmeaOptMeasureDao _processFmeaOptMeasureDao;
        /// <summary>
        ///     过程项目/要素功能
        /// </summary>
        private readonly ProcessFmeaFunctionDao _processFmeaFunctionDao;
        /// <summary>
        ///     过程项目/要素失效
        /// </summary>
        private readonly ProcessFmeaFailureDao _processFmeaFailureDao;
        /// <summary>
        ///     过程项目/要素失效措施
        /// </summary>
        private readonly ProcessFmeaRiskActionDao _processFmeaRiskActionDao;
        /// <summary>
        ///     过程项目要素失效风险
        /// </summary>
        private readonly ProcessFmeaRiskSeverityDao _processFmeaRiskSeverityDao;

        /// <summary>
        /// Only fmeaExpElementDao goes to the base constructor and is not stored here;
        /// BuildFmeaExperience saves through _fmeaExpElementDao, which is not a field of this
        /// class.
        /// </summary>
        public ProcessFmeaOptimizationService(ProcessFmeaElementDao processFmeaElementDao,
    ProcessFmeaOptimizationDao processFmeaOptimizationDao,
    OptimizationElementService optimizationElementService,
    QualityControlPlanService qualityControlPlanService,
    FmeaExperienceDao fmeaExperienceDao,
    FmeaElementDao fmeaElementDao,
    FmeaElementStagePlanDao fmeaElementStagePlanDao,
    FmeaExpElementDao fmeaExpElementDao,
    ProcessFmeaOptMeasureDao processFmeaOptMeasureDao,
    ProcessFmeaFunctionDao processFmeaFunctionDao,
    ProcessFmeaFailureDao processFmeaFailureDao,
    ProcessFmeaRiskActionDao processFmeaRiskActionDao,
    ProcessFmeaRiskSeverityDao processFmeaRiskSeverityDao)
    : base(fmeaExpElementDao) 
        {
            this._processFmeaElementDao = processFmeaElementDao;
            this._processFmeaOptimizationDao = processFmeaOptimizationDao;
            this._optimizationElementService = optimizationElementService;
            this._qualityControlPlanService = qualityControlPlanService;
            this._fmeaExperienceDao = fmeaExperienceDao;
            this._fmeaElementDao = fmeaElementDao;
            this._fmeaElementStagePlanDao = fmeaElementStagePlanDao;
            this._processFmeaOptMeasureDao = processFmeaOptMeasureDao;
            this._processFmeaFunctionDao = processFmeaFunctionDao;
            this._processFmeaFailureDao = processFmeaFailureDao;
            this._processFmeaRiskActionDao = processFmeaRiskActionDao;
            this._processFmeaRiskSeverityDao = processFmeaRiskSeverityDao;
        }

        /// <summary>
        ///     根据分析单元实体表格获取优化布局界面模型
        /// </summary>
        /// <param name="fel"></param>
        /// <returns>过程项目/要素优化实体</returns>
        public virtual ProcessFmeaElementViewModel GetLayoutViewMode(FmeaElementAnalyseBase fel)
        {
            var data = new ProcessFmeaElementViewModel();
            // GetList is called with the element's tree parent id and its own id, the same call
            // FinishFmea uses to choose the rows whose edit status it resets.
            data.MainComponentData = _processFmeaElementDao.GetList(fel.TreePId, fel.Id);
            // Optimizations are matched only on ProcessFmeaElementId, so rows that are not yet
            // stored do not appear in OptimizationList.
            data.OptimizationList = _processFmeaOptimizationDao.FindMany(c => c.ProcessFmeaElementId == fel.Id);
            return data;
        }
       

        /// <summary>
        ///     获取节点Fmea失效优化矩阵
        /// </summary>
        /// <param name="fmeaId">FEMA_ID</param>
        /// <param name="selecNode">选中节点ID</param>
        /// <returns>过程项目/要素优化实体</returns>
        public virtual EntityList<ProcessFmeaOptimization> GetFmeaOptimizationByNode(double fmeaId, double? selecNode)
        {
            // Each failure's ProcessFmeaElementId is compared with selecNode, so only failures of
            // the selected element are used; their view properties are loaded eagerly.
            var failureList =
                _processFmeaFailureDao.FindMany(c => c.ProcessFmeaElementId == selecNode,
                    eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            var failureIds = failureList.Select(c => c.Id).ToList();
            // Only the failure ids go on to the lookup, together with fmeaId; the loaded failure
            // entities are not used further.
            return _processFmeaOptimizationDao.GetListByFauilIds(fmeaId, failureIds);
        }

        /// <summary>
        ///     结束过程项目/要素优化
        /// </summary>
        /// <param name="element">过程项目/要素优化</param>
        public virtual void FinishFmea(ProcessFmeaElement element)
        {
            // Complete is called only at the end, so a ValidationException or any other exception
            // leaves the scope uncompleted for all the saves below.
            using (var tranScope = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {
                //合并优化数据
                element = CombineOptimizationData(element);
                //1,判断
                var analyseList = _processFmeaElementDao.GetList(element.TreePId, element.Id);
                // Validation runs after the merge, so stored optimizations and measures missing
                // from the edited element are checked too; every missing field arrives in one
                // multi-line message.
                if (!ValidationOptimizationIntegrity(element, out var msg))
                    throw new ValidationException(msg);
                element.FmeaElement.ElementStatus = FmeaElementStatus.Finish;
                // ActualFinishTime uses the database clock while ReviseTime uses the local clock,
                // so the two values can differ when the clocks disagree.
                element.FmeaElement.ActualFinishTime = _fmeaElementDao.GetDbTime();
                element.FmeaElement.ReviseTime = DateTime.Now;
                if (!element.IsFinished) element.IsFinished = true;
                // The Optimize stage plan is marked finished here but is saved only near the end,
                // after the element and its sibling rows.
                var feptFirstOrDefault = element.FmeaElement.StageList.FirstOrDefault(c => c.Stage == FMEAStage.Optimize);
                feptFirstOrDefault.FmeaStageStatus = FmeaStageStatus.Finish;
                //4,控制计划动态数据同步 断链  
                var fme = _processFmeaElementDao.GetById(element.Id, new EagerLoadOptions().LoadWithViewProperty());
                _qualityControlPlanService.SyncQualityControlPlan(fme);
                _processFmeaElementDao.Save(element);
                //5, 创建Fmea知识天空
                BuildFmeaExperience(element);
                //更新同层所有过程项目/要素的编辑状态
                analyseList.ForEach(item =>
                {
                    // analyseList was read before element was saved, and each of its rows is reset
                    // to None and saved on its own.
                    item.ElementUpdateStatus = ElementUpdateStatus.None;
                    _processFmeaElementDao.Save(item);
                });
                // The FmeaElement record and the stage plan are saved through their own DAOs,
                // separately from the process element.
                _fmeaElementDao.Save(element.FmeaElement);
                _fmeaElementStagePlanDao.Save(feptFirstOrDefault);
                tranScope.Complete();
            }
        }

        /// <summary>
        ///     合并优化数据
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual ProcessFmeaElement CombineOptimizationData(ProcessFmeaElement element)
        {
            // Both lists are read by the process element's id, so measures of all its stored
            // optimizations arrive together and are split per optimization below.
            var optList = _processFmeaOptimizationDao.GetListByFmeaId(element.Id);
            var measureList = _processFmeaOptMeasureDao.GetListByFmeaId(element.Id);

            //合并优化集合
            //优化矩阵面板上显示所有失效优化项
            //跳转优化表格,优化矩阵上的优化项数据可能在优化表格集合中
            //优化矩阵上的优化项不在优化表格数据中,运行合并,否则优化表格上会多出数据
            if (optList.IsNotEmpty())
            {
                optList.ForEach(srcOptimization =>
                {
                    {
                        // A stored optimization is added only when no in-memory item and no
                        // deleted item has its id, so items the user deleted are not restored.
                        // Example: in-memory ids 1 and 2, deleted id 3, stored ids 1, 3 and 4:
                        // only 4 is added.
                        if (
                            element.OptimizationList.All(x => x.Id != srcOptimization.Id) &&
                            element.OptimizationList.DeletedList.All(x => (double)x.GetId() != srcOptimization.Id))
                        {
                            element.OptimizationList.Add(srcOptimization);
                            srcOptimization.MarkSaved();
                        }
                    }
                });
            }

            //合并优化措施集合
            element.OptimizationList.ForEach(optimization =>
            {
                // Runs for every optimization, including those just merged; ToList makes a new
                // copy of all measures on each pass, and FindAll keeps those whose OptimizationId
                // matches.
                var measureListTmp = measureList.ToList().FindAll
                    (c => c.OptimizationId == optimization.Id);
                if (measureListTmp.IsNotEmpty())
                    measureListTmp.ForEach(srcMeasure =>
                    {
                        {
                            // The same rule as for optimizations: a stored measure is skipped when
                            // the optimization already holds it or has it in its deleted list.
                            if (
                                optimization.MeasureList.All(x => x.Id != srcMeasure.Id) &&
                                optimization.MeasureList.DeletedList.All(x => (double)x.GetId() != srcMeasure.Id))
                            {
                                optimization.MeasureList.Add(srcMeasure);
                                srcMeasure.MarkSaved();
                            }
                        }
                    });
            });
            // The instance that was passed in is returned, changed in place.
            return element;
        }

        /// <summary>
        ///     验证优化完整性
        /// </summary>
        /// <param name="element"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public virtual bool ValidationOptimizationIntegrity(ProcessFmeaElement element, out string errorMsg)
        {
            errorMsg = string.Empty;
            var sb = new System.Text.StringBuilder();
            if (element.OptimizationList.IsNotEmpty())
            {
                // AP High or Middle needs at least one measure, and then the re-rated fields and
                // every measure are checked; any other AP, including none, is checked only when it
                // has measures. Example: a Low optimization without measures adds nothing, while a
                // Middle one without measures adds the empty-measure line.
                foreach (var optimization in element.OptimizationList)
                {
                    //优化措施
                    if (optimization.ApLevel == ApLevel.High || optimization.ApLevel == ApLevel.Middle)
                    {
                        if (optimization.MeasureList.IsNotEmpty())
                        {
                            var tmpMsg = string.Empty;
                            if (!ValidationOptimizationAndMeasure(optimization, out tmpMsg))
                            {
                                sb.Append(tmpMsg);
                                sb.AppendLine();
                            }
                        }
                        else
                        {
                            sb.Append("[{0}]的Ap为H或M时，优化措施不能为空".L10nFormat(GetFailureReason(optimization)));
                            sb.AppendLine();
                        }
                    }
                    else
                    {
                        if (optimization.MeasureList.IsNotEmpty())
                        {
                            var tmpMsg = string.Empty;
                            if (!ValidationOptimizationAndMeasure(optimization, out tmpMsg))
                            {
                                sb.Append(tmpMsg);
                                sb.AppendLine();
                            }
                        }
                    }
                }
            }
            errorMsg = sb.ToString();

            // The element is valid only when no line was appended, so an element with no
            // optimizations is valid.
            return errorMsg == string.Empty;
        }

        private string GetFailureReason(ProcessFmeaOptimization optimization)
        {
            // The message label is FailureReason when it is set and otherwise the description of
            // the linked failure.
            return optimization.FailureReason.IsNullOrEmpty()
            ? optimization.Failure.Description
            : optimization.FailureReason;
        }

        /// <summary>
        ///     验证优化措施
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ValidationOptimizationAndMeasure(ProcessFmeaOptimization optimization, out string msg)
        {
            // The re-rated fields and the measure fields are checked independently, so one call
            // can report problems from both.
            var sb = new System.Text.StringBuilder();
            //优化措施
            var tmpMsgOptimization = string.Empty;
            if (!ValidationOptimizationRequire(optimization, out tmpMsgOptimization))
            {
                sb.Append(tmpMsgOptimization);
                sb.AppendLine();
            }

            //优化措施
            var tmpMsgMeasure = string.Empty;
            if (!ValidationMeasureRequire(optimization, out tmpMsgMeasure))
            {
                sb.Append(tmpMsgMeasure);
                sb.AppendLine();
            }
            msg = sb.ToString();

            return msg == string.Empty;
        }

        /// <summary>
        ///     验证优化措施必填项
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ValidationMeasureRequire(ProcessFmeaOptimization optimization, out string msg)
        {
            var sb = new System.Text.StringBuilder();

            // Each measure is checked for four fields, and each gap adds its own line labelled
            // with the optimization's failure reason. Two measures that both lack a responsible
            // person therefore give two identical lines.
            foreach (var measure in optimization.MeasureList)
            {
                if (measure.PreventMeasure.IsNullOrEmpty())
                {
                    sb.Append("[{0}]的优化措施的[预防措施]不能为空".L10nFormat(GetFailureReason(optimization)));
                    sb.AppendLine();
                }
                if (measure.DetectMeasure.IsNullOrEmpty())
                {
                    sb.Append("[{0}]的优化措施的[探测措施]不能为空".L10nFormat(GetFailureReason(optimization)));
                    sb.AppendLine();
                }
                // For measures of a finished element, this check guarantees the
                // LiablePersonId.Value that SetExpDetail reads later.
                if (!measure.LiablePersonId.HasValue)
                {
                    sb.Append("[{0}]的优化措施的[责任人]不能为空".L10nFormat(GetFailureReason(optimization)));
                    sb.AppendLine();
                }
                if (!measure.PlanFinishTime.HasValue)
                {
                    sb.Append("[{0}]的优化措施的[计划完成时间]不能为空".L10nFormat(GetFailureReason(optimization)));
                    sb.AppendLine();
                }
            }
            msg = sb.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        ///     验证优化措施必填项
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ValidationOptimizationRequire(ProcessFmeaOptimization optimization, out string msg)
        {
            var sb = new System.Text.StringBuilder();
            // The re-rated severity, occurrence, detection and AP each need a value. For AP High
            // or Middle the AP check always passes, because the caller has already matched that
            // AP.
            if (!optimization.Severity.HasValue)
            {
                sb.Append("[{0}]的[严重度S（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                sb.AppendLine();
            }
            if (!optimization.Occurance.HasValue)
            {
                sb.Append("[{0}]的[发生度O（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                sb.AppendLine();
            }
            if (!optimization.Detection.HasValue)
            {
                sb.Append("[{0}]的[探测度D（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                sb.AppendLine();
            }
            if (!optimization.ApLevel.HasValue)
            {
                sb.Append("[{0}]的[优化后AP]不能为空".L10nFormat(GetFailureReason(optimization)));
                sb.AppendLine();
            }
            msg = sb.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// Finds or creates the experience record of the element's range plan. It loads the range
        /// plan's elements, functions and failures, plus this element's optimizations, risk
        /// severities and risk actions. SetExpDetail then turns each measure into one detail row
        /// before everything is saved.
        /// </summary>
        private void BuildFmeaExperience(ProcessFmeaElement element)
        {
            //当前过程项目/要素
            var fmeaExperience = _fmeaExperienceDao.GetFmeaExperienceByFmeaRangePlanId(element.FmeaRangePlanId);
            //根据范围Id获取失效优化知识历史
            if (fmeaExperience == null)
            {
                // A new record needs the range plan; without one the method throws before anything
                // here is saved.
                var fmeaRangePlan = element.FmeaRangePlan;
                if (fmeaRangePlan == null)
                    throw new EntityNotFoundException(typeof(FmeaRangePlan), element.FmeaRangePlanId);                
                // Values are copied from the range plan only when the record is created; a later
                // call fills in only ItemName, and only when it is empty.
                fmeaExperience = new FmeaExperience
                {
                    FmeaRangePlanId = element.FmeaRangePlanId,
                    ItemId = fmeaRangePlan.ItemId,
                    ItemName = fmeaRangePlan.Item?.Name,
                    FmeaType = Standards.FmeaType.PFMEA,
                    FmeaStandardName = fmeaRangePlan?.FmeaStandard?.Name,                   
                    SecurityLevel = fmeaRangePlan.SecurityLevel,
                    ResponsiblePersonName = fmeaRangePlan.ResponsiblePerson.Name
                };
                // The id is generated now so that SetExpDetail can set FmeaExperienceId on new
                // experience elements before the record is saved.
                fmeaExperience.GenerateId();
            }
            else
            {
                if (fmeaExperience.ItemName.IsNullOrEmpty())
                    fmeaExperience.ItemName = element?.FmeaRangePlan?.Item?.Name;
                // An existing record is flagged Modified so that the Save below treats it as
                // changed.
                fmeaExperience.PersistenceStatus = PersistenceStatus.Modified;
            }

            //根据过程项目/要素1=N2>n(根据优化措施的条数)矩阵数据初始化
            var fmeaExpElements = new List<FmeaExpElement>();

            //所有的过程优化措施
            var measureList = new List<ProcessFmeaOptMeasure>();

            //所有的优化措施的优化
            element.OptimizationList.ForEach(optimization =>
            {
                // Measures come from the in-memory optimizations, which CombineOptimizationData
                // has already merged with the stored ones.
                measureList.AddRange(optimization.MeasureList);
            });

            //数据库中过程项目/要素
            var dataBaseFmeaElementList = _processFmeaElementDao.FindMany(c =>
                 c.FmeaRangePlanId == element.FmeaRangePlanId).ToList();
            //过程项目/要素ids
            var fmeaElementIds = dataBaseFmeaElementList?.Select(c => c.Id).ToList();
            //依照过程项目/要素功能Id递归查询
            var dataBaseFunctionList =
                _processFmeaFunctionDao.FindMany(c => fmeaElementIds.Contains(c.ProcessFmeaElementId)).ToList();
            //依照过程项目/要素功能Id查询最近的过程项目/要素失效
            var dataBaseFailureList =
                _processFmeaFailureDao.FindMany(c => fmeaElementIds.Contains(c.ProcessFmeaElementId)).ToList();
            //优化失效集合           
            var dataBaseOptimizationList =
                _processFmeaOptimizationDao.FindMany(c => c.ProcessFmeaElementId == element.Id).ToList();

            // Severities, and through them the risk actions, are limited to this element, while
            // failures and functions cover the whole range plan so that parent failures in other
            // elements can be followed.
            var dataBaseFmeaRiskSeverityList =
                _processFmeaRiskSeverityDao.FindMany(c => c.FmeaElementId == element.Id).ToList();
            //过程项目/要素失效风险的Ids
            var fmeaRiskSeverityIds = dataBaseFmeaRiskSeverityList?.Select(c => c.Id).ToList();
            List<ProcessFmeaRiskAction> dataBaseFmeaRiskActionList = null;
            // The action list is filled from this element's severities, and SetExpDetail searches
            // it by failure id.
            if (fmeaRiskSeverityIds != null) 
                dataBaseFmeaRiskActionList = _processFmeaRiskActionDao.FindMany(c => fmeaRiskSeverityIds.Contains(c.SeverityId))
                 .ToList();


            if (measureList.IsNotEmpty())
            {
                measureList.ForEach(measure =>
                {
                    // fmeaExpElements is shared across the calls, so measures with the same
                    // element chain end up under one experience element.
                    SetExpDetail(measure, fmeaExperience, fmeaExpElements, dataBaseFmeaElementList, dataBaseFunctionList,
                        dataBaseFailureList, dataBaseOptimizationList, dataBaseFmeaRiskSeverityList, dataBaseFmeaRiskActionList);
                });
            }

            _fmeaExperienceDao.Save(fmeaExperience);
            // Only experience elements created in this run are saved; groups from earlier runs are
            // not loaded here, so finishing again creates new groups rather than extending old
            // ones.
            _fmeaExpElementDao.Save(fmeaExpElements.AsEntityList());
        }

        /// <summary>
        /// Resolves one measure into a three-level chain: the failure of its optimization (child),
        /// that failure's parent (focus) and its grandparent (parent), each with its function and
        /// element. Example: failure C with parent B and grandparent A gives ChildElement from C's
        /// element, FocusElement from B's and ParentElement from A's.
        /// </summary>
        private void SetExpDetail(ProcessFmeaOptMeasure measure, FmeaExperience fmeaExperience, List<FmeaExpElement> fmeaExpElements, List<ProcessFmeaElement> dataBaseFmeaElementList,
            List<ProcessFmeaFunction> dataBaseFunctionList, List<ProcessFmeaFailure> dataBaseFailureList, List<ProcessFmeaOptimization> dataBaseOptimizationList, List<ProcessFmeaRiskSeverity> dataBaseFmeaRiskSeverityList, List<ProcessFmeaRiskAction> dataBaseFmeaRiskActionList)
        {
            //显示的过程项目/要素功能
            //选中的过程项目/要素功能
            //过程项目/要素中功能
            //过程项目/要素工艺步骤like（'工序','工步','子步，的上级')优化失效
            var optimization = dataBaseOptimizationList.FirstOrDefault(c => c.Id == measure.OptimizationId);
            var childrenFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == optimization.FailureId);
            var childFmeaFunction =dataBaseFunctionList.FirstOrDefault(c => c.Id == childrenFailure?.FunctionId);

            //获取风险
            var riskAcion = dataBaseFmeaRiskActionList.FirstOrDefault(c => c.FailureId == childrenFailure.Id);
            // The risk action is the first one on the child failure, and the severity is found
            // through that action's SeverityId rather than through the failure.
            var fmeaRiskSeverity = dataBaseFmeaRiskSeverityList.FirstOrDefault(c => c.Id == riskAcion?.SeverityId);
            //取的过程项目/要素中选中节点所在的过程项目/要素
            var childrenFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == childrenFailure?.ProcessFmeaElementId);
            //取的过程项目/要素中上级节点所在的过程项目/要素
            var focusFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == childrenFailure?.ParentFailureId);
            var focusFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == focusFailure?.FunctionId);

            var focusFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == focusFailure?.ProcessFmeaElementId);

            //取的过程项目/要素中上上级节点所在的过程项目/要素
            var parentFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == focusFailure?.ParentFailureId);
            var parentFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == parentFailure?.FunctionId);
            var parentFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == parentFailure?.ProcessFmeaElementId);
            //获取知识天空的过程项目/要素
            var fmeaExpElement = fmeaExpElements.Find(c =>c.ParentElement==parentFmeaElement?.Name &&c.FocusElement ==focusFmeaElement?.Name &&c.ChildElement ==childrenFmeaElement?.Name);
            // A failure without a parent failure has no focus element and passes a null focus name.
            var version = GetExperienceVeson(fmeaExperience.Id, focusFmeaElement?.Name, parentFmeaElement?.Name);
            //过程项目/要素       
            if (fmeaExpElement == null)
            {
                // A group is created only when no element built in this run has the same three
                // names. The version is computed for every measure but stored only on a new group.
                fmeaExpElement = new FmeaExpElement();
                fmeaExpElement.GenerateId();
                fmeaExpElement.Version = version;
                fmeaExpElement.FmeaExperienceId = fmeaExperience.Id;
                fmeaExpElement.ParentElement = parentFmeaElement?.Name;
                fmeaExpElement.FocusElement = focusFmeaElement?.Name;
                fmeaExpElement.ChildElement = childrenFmeaElement?.Name;
                fmeaExpElements.Add(fmeaExpElement);
            }
            // Each measure adds exactly one detail row. Original ratings come from the risk action
            // and the severity, re-ratings come from the optimization, and a missing AP on either
            // side is recorded as Low.
            var detail = new FmeaExpElementDetail
            {
                FmeaExpElementId = fmeaExpElement.Id,
                ParentFunction = parentFunction?.Function,
                FocusFunction = focusFunction?.Function,
                ChildFunction = childFmeaFunction?.Function,
                ParentFailure = parentFailure?.Description,
                Severity = fmeaRiskSeverity?.Severity,
                FocusFailure = focusFailure?.Description,
                ChildFailure = childrenFailure?.Description,
                PreventControl = riskAcion?.PreventControl,
                Occurance = riskAcion?.Occurrency,
                DetectControl = riskAcion?.DetectionControl,
                Detection = riskAcion?.Detection,
                ApLevel = riskAcion?.ApLevel == null ? ApLevel.Low : riskAcion.ApLevel.Value,
                PreventMeasure = measure.PreventMeasure,
                DetectMeasure = measure.DetectMeasure,
                PlanFinishTime = measure.PlanFinishTime,
                Evidence = optimization?.Evidence,
                ExecuteTime = optimization?.ExecuteTime,
                OptSeverity = optimization?.Severity,
                OptOccurance = optimization?.Occurance,
                OptDetection = optimization?.Detection,
                OptApLevel = optimization?.ApLevel == null ? ApLevel.Low : optimization.ApLevel.Value,
                Remark = optimization?.Remark,
                LiablePersonId = measure.LiablePersonId.Value,
                MeasureStatus = measure.MeasureStatus
            };
            fmeaExpElement.DetailList.Add(detail);
        }

        /// <summary>
        ///     处理Fmea帕累托图数据集
        /// </summary>
        /// <param name="fmeaId"></param>
        /// <returns></returns>
        public virtual ParetoChartViewModel GetFmeaParetoStore(double fmeaId)
        {
            // Optimizations are read by the id passed as fmeaId and copied into an EntityList of
            // the base type OptimizationCore, the list type that GetPareto takes.
            var optimizationList = _processFmeaOptimizationDao.GetListByFmeaId(fmeaId);
            // 转换为list
            var entityListTmp = new EntityList<OptimizationCore>();
            entityListTmp.AddRange(optimizationList);
            return _optimizationElementService.GetPareto(entityListTmp);
        }

        /// <summary>
        ///     获取Fmea不同矩阵数据集
        /// </summary>
        /// <param name="fmeaElementId"></param>
        /// <param name="matrixType"></param>
        /// <returns></returns>
        public virtual List<MatrixChartViewModel> GetMatrixStore(double fmeaElementId, string matrixType)
        {
            var data = new List<MatrixChartViewModel>();
            var fmeaElement = _processFmeaElementDao.GetProcessFmeaElement(fmeaElementId);
            // An unknown element id returns an empty list.
            if (fmeaElement == null) return data;
            var optimizationList = _processFmeaOptimizationDao.GetListByFmeaId(fmeaElement.Id);

            // With no optimizations the empty list is returned without calling the chart builder;
            // otherwise the builder receives that list with matrixType, and its result replaces
            // the list.
            if (optimizationList.IsNotEmpty())
            {
                data = _optimizationElementService.CreateMatrixChartViewModel(optimizationList.AsEntityList<OptimizationCore>(), data,
                    matrixType);
            }
            return data;
        }
    }
}
