/*
 * Maintains the risk-analysis stage of a process FMEA: each failure on an element gets a severity
 * row, and each child failure of it gets an action row with occurrence, detection and AP values.
 * SycnFailureToFmeaSeverity rebuilds these rows from the current failures, and CombineData merges
 * stored rows into an incoming element. Submit runs CombineData, then ValidationIntegrity, then
 * BuildOptimizationList, before handing off to the shared element service; Save skips the first
 * three. The chart methods read the same rows to build Pareto and S/O/D matrix data, and
 * StandardUpdate recomputes AP from the element's range plan.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.Standards.ApStandards;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.FMEA.RiskAnalysis
{
    public class ProcessFmeaRiskAnalysisService : DomainService
    {
        /// <summary>
        /// The DAOs give separate access to elements, failures, severity rows and action rows; the
        /// three services hold the shared FMEA logic that this class feeds with process-FMEA
        /// entities.
        /// </summary>
        private readonly ProcessFmeaElementDao _processFmeaElementDao;
        private readonly ProcessFmeaFailureDao processFmeaFailureDao;
        private readonly ProcessFmeaRiskSeverityDao processFmeaRiskSeverityDao;
        private readonly ProcessFmeaRiskActionDao processFmeaRiskActionDao;
        private readonly FmeaRiskAnalysisService fmeaRiskAnalysisService;
        private readonly FmeaBaseElementService _fmeaBaseElementService;
        private readonly FmeaStandardService _fmeaStandardService;

        public ProcessFmeaRiskAnalysisService(ProcessFmeaElementDao processFmeaElementDao,
            ProcessFmeaFailureDao processFmeaFailureDao,
            ProcessFmeaRiskSeverityDao processFmeaRiskSeverityDao,
            ProcessFmeaRiskActionDao processFmeaRiskActionDao,
            FmeaRiskAnalysisService fmeaRiskAnalysisService,
            FmeaBaseElementService fmeaBaseElementService,
            FmeaStandardService fmeaStandardService)
        {
            _processFmeaElementDao = processFmeaElementDao;
            this.processFmeaFailureDao = processFmeaFailureDao;
            this.processFmeaRiskSeverityDao = processFmeaRiskSeverityDao;
            this.processFmeaRiskActionDao = processFmeaRiskActionDao;
            this.fmeaRiskAnalysisService = fmeaRiskAnalysisService;
            _fmeaBaseElementService = fmeaBaseElementService;
            _fmeaStandardService = fmeaStandardService;
        }

        #region GetLayout

        /// <summary>
        /// Returns the element rows that GetList yields for the element's tree parent id and id,
        /// plus the element's severity rows loaded with their view properties.
        /// </summary>
        public virtual ProcessFmeaElementViewModel GetLaoutViewMode(FmeaElementAnalyseBase fel)
        {
            var viewMode = new ProcessFmeaElementViewModel();
            viewMode.MainComponentData = _processFmeaElementDao.GetList(fel.TreePId, fel.Id);

            viewMode.FmeaSeverityList = processFmeaRiskSeverityDao.FindMany(p => p.FmeaElementId == fel.Id, null, new EagerLoadOptions().LoadWithViewProperty());

            return viewMode;
        }

        #endregion

        #region  同步失效模式到风险分析中维护

        /// <summary>
        /// A failure is linked to a severity row through its FailureId, and child failures (those
        /// whose ParentFailureId points at it) are linked to that row's actions. Nothing is
        /// persisted until the single Save at the end.
        /// </summary>
        public virtual void SycnFailureToFmeaSeverity(double femaId)
        {
            var elementList = _processFmeaElementDao.GetList(null, femaId);
            var elementIds = elementList.Select(c => c.Id).ToList();
            var failures = processFmeaFailureDao.GetListByElementIds(elementIds);
            var riskSevers = processFmeaRiskSeverityDao.GetListByFmeaId(femaId);
            //删除的失效模式需将其在风险分析中对应的措施都给删除掉，但不能直接删，不然审批的时候会报错。     
            riskSevers.ForEach(sever =>
            {
                // A severity row survives only while its failure is still among the failures of
                // this FMEA's elements.
                var failure = failures.FirstOrDefault(c => c.Id == sever.FailureId);
                if (failure != null)
                {
                    sever.PersistenceStatus = PersistenceStatus.Modified;
                    //首先同步当前行原因
                    sever.ActionList.ForEach(action =>
                    {
                        var f = failures.FirstOrDefault(c => c.Id == action.FailureId);
                        // An action is dropped if its failure is gone or has moved under a
                        // different parent failure, so each action always matches a current child
                        // of this row's failure.
                        if (f == null || f.ParentFailureId != sever.FailureId)
                            action.PersistenceStatus = PersistenceStatus.Deleted;
                    });

                    // Adds an action for each child failure that has none yet; existing actions
                    // keep their entered O, D and AP values.
                    var actionFList = failures.Where(c => c.ParentFailureId == sever.FailureId).ToList();
                    actionFList.ForEach(actionFailure =>
                    {
                        var action = sever.ActionList.FirstOrDefault(c => c.FailureId == actionFailure.Id);
                        if (action == null)
                        {
                            action = new ProcessFmeaRiskAction();
                            action.GenerateId();
                            action.FailureId = actionFailure.Id;
                            action.SeverityId = sever.Id;
                            sever.ActionList.Add(action);
                        }
                    });
                }
                else
                {
                    // The row and its actions are only flagged Deleted and stay in the list, so
                    // the final Save sees them and acts on that status.
                    sever.PersistenceStatus = PersistenceStatus.Deleted;
                    sever.ActionList.ForEach(action =>
                    {
                        action.PersistenceStatus = PersistenceStatus.Deleted;
                    });
                }
            });

            // Only failures whose ProcessFmeaElementId equals the passed id get new severity rows
            // here; rows for other failures are only updated or flagged above.
            var failureList = failures.Where(c => c.ProcessFmeaElementId == femaId).ToList();

            failureList.ForEach(failure =>
            {
                var model = riskSevers.FirstOrDefault(c => c.FailureId == failure.Id);

                if (model == null)
                {
                    // New rows are built with one action per existing child failure, so a freshly
                    // added failure appears with its full set of actions.
                    model = new ProcessFmeaRiskSeverity();
                    model.FmeaElementId = failure.ProcessFmeaElementId;
                    model.FailureId = failure.Id;
                    model.GenerateId();
                    var actionFList = failures.Where(c => c.ParentFailureId == model.FailureId).ToList();
                    actionFList.ForEach(actionFailure =>
                    {
                        var action = new ProcessFmeaRiskAction();
                        action.GenerateId();
                        action.FailureId = actionFailure.Id;
                        action.SeverityId = model.Id;
                        model.ActionList.Add(action);
                    });
                    riskSevers.Add(model);
                }
            });

            processFmeaRiskSeverityDao.Save(riskSevers);
        }
        #endregion

        #region chart data
        /// <summary>
        /// The severity rows are copied into a list of the core type because the shared service
        /// works on FmeaRiskSeverityCore. The model it returns is then filled in further by
        /// GetParetoODAP from the actions of those same rows, so the two calls must run in this
        /// order.
        /// </summary>
        public virtual ParetoChartViewModel GetFmeaParetoStore(double fmeaId)
        {
            var severityList = processFmeaRiskSeverityDao.GetListByFmeaId(fmeaId);

            var srcSeverityList = new EntityList<FmeaRiskSeverityCore>();
            srcSeverityList.AddRange(severityList);
            var model = fmeaRiskAnalysisService.GetParetoSeverity(srcSeverityList);

            var severityIds = severityList.Select(c => c.Id).ToList();
            var srcActionList = new EntityList<FmeaRiskActionCore>();
            var actionList = processFmeaRiskActionDao.GetListBySeverityIds(severityIds);
            srcActionList.AddRange(actionList);

            fmeaRiskAnalysisService.GetParetoODAP(model, srcActionList);

            return model;
        }

        /// <summary>
        /// Returns an empty list when the element is not found or has no severity rows.
        /// </summary>
        public virtual List<MatrixChartViewModel> GetMatrixStore(double fmeaElementId, string matrixType)
        {
            var matrixChartList = new List<MatrixChartViewModel>();
            var fmeaElement = _processFmeaElementDao.GetProcessFmeaElement(fmeaElementId);
            if (fmeaElement == null)
                return matrixChartList;
            var severityList = processFmeaRiskSeverityDao.GetListByFmeaId(fmeaElement.Id);

            if (severityList.IsNotEmpty())
            {
                CreateMatrixChartViewModel(severityList, matrixChartList, matrixType);
            }

            return matrixChartList;
        }

        /// <summary>
        /// Visits every action of every severity row. "O" and "S" pick their own builders, and any
        /// other matrixType value, including null, builds the D matrix.
        /// </summary>
        private void CreateMatrixChartViewModel(EntityList<ProcessFmeaRiskSeverity> severityList, List<MatrixChartViewModel> matrixChartList, string matrixType)
        {
            severityList.ForEach(severity =>
            {
                if (severity.ActionList.IsNotEmpty())
                {
                    foreach (var action in severity.ActionList)
                    {
                        if (matrixType == "O")
                            CreateMatrixChartViewModelForO(severity, action, matrixChartList);
                        else if (matrixType == "S")
                            CreateMatrixChartViewModelForS(severity, action, matrixChartList);
                        else
                            CreateMatrixChartViewModelForD(severity, action, matrixChartList);
                    }
                }
            });
        }

        /// <summary>
        /// Cells are keyed by S and D, and O is the value shown in the cell. Actions missing any of
        /// S, O, D or AP are skipped.
        /// </summary>
        private void CreateMatrixChartViewModelForO(ProcessFmeaRiskSeverity severity, ProcessFmeaRiskAction action, List<MatrixChartViewModel> matrixChartList)
        {
            if (!(severity.Severity.HasValue && action.Occurrency.HasValue && action.Detection.HasValue && action.ApLevel.HasValue)) { return; }
            var matrixChartVm = matrixChartList.Find(c => c.S == severity.Severity.Value && c.D == action.Detection.Value);

            if (matrixChartVm != null)
            {
                // When two actions fall in the same cell, the one with the higher AP (compared by
                // its integer value) wins and sets the cell's O. For example, an S=8, D=5 action
                // with AP 1 creates the cell, and a later S=8, D=5 action with AP 3 replaces the
                // AP and O.
                if (((int)matrixChartVm.AP) < ((int)action.ApLevel.Value))
                {
                    matrixChartVm.AP = action.ApLevel.Value;
                    matrixChartVm.O = action.Occurrency.Value;
                }
            }
            else
            {
                var m = new MatrixChartViewModel() { S = severity.Severity.Value, O = action.Occurrency.Value, D = action.Detection.Value, AP = action.ApLevel.Value };
                matrixChartList.Add(m);
            }
        }

        /// <summary>
        /// Works the same way as the O matrix, but cells are keyed by O and D, and the S of the
        /// action with the highest AP is kept.
        /// </summary>
        private void CreateMatrixChartViewModelForS(ProcessFmeaRiskSeverity severity, ProcessFmeaRiskAction action, List<MatrixChartViewModel> matrixChartList)
        {
            if (!(severity.Severity.HasValue && action.Occurrency.HasValue && action.Detection.HasValue && action.ApLevel.HasValue)) { return; }
            var matrixChartVm = matrixChartList.Find(c => c.O == action.Occurrency.Value && c.D == action.Detection.Value);

            if (matrixChartVm != null)
            {
                if (((int)matrixChartVm.AP) < ((int)action.ApLevel.Value))
                {
                    matrixChartVm.AP = action.ApLevel.Value;
                    matrixChartVm.S = severity.Severity.Value;
                }
            }
            else
            {
                var m = new MatrixChartViewModel() { S = severity.Severity.Value, O = action.Occurrency.Value, D = action.Detection.Value, AP = action.ApLevel.Value };
                matrixChartList.Add(m);
            }
        }

        /// <summary>
        /// Cells are keyed by S and O, and the D of the action with the highest AP is kept.
        /// </summary>
        private void CreateMatrixChartViewModelForD(ProcessFmeaRiskSeverity severity, ProcessFmeaRiskAction action, List<MatrixChartViewModel> matrixChartList)
        {
            if (!(severity.Severity.HasValue && action.Occurrency.HasValue && action.Detection.HasValue && action.ApLevel.HasValue)) { return; }
            var matrixChartVm = matrixChartList.Find(c => c.S == severity.Severity.Value && c.O == action.Occurrency.Value);

            if (matrixChartVm != null)
            {
                if (((int)matrixChartVm.AP) < ((int)action.ApLevel.Value))
                {
                    matrixChartVm.AP = action.ApLevel.Value;
                    matrixChartVm.D = action.Detection.Value;
                }
            }
            else
            {
                var m = new MatrixChartViewModel() { S = severity.Severity.Value, O = action.Occurrency.Value, D = action.Detection.Value, AP = action.ApLevel.Value };
                matrixChartList.Add(m);
            }
        }


        #endregion

        #region  Submit
        /// <summary>
        /// Stored rows are merged in first, so validation checks every severity and action of the
        /// element, not only those already loaded. A ValidationException carrying all missing-value
        /// messages stops the submit before any optimization row is built.
        /// </summary>
        public virtual void Submit(ProcessFmeaElement element)
        {
            element = this.CombineData(element);
            string msg;
            if (!this.ValidationIntegrity(element, out msg))
            {
                throw new ValidationException(msg);
            }
            BuildOptimizationList(element);
            EntityList<ProcessFmeaElement> updatedNodes = this.GetUpdatedNodes(element);
            // This flag is true only when at least one severity row is New or Modified.
            bool modifySeverity = element.SeverityList.Any(c => c.PersistenceStatus == PersistenceStatus.New || c.PersistenceStatus == PersistenceStatus.Modified);
            _fmeaBaseElementService.Submit(element, modifySeverity, updatedNodes.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.RiskAnalysis, null);
        }

        /// <summary>
        /// Unlike Submit, this neither merges stored rows nor validates them, and it does not
        /// rebuild the optimization list, so incomplete values can be saved.
        /// </summary>
        public virtual void Save(ProcessFmeaElement element)
        {
            EntityList<ProcessFmeaElement> updatedNodes = this.GetUpdatedNodes(element);
            var modifiedSeverity = element.SeverityList.Any(c => c.PersistenceStatus == PersistenceStatus.New || c.PersistenceStatus == PersistenceStatus.Modified);
            _fmeaBaseElementService.Save(element, modifiedSeverity, updatedNodes.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.RiskAnalysis, (Action)null);
        }

        /// <summary>
        /// Keeps only the nodes that this element has put into an Updating or Updated state during
        /// the EffectivenessAnalysis stage; Save and Submit pass them to the base service.
        /// </summary>
        private EntityList<ProcessFmeaElement> GetUpdatedNodes(ProcessFmeaElement element)
        {
            var updatedNodes = _processFmeaElementDao.GetList(element.TreePId, element.Id);
            updatedNodes = updatedNodes.Where(c => (c.ElementUpdateStatus == ElementUpdateStatus.Updating || c.ElementUpdateStatus == ElementUpdateStatus.Updated)
                                                && c.UpdateByFocusElementId == element.Id && c.UpdateStage == FMEAStage.EffectivenessAnalysis).AsEntityList();
            return updatedNodes;
        }

        /// <summary>
        /// Loads the stored severity rows and actions for the element and adds any the element does
        /// not already hold. A row or action the caller has removed (present in DeletedList) is not
        /// added back. Returns the element unchanged when nothing is stored.
        /// </summary>
        public virtual ProcessFmeaElement CombineData(ProcessFmeaElement element)
        {
            var severityList = processFmeaRiskSeverityDao.GetListByFmeaId(element.Id);
            if (!severityList.IsNotEmpty())
                return element;
            var severityIds = severityList.Select(c => c.Id).ToList();
            var actionList = processFmeaRiskActionDao.GetListBySeverityIds(severityIds);
            foreach (var severity in element.SeverityList)
            {
                // New rows cannot have stored actions yet, so they are skipped.
                if (severity.PersistenceStatus == PersistenceStatus.New)
                    continue;
                var severitys = actionList.ToList().FindAll(c => c.SeverityId == severity.Id);
                if (severitys.IsNotEmpty())
                    severitys.ForEach(action =>
                    {
                        if (severity.ActionList.All(x => (double)x.GetId() != action.Id) && severity.ActionList.DeletedList.All(x => (double)x.GetId() != action.Id))
                        {
                            severity.ActionList.Add(action);
                            // Merged items are marked saved so they are carried along without
                            // being written again as new.
                            action.MarkSaved();
                        }
                    });
            }
            severityList.ForEach(srcSeverity =>
            {
                if (element.SeverityList.All(x => (double)x.GetId() != srcSeverity.Id) && element.SeverityList.DeletedList.All(x => (double)x.GetId() != srcSeverity.Id))
                {
                    element.SeverityList.Add(srcSeverity);
                    srcSeverity.MarkSaved();
                }
            });
            return element;
        }

        /// <summary>
        /// Appends one line for each missing severity and for each action missing occurrence,
        /// detection or AP, naming the failure descriptions. The result is true only when no line
        /// was written, so an element with no severity rows passes.
        /// </summary>
        public virtual bool ValidationIntegrity(ProcessFmeaElement element, out string msg)
        {
            msg = string.Empty;
            var sb = new StringBuilder();
            element.SeverityList.ForEach(severity =>
            {
                if (!severity.Severity.HasValue)
                {
                    sb.Append("[{0}]的[严重度]不能为空".L10nFormat(severity.Failure.Description));
                    sb.AppendLine();
                }
                severity.ActionList.ForEach(action =>
                {
                    if (!action.Occurrency.HasValue)
                    {
                        sb.Append("[{0}]的[{1}]的[发生度]不能为空".L10nFormat(severity.Failure.Description, action.Failure.Description));
                        sb.AppendLine();
                    }
                    if (!action.Detection.HasValue)
                    {
                        sb.Append("[{0}]的[{1}]的[探测度]不能为空".L10nFormat(severity.Failure.Description, action.Failure.Description));
                        sb.AppendLine();
                    }
                    if (!action.ApLevel.HasValue)
                    {
                        sb.Append("[{0}]的[{1}]的[AP]不能为空".L10nFormat(severity.Failure.Description, action.Failure.Description));
                        sb.AppendLine();

                    }
                });
            });

            msg = sb.ToString();

            return msg == string.Empty;
        }

        /// <summary>
        /// Rebuilds the optimization rows so there is exactly one per action across all severity
        /// rows. An action that already has an optimization row reuses it, and an action without
        /// one gets a new row linked by RiskActionId and FailureId.
        /// </summary>
        private void BuildOptimizationList(ProcessFmeaElement element)
        {
            var optimizationList = new EntityList<ProcessFmeaOptimization>();
            element.SeverityList.ForEach(severity =>
            {
                if (severity.ActionList.IsNotEmpty())
                    severity.ActionList.ForEach(action =>
                    {
                        var o = element.OptimizationList.ToList().Find(c => c.RiskActionId == action.Id);
                        if (o == null)
                        {
                            var optimization = new ProcessFmeaOptimization();
                            optimization.GenerateId();
                            optimization.RiskActionId = action.Id;
                            optimization.FailureId = action.FailureId;
                            optimization.ProcessFmeaElementId = element.Id;
                            optimizationList.Add(optimization);
                        }
                        else
                        {
                            optimizationList.Add(o);
                            o.MarkSaved();
                        }
                    });
            });

            // Walks backwards because rows are removed from the list being walked. Optimization
            // rows whose action no longer exists are flagged Deleted and taken out of the list.
            for (var i = element.OptimizationList.Count - 1; i >= 0; i--)
            {
                var optimization = element.OptimizationList[i];
                if (optimizationList.All(x => (double)x.GetId() != optimization.Id))
                {
                    optimization.PersistenceStatus = PersistenceStatus.Deleted;
                    element.OptimizationList.Remove(optimization);
                }
            }

            // Adds the newly created optimization rows to the element; reused rows are already in
            // its list.
            optimizationList.ForEach(optimization =>
            {
                if (element.OptimizationList.All(x => (double)x.GetId() != optimization.Id) && element.SeverityList.DeletedList.All(x => (double)x.GetId() != optimization.Id))
                {
                    element.OptimizationList.Add(optimization);
                }
            });
        }
        #endregion

        /*风险分析特有业务*/
        public virtual void StandardUpdate(double fmeaElementId)
        {
            // Severity rows and their actions are loaded eagerly, because the AP is recomputed on
            // each action.
            var element = _processFmeaElementDao.GetById(fmeaElementId, new EagerLoadOptions().LoadWith(ProcessFmeaElement.SeverityListProperty).LoadWith(ProcessFmeaRiskSeverity.ActionListProperty));
            if (element == null)
            {
                throw new EntityNotFoundException(typeof(ProcessFmeaElement), fmeaElementId);
            }

            element.SeverityList?.ForEach(severity =>
            {
                severity.ActionList?.ForEach(action =>
                {
                    // AP comes from the standard service for the element's range plan and the
                    // PFMEA type. When S, O or D is missing, any stale AP is cleared rather than
                    // kept.
                    if (severity.Severity.HasValue && action.Occurrency.HasValue && action.Detection.HasValue)
                    {
                        action.ApLevel = _fmeaStandardService.GetAp(element.FmeaRangePlanId, FmeaType.PFMEA,
                            severity.Severity.Value, action.Occurrency.Value, action.Detection.Value);
                    }
                    else
                        action.ApLevel = null;
                });
            });

            _processFmeaElementDao.Save(element);
        }

        /// <summary>
        /// Same query as the severity part of GetLaoutViewMode, without the element rows.
        /// </summary>
        public virtual EntityList<ProcessFmeaRiskSeverity> GetFmeaRiskSeveritys(FmeaElementAnalyseBase fel)
        {
            return processFmeaRiskSeverityDao.FindMany(p => p.FmeaElementId == fel.Id, null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Takes the failures on the selected node, collects their ParentFailureId values, and
        /// returns the severity rows that the DAO matches to those parent ids within the given
        /// FMEA, so the result follows the selected node's failures back to their parents' rows.
        /// </summary>
        public virtual EntityList<ProcessFmeaRiskSeverity> GetFmeaRiskSeveritysByNode(double fmeaId, double? selecNode)
        {
            var parentProcessFmeaFailures = processFmeaFailureDao.FindMany(c => c.ProcessFmeaElementId == selecNode, null, new EagerLoadOptions().LoadWithViewProperty());
            var parentFailureIds = parentProcessFmeaFailures.Select(c => c.ParentFailureId).ToList();
            var selectedProcessFmeaRiskSeveritys = processFmeaRiskSeverityDao.GetListBySelectNode(fmeaId, parentFailureIds);
            return selectedProcessFmeaRiskSeveritys;
        }
    }
}
