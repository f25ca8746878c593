/*
 * Keeps the risk-analysis rows of one MSR FMEA element in step with its failure tree and feeds
 * them to charts and to submission. Each severity row is tied to one failure, and holds action
 * rows tied to that failure's child failures, which carry occurrence, detection and AP values.
 * SycnFailureToFmeaSeverity rebuilds these rows from the stored failures. Submit merges stored
 * rows into the edited element, validates them, rebuilds the optimization list and hands off to
 * the shared base element service; Save hands off without those steps. StandardUpdate recomputes
 * AP, and the Pareto and matrix methods turn stored rows into chart view models.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.Standards.ApStandards;

namespace CYVIVO.FMEA.RiskAnalysis
{
    /// <summary>
    /// Stateless apart from its injected collaborators, so each public method loads what it needs
    /// through the DAOs and writes back through a DAO or the base element service.
    /// </summary>
    public class MsrFmeaRiskAnalysisService : DomainService
    {
        /// <summary>
        /// Data-access objects for the element tree, failures, severity rows and action rows;
        /// severity and action rows are read separately in several methods because the charts and
        /// the merge step need the actions by severity id.
        /// </summary>
        private readonly MsrFmeaElementDao _msrFmeaElementDao;
        private readonly MsrFmeaFailureDao _msrFmeaFailureDao;
        private readonly MsrFmeaRiskSeverityDao _msrFmeaRiskSeverityDao;
        private readonly MsrFmeaRiskActionDao _msrFmeaRiskActionDao;
        private readonly FmeaRiskAnalysisService _fmeaRiskAnalysisService;
        private readonly Common.FmeaBaseElementService _fmeaBaseElementService;
        private readonly FmeaStandardService _fmeaStandardService;

        public MsrFmeaRiskAnalysisService(MsrFmeaElementDao msrFmeaElementDao,
                                          MsrFmeaFailureDao msrFmeaFailureDao,
                                          MsrFmeaRiskSeverityDao msrFmeaRiskSeverityDao,
                                          MsrFmeaRiskActionDao msrFmeaRiskActionDao,
                                          FmeaRiskAnalysisService fmeaRiskAnalysisService,
                                          Common.FmeaBaseElementService fmeaBaseElementService,
                                          FmeaStandardService fmeaStandardService)
        {
            _msrFmeaElementDao = msrFmeaElementDao;
            _msrFmeaFailureDao = msrFmeaFailureDao;
            _msrFmeaRiskSeverityDao = msrFmeaRiskSeverityDao;
            _msrFmeaRiskActionDao = msrFmeaRiskActionDao;
            _fmeaRiskAnalysisService = fmeaRiskAnalysisService;
            _fmeaBaseElementService = fmeaBaseElementService;
            _fmeaStandardService = fmeaStandardService;
        }

        /// <summary>
        /// Builds the layout model from two reads: the component tree for the element's tree parent
        /// and id, and the element's severity rows with view properties eager-loaded.
        /// </summary>
        public virtual MsrFmeaElementViewModel GetLaoutViewMode(FmeaElementAnalyseBase fel)
        {
            var viewModel = new MsrFmeaElementViewModel();
            viewModel.MainComponentData = _msrFmeaElementDao.GetList(fel.TreePId, fel.Id);
            viewModel.FmeaSeverityList = _msrFmeaRiskSeverityDao.FindMany(p => p.FmeaElementId == fel.Id, null, new EagerLoadOptions().LoadWithViewProperty());
            return viewModel;
        }

        /// <summary>
        /// Stores severity rows for failures on the given element and action rows for their child
        /// failures. Example: failure F1 has child failures F2 and F3, and F1's stored row has an
        /// action only for F2; after this call it also has a new action for F3, and F1's row is
        /// marked Modified.
        /// </summary>
        public virtual void SycnFailureToFmeaSeverity(double femaId)
        {
            // Loads every node under the given id with no tree parent filter, so failures on all
            // these nodes are available when looking up child failures below.
            var nodes = _msrFmeaElementDao.GetList(null, femaId);
            var nodeIds = nodes.Select(c => c.Id).ToList();
            var failures = _msrFmeaFailureDao.GetListByElementIds(nodeIds);
            var riskSevers = _msrFmeaRiskSeverityDao.GetListByFmeaId(femaId);
            // First pass over rows already stored for this id: each row is kept and updated or
            // deleted together with all of its actions.
            riskSevers.ForEach(sever =>
            {
                #region 已删除的失效模式，清楚其关联的风险分析行项目（此时优化层只有延时职责作用）
                var lastDelFailure = failures.FirstOrDefault(c => c.Id == sever.FailureId);
                if (lastDelFailure != null)
                {
                    sever.PersistenceStatus = PersistenceStatus.Modified;
                    sever.ActionList.ForEach(action =>
                    {
                        // Action rows whose failure is gone, or no longer has this severity's
                        // failure as its parent, are deleted, but the severity row itself is kept
                        // and marked Modified.
                        var lastFailure = failures.FirstOrDefault(c => c.Id == action.FailureId);
                        if (lastFailure == null || lastFailure.ParentFailureId != sever.FailureId) action.PersistenceStatus = PersistenceStatus.Deleted;
                    });
                    // Adds an action only for child failures that have none yet; existing actions
                    // are left as they are.
                    var lastActionFailures = failures.Where(c => c.ParentFailureId == sever.FailureId)
                                                                .ToList();
                    lastActionFailures.ForEach(actionFailure => //相关联影响
                    {
                        var lastAction = sever.ActionList.FirstOrDefault(c => c.FailureId == actionFailure.Id);
                        if (lastAction == null)
                        {
                            lastAction = new MsrFmeaRiskAction();
                            lastAction.GenerateId();
                            lastAction.FailureId = actionFailure.Id;
                            lastAction.SeverityId = sever.Id;
                            sever.ActionList.Add(lastAction);
                        }
                    });
                }
                else
                {
                    // The row's failure no longer exists, so the row and every one of its actions
                    // are marked Deleted and removed on save.
                    sever.PersistenceStatus = PersistenceStatus.Deleted;
                    sever.ActionList.ForEach(action => { action.PersistenceStatus = PersistenceStatus.Deleted; });
                }
                #endregion
            });
            // Second pass: only failures whose element id equals the given id get a severity row;
            // failures on other loaded nodes serve only as child failures for actions.
            var lastFailures = failures.Where(c => c.MsrFmeaElementId == femaId).ToList();
            lastFailures.ForEach(failure =>
            {
                // A failure already covered by a stored row, including one just kept in the first
                // pass, is skipped, so no failure gets two rows.
                var nowFailure = riskSevers.FirstOrDefault(c => c.FailureId == failure.Id);
                if (nowFailure == null)
                {
                    nowFailure = new MsrFmeaRiskSeverity();
                    nowFailure.FmeaElementId = failure.MsrFmeaElementId;
                    nowFailure.FailureId = failure.Id;
                    nowFailure.GenerateId();

                    var lastActionFailures = failures.Where(c => c.ParentFailureId == nowFailure.FailureId)
                                                                .ToList();
                    lastActionFailures.ForEach(actionFailure => //新增影响
                    {
                        var riskAction = new MsrFmeaRiskAction();
                        riskAction.GenerateId();
                        riskAction.FailureId = actionFailure.Id;
                        riskAction.SeverityId = nowFailure.Id;
                        nowFailure.ActionList.Add(riskAction);
                    });

                    // Added to the same list as the stored rows so one Save call writes the new,
                    // modified and deleted rows together.
                    riskSevers.Add(nowFailure);
                }
            });
            _msrFmeaRiskSeverityDao.Save(riskSevers);
        }

        /// <summary>
        /// Copies the stored severity rows into a list of their core base type for the shared
        /// analysis service, which builds the Pareto model from severities; the actions of those
        /// rows are then loaded by severity id and passed in with that model.
        /// </summary>
        public virtual ParetoChartViewModel GetFmeaParetoStore(double fmeaId)
        {
            var severityList = _msrFmeaRiskSeverityDao.GetListByFmeaId(fmeaId);
            var severityCoreList = new EntityList<FmeaRiskSeverityCore>();
            severityCoreList.AddRange(severityList);
            var paretoSeverity = _fmeaRiskAnalysisService.GetParetoSeverity(severityCoreList);
            var severityIdList = severityList.Select(c => c.Id).ToList();
            var actionCoreList = new EntityList<FmeaRiskActionCore>();
            var allActionList = _msrFmeaRiskActionDao.GetListBySeverityIds(severityIdList);
            actionCoreList.AddRange(allActionList);
            // The return value is not captured; the model handed back is the same paretoSeverity
            // object passed here.
            _fmeaRiskAnalysisService.GetParetoODAP(paretoSeverity, actionCoreList);
            return paretoSeverity;
        }

        /// <summary>
        /// Returns an empty list when the element does not exist or has no severity rows; otherwise
        /// one cell per distinct pair of the two ratings not chosen by matrixType.
        /// </summary>
        public virtual List<MatrixChartViewModel> GetMatrixStore(double fmeaElementId, string matrixType)
        {
            var matrixChartList = new List<MatrixChartViewModel>();
            var msrFmeaElement = _msrFmeaElementDao.GetMsrFmeaElement(fmeaElementId);
            if (msrFmeaElement == null) return matrixChartList;
            // Rows are looked up by the loaded element's own id, which equals fmeaElementId
            // whenever an element was found.
            var severityList = _msrFmeaRiskSeverityDao.GetListByFmeaId(msrFmeaElement.Id);
            if (severityList.IsNotEmpty())
            {
                CreateMatrixChartViewModel(severityList, matrixChartList, matrixType);
            }
            return matrixChartList;
        }

        /// <summary>
        /// Every action of every severity row is offered to the builder for the chosen matrix; any
        /// matrixType other than "O" or "S", null included, builds the D matrix.
        /// </summary>
        private void CreateMatrixChartViewModel(EntityList<MsrFmeaRiskSeverity> severityList,
                                                List<MatrixChartViewModel> matrixChartList, string matrixType)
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
        /// Builds the O matrix: cells are keyed by severity and detection, and each cell keeps the
        /// occurrence of the action with the highest AP. Example: two actions with S 8 and D 4, the
        /// first with O 3 and AP 1, the second with O 5 and AP 3, leave one cell S 8, D 4, O 5, AP
        /// 3.
        /// </summary>
        private void
            CreateMatrixChartViewModelForO(MsrFmeaRiskSeverity severity, MsrFmeaRiskAction action,
                                           List<MatrixChartViewModel> matrixChartList)
        {
            // An action without all four ratings is left out of the chart.
            if (!severity.Severity.HasValue || !action.Occurrency.HasValue || !action.Detection.HasValue ||
                !action.ApLevel.HasValue)
            {
                return;
            }
            var martixChart = matrixChartList.Find(c => c.S == severity.Severity.Value && c.D == action.Detection.Value);
            if (martixChart != null)
            {
                // Only a strictly higher AP replaces the cell, so on equal AP the first action
                // seen keeps its occurrence.
                if (martixChart.AP < action.ApLevel.Value)
                {
                    martixChart.AP = action.ApLevel.Value;
                    martixChart.O = action.Occurrency.Value;
                }
            }
            else
            {
                var matrixChartVm = new MatrixChartViewModel
                {
                    S = severity.Severity.Value,
                    O = action.Occurrency.Value,
                    D = action.Detection.Value,
                    AP = action.ApLevel.Value

                };
                matrixChartList.Add(matrixChartVm);
            }
        }

        /// <summary>
        /// Builds the S matrix: cells are keyed by occurrence and detection, keeping the severity
        /// of the highest-AP action, with the same skip and tie rules as the O matrix.
        /// </summary>
        private void
            CreateMatrixChartViewModelForS(MsrFmeaRiskSeverity severity, MsrFmeaRiskAction action,
                                           List<MatrixChartViewModel> matrixChartList)
        {
            if (!severity.Severity.HasValue || !action.Occurrency.HasValue || !action.Detection.HasValue ||
                !action.ApLevel.HasValue)
            {
                return;
            }

            var martixChart = matrixChartList.Find(c => c.O == action.Occurrency.Value && c.D == action.Detection.Value);
            if (martixChart != null)
            {
                if (martixChart.AP < action.ApLevel.Value)
                {
                    martixChart.AP = action.ApLevel.Value;
                    martixChart.S = severity.Severity.Value;
                }
            }
            else
            {
                var matrixChartVm = new MatrixChartViewModel
                {
                    S = severity.Severity.Value,
                    O = action.Occurrency.Value,
                    D = action.Detection.Value,
                    AP = action.ApLevel.Value

                };
                matrixChartList.Add(matrixChartVm);
            }
        }

        /// <summary>
        /// Builds the D matrix: cells are keyed by severity and occurrence, keeping the detection
        /// of the highest-AP action, with the same skip and tie rules as the O matrix.
        /// </summary>
        private void
            CreateMatrixChartViewModelForD(MsrFmeaRiskSeverity severity, MsrFmeaRiskAction action,
                                           List<MatrixChartViewModel> matrixChartList)
        {
            if (!severity.Severity.HasValue || !action.Occurrency.HasValue || !action.Detection.HasValue ||
                !action.ApLevel.HasValue)
            {
                return;
            }

            var martixChart = matrixChartList.Find(c => c.S == severity.Severity.Value && c.O == action.Occurrency.Value);
            if (martixChart != null)
            {
                if (martixChart.AP < action.ApLevel.Value)
                {
                    martixChart.AP = action.ApLevel.Value;
                    martixChart.D = action.Detection.Value;
                }
            }
            else
            {
                var matrixChartVm = new MatrixChartViewModel
                {
                    S = severity.Severity.Value,
                    O = action.Occurrency.Value,
                    D = action.Detection.Value,
                    AP = action.ApLevel.Value

                };
                matrixChartList.Add(matrixChartVm);
            }
        }


        /// <summary>
        /// The order matters: stored rows are merged in first so validation and the optimization
        /// list see the complete data, and a validation failure throws before anything is built or
        /// written.
        /// </summary>
        public virtual void Submit(MsrFmeaElement element)
        {
            element = CombineData(element);
            string msg;
            if (!ValidationIntegrity(element, out msg))
                throw new ValidationException(msg);
            BuildOptimizationList(element);
            var frpNodes = GetUpdatedNodes(element);
            // Risk values are only recalculated when some severity row is new or modified; edits
            // that touch only actions do not set this flag.
            var recalRip = element.SeverityList.Any(c => c.PersistenceStatus == PersistenceStatus.New || c.PersistenceStatus == PersistenceStatus.Modified);
            _fmeaBaseElementService.Submit(element, recalRip, frpNodes.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.RiskAnalysis, null);
        }

        /// <summary>
        /// Unlike Submit, saving does not merge stored rows, validate, or rebuild the optimization
        /// list.
        /// </summary>
        public virtual void Save(MsrFmeaElement element)
        {
            var frpNodes = GetUpdatedNodes(element);
            var recalRip = element.SeverityList.Any(c => c.PersistenceStatus == PersistenceStatus.New || c.PersistenceStatus == PersistenceStatus.Modified);
            _fmeaBaseElementService.Save(element, recalRip, frpNodes.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.RiskAnalysis);
        }

        /// <summary>
        /// Picks the nodes in this element's tree whose update is in progress or done, was started
        /// by this element, and belongs to the effectiveness-analysis stage; these are passed on to
        /// the base element service.
        /// </summary>
        private EntityList<MsrFmeaElement> GetUpdatedNodes(MsrFmeaElement element)
        {
            var frpNodes = _msrFmeaElementDao.GetList(element.TreePId, element.Id);
            frpNodes = frpNodes.Where(c => (c.ElementUpdateStatus == ElementUpdateStatus.Updating || c.ElementUpdateStatus == ElementUpdateStatus.Updated)
                                                        && c.UpdateByFocusElementId == element.Id &&
                                                            c.UpdateStage == FMEAStage.EffectivenessAnalysis).AsEntityList<MsrFmeaElement>();
            return frpNodes;
        }




        /// <summary>
        /// Adds stored severity rows and stored actions the incoming element does not hold, so a
        /// client that sent only part of the data still submits a complete set. A row is treated as
        /// already present when its id is in the live list or in the list of rows deleted on the
        /// client, so deletions are not undone.
        /// </summary>
        public virtual MsrFmeaElement CombineData(MsrFmeaElement element)
        {
            var severityList = _msrFmeaRiskSeverityDao.GetListByFmeaId(element.Id);
            // With nothing stored there is nothing to merge, and the element is returned as sent.
            if (!severityList.IsNotEmpty()) return element;
            var actionList = _msrFmeaRiskActionDao.GetListBySeverityIds(severityList.Select(c => c.Id).ToList());
            foreach (var severity in element.SeverityList)
            {
                // New severity rows cannot have stored actions yet, so they are skipped.
                if (severity.PersistenceStatus == PersistenceStatus.New) continue;
                var actions = actionList.ToList().FindAll(c => c.SeverityId == severity.Id);
                if (actions.IsNotEmpty())
                    actions.ForEach(action =>
                    {
                        if (!severity.ActionList.Any(x => (double)x.GetId() == action.Id) && !severity.ActionList.DeletedList.Any(x => (double)x.GetId() == action.Id))
                        {
                            severity.ActionList.Add(action);
                            // Each merged row is marked saved once it is added.
                            action.MarkSaved();
                        }
                    });
            }
            severityList.ForEach(srcSeverity =>
            {
                if (!element.SeverityList.Any(x => (double)x.GetId() == srcSeverity.Id) && !element.SeverityList.DeletedList.Any(x => (double)x.GetId() == srcSeverity.Id))
                {
                    element.SeverityList.Add(srcSeverity);
                    srcSeverity.MarkSaved();
                }
            });
            return element; ;
        }

        /// <summary>
        /// Collects one message line per missing value: severity on a row, and occurrence,
        /// detection or AP on each action, each naming the failure descriptions involved. Returns
        /// true only when no line was written, with msg left empty.
        /// </summary>
        public virtual bool ValidationIntegrity(MsrFmeaElement element, out string msg)
        {
            msg = string.Empty;
            var msgString = new System.Text.StringBuilder();
            element.SeverityList.ForEach(severity =>
            {
                if (!severity.Severity.HasValue)
                {
                    msgString.Append("[{0}]的[严重度]不能为空".L10nFormat(severity.Failure.Description));
                    msgString.AppendLine();
                }
                severity.ActionList.ForEach(action =>
                {
                    if (!action.Occurrency.HasValue)
                    {
                        msgString.Append("[{0}]的[{1}]的[发生度]不能为空".L10nFormat(severity.Failure.Description,
                            action.Failure.Description));
                        msgString.AppendLine();
                    }
                    if (!action.Detection.HasValue)
                    {
                        msgString.Append("[{0}]的[{1}]的[探测度]不能为空".L10nFormat(severity.Failure.Description,
                            action.Failure.Description));
                        msgString.AppendLine();
                    }
                    if (!action.ApLevel.HasValue)
                    {
                        msgString.Append("[{0}]的[{1}]的[AP]不能为空".L10nFormat(severity.Failure.Description,
                            action.Failure.Description));
                        msgString.AppendLine();
                    }
                });
            });
            msg = msgString.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// 构造优化数据创建优化数据
        /// </summary>
        /// <param name="element"></param>
        private void BuildOptimizationList(MsrFmeaElement element)
        {
            // Rebuilds the element's optimization list so it has exactly one entry per current
            // action: an existing entry is found by its action id and reused, otherwise a new
            // entry is created for that action's failure.
            var optimizationList = new EntityList<MsrFmeaOptimization>();
            #region 责任LIST为准，反向一致优化层

            element.SeverityList.ForEach(severity =>
            {
                if (severity.ActionList.IsNotEmpty())
                    severity.ActionList.ForEach(action =>
                    {
                        var optimization = element.OptimizationList.ToList().Find(c => c.RiskActionId == action.Id);
                        if (optimization == null)
                        {
                            var tempOptimization = new MsrFmeaOptimization();
                            tempOptimization.GenerateId();
                            tempOptimization.RiskActionId = action.Id;
                            tempOptimization.FailureId = action.FailureId;
                            tempOptimization.MsrFmeaElementId = element.Id;
                            optimizationList.Add(tempOptimization);
                        }
                        else
                        {
                            optimizationList.Add(optimization);
                            optimization.MarkSaved();
                        }
                    });
            });
          
            // Walks backwards because entries are removed inside the loop; going forward would
            // skip the entry that slides into the removed slot.
            for (int i = element.OptimizationList.Count - 1; i >= 0; i--)
            {
                var optimization = element.OptimizationList[i];
                if (optimizationList.All(x => (double)x.GetId() != optimization.Id))
                {
                    // The entry is marked Deleted as well as taken out of the list.
                    optimization.PersistenceStatus = PersistenceStatus.Deleted;
                    element.OptimizationList.Remove(optimization);
                }
            }
            // Appends the newly created entries; reused entries are still in the list and are not
            // added twice.
            optimizationList.ForEach(optimization =>
            {
                if (element.OptimizationList.All(x => (double)x.GetId() != optimization.Id) &&
                    element.SeverityList.DeletedList.All(x => (double)x.GetId() != optimization.Id))
                {
                    element.OptimizationList.Add(optimization);
                }
            });
            #endregion

        }


        /// <summary>
        /// Recomputes AP for every action of the element from its range plan, the MSR FMEA type and
        /// the severity, occurrence and detection ratings, then saves the element.
        /// </summary>
        public virtual void StandardUpdate(double fmeaElementId)
        {
            var element = _msrFmeaElementDao.GetById(fmeaElementId, new EagerLoadOptions()
                .LoadWith(MsrFmeaElement.SeverityListProperty)
                .LoadWith(MsrFmeaRiskSeverity.ActionListProperty)
                );
            // A missing element is an error here rather than a no-op.
            if (element == null) throw new EntityNotFoundException(typeof(MsrFmeaElement), fmeaElementId);
            element.SeverityList?.ForEach(severity =>
            {
                severity.ActionList?.ForEach(action =>
                {
                    // AP needs all three ratings; if any is missing, a previously stored AP is
                    // cleared instead of being kept.
                    if (severity.Severity.HasValue && action.Occurrency.HasValue && action.Detection.HasValue)
                    {
                        action.ApLevel = _fmeaStandardService.GetAp(
                            element.FmeaRangePlanId, FmeaType.MSR, severity.Severity.Value,
                            action.Occurrency.Value, action.Detection.Value);
                    }
                    else
                        action.ApLevel = null;
                });
            });
            _msrFmeaElementDao.Save(element);
        }

        /// <summary>
        /// Same read as the severity list built for the layout model, returned on its own.
        /// </summary>
        public virtual EntityList<MsrFmeaRiskSeverity> GetFmeaRiskSeveritys(FmeaElementAnalyseBase fel)
        {
            return _msrFmeaRiskSeverityDao.FindMany(p => p.FmeaElementId == fel.Id, null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Collects the parent failure ids of the failures on the selected node and returns the
        /// severity rows of this FMEA that match those ids, so a node's failures are shown through
        /// the rows of the failures they belong to.
        /// </summary>
        public virtual EntityList<MsrFmeaRiskSeverity> GetFmeaRiskSeveritysByNode(double fmeaId, double? selecNode)
        {
            var failures = _msrFmeaFailureDao.FindMany(c => c.MsrFmeaElementId == selecNode
                , null, new EagerLoadOptions().LoadWithViewProperty());
            var failureIds = failures.Select(c => c.ParentFailureId).ToList();
            return _msrFmeaRiskSeverityDao.GetListBySelectNode(fmeaId, failureIds);
        }
    }
}
