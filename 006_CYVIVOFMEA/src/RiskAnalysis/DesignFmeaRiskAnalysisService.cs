/*
 * Keeps the design FMEA risk-analysis records in step with the failure tree and serves data for
 * the screens built on them. Each element has severity records, one per failure on that element,
 * and each severity holds action records, one per child failure. SycnFailureToFmeaSeverity
 * rebuilds that structure from the failures and saves it once. Pareto and S/O/D matrix data are
 * derived from the stored severities and actions. Submit merges stored rows into the incoming
 * element, validates it, rebuilds optimization rows and then hands off to the base element
 * service; Save skips the first three steps.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.Standards.ApStandards;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.FMEA.RiskAnalysis
{
	/// <summary>
	/// Holds no state beyond the injected data-access objects and services, all assigned once in
	/// the constructor.
	/// </summary>
	public class DesignFmeaRiskAnalysisService : DomainService
	{
		private readonly DesignFmeaElementDao _designFmeaElementDao;
		private readonly DesignFmeaFailureDao designFmeaFailureDao;
		private readonly DesignFmeaRiskSeverityDao designFmeaRiskSeverityDao;
		private readonly DesignFmeaRiskActionDao designFmeaRiskActionDao;
		private readonly FmeaRiskAnalysisService fmeaRiskAnalysisService;
		private readonly CYVIVO.FMEA.Common.FmeaBaseElementService _fmeaBaseElementService;
		private readonly FmeaStandardService _fmeaStandardService;

		public DesignFmeaRiskAnalysisService(
			DesignFmeaElementDao designFmeaElementDao,
			DesignFmeaFailureDao designFmeaFailureDao,
			DesignFmeaRiskSeverityDao designFmeaRiskSeverityDao,
			DesignFmeaRiskActionDao designFmeaRiskActionDao,
			FmeaRiskAnalysisService fmeaRiskAnalysisService,
			CYVIVO.FMEA.Common.FmeaBaseElementService fmeaBaseElementService,
			FmeaStandardService fmeaStandardService)
		{
			_designFmeaElementDao = designFmeaElementDao;
			this.designFmeaFailureDao = designFmeaFailureDao;
			this.designFmeaRiskSeverityDao = designFmeaRiskSeverityDao;
			this.designFmeaRiskActionDao = designFmeaRiskActionDao;
			this.fmeaRiskAnalysisService = fmeaRiskAnalysisService;
			this._fmeaBaseElementService = fmeaBaseElementService;
			this._fmeaStandardService = fmeaStandardService;
		}

		/// <summary>
		/// Takes the element list for the tree parent and this element, plus the severities stored
		/// for this element's id.
		/// </summary>
		public virtual DesignFmeaElementViewModel GetLaoutViewMode(FmeaElementAnalyseBase fel)
		{
			DesignFmeaElementViewModel designFmeaElementViewModel = new DesignFmeaElementViewModel();
			designFmeaElementViewModel.MainComponentData = _designFmeaElementDao.GetList(fel.TreePId, fel.Id);
			designFmeaElementViewModel.FmeaSeverityList = designFmeaRiskSeverityDao.GetListByFmeaId(fel.Id);
			return designFmeaElementViewModel;
		}

		/// <summary>
		/// Reconciles stored severities and actions with the current failures, loaded from every
		/// element that GetList returns for the given id. A severity whose failure is gone is
		/// marked deleted together with its actions. A kept severity drops actions whose failure is
		/// gone or now has another parent, and gains actions for new child failures. All changes
		/// are written in one Save call at the end.
		/// </summary>
		public virtual void SycnFailureToFmeaSeverity(double femaId)
		{
			EntityList<DesignFmeaElement> fmeaElementList = this._designFmeaElementDao.GetList(null, femaId);
			List<double> femaElementIdList = fmeaElementList.Select(c => c.Id).ToList();
			EntityList<DesignFmeaFailure> failures = designFmeaFailureDao.GetListByElementIds(femaElementIdList);
			EntityList<DesignFmeaRiskSeverity> riskSevers = designFmeaRiskSeverityDao.GetListByFmeaId(femaId);
			riskSevers.ForEach(sever =>
			{
				DesignFmeaFailure failureDomain = failures.FirstOrDefault(c => c.Id == sever.FailureId);
				if (failureDomain != null)
				{
					// A kept severity is always marked Modified, even when none of its actions
					// change.
					sever.PersistenceStatus = PersistenceStatus.Modified;
					sever.ActionList.ForEach(action =>
					{
						// An action whose failure no longer exists, or no longer has this severity's
						// failure as its parent, is marked deleted even when its severity is kept.
						DesignFmeaFailure actionFailureDomain = failures.FirstOrDefault(c => c.Id == action.FailureId);
						if (actionFailureDomain == null || actionFailureDomain.ParentFailureId != sever.FailureId)
						{
							action.PersistenceStatus = PersistenceStatus.Deleted;
						}
					});
					// Actions are matched to child failures by FailureId, so an existing one is
					// never duplicated. Example: severity on failure 10, failures 21 and 22 have
					// parent 10, and an action exists for 21, so only an action for 22 is added.
					List<DesignFmeaFailure> fileedList = failures.Where(c => c.ParentFailureId == sever.FailureId).ToList();
					fileedList.ForEach(actionFailure =>
					{
						DesignFmeaRiskAction action = sever.ActionList.FirstOrDefault(c =>
						 {
							 return c.FailureId == actionFailure.Id;
						 });
						if (action == null)
						{
							action = new DesignFmeaRiskAction();
							action.GenerateId();
							action.FailureId = actionFailure.Id;
							action.SeverityId = sever.Id;
							sever.ActionList.Add(action);
						}
					});
				}
				else
				{
					sever.PersistenceStatus = PersistenceStatus.Deleted;
					sever.ActionList.ForEach(action =>
					{
						action.PersistenceStatus = PersistenceStatus.Deleted;
					});
				}
			});
			// Only failures whose element id equals the passed id get severities. Failures of
			// other loaded elements only take part as child failures behind actions.
			List<DesignFmeaFailure> fileedLevelFailures = failures.Where(c => c.DesignFmeaElementId == femaId).ToList();
			fileedLevelFailures.ForEach(failure =>
			{
				DesignFmeaRiskSeverity fmeaSeverity = riskSevers.FirstOrDefault(c => c.FailureId == failure.Id);
				// A failure without a severity gets a new one with a fresh id, filled with one
				// action per child failure. It is added to the same list, so the final Save writes
				// it too.
				if (fmeaSeverity == null)
				{
					fmeaSeverity = new DesignFmeaRiskSeverity();
					fmeaSeverity.FmeaElementId = failure.DesignFmeaElementId;
					fmeaSeverity.FailureId = failure.Id;
					fmeaSeverity.GenerateId();
					List<DesignFmeaFailure> fileedList = failures.Where(c => c.ParentFailureId == fmeaSeverity.FailureId).ToList();
					fileedList.ForEach(actionFailure =>
					{
						DesignFmeaRiskAction action = new DesignFmeaRiskAction();
						action.GenerateId();
						action.FailureId = actionFailure.Id;
						action.SeverityId = fmeaSeverity.Id;
						fmeaSeverity.ActionList.Add(action);
					});
					riskSevers.Add(fmeaSeverity);
				}
			});
			designFmeaRiskSeverityDao.Save(riskSevers);
		}

		//统计列表
		public virtual ParetoChartViewModel GetFmeaParetoStore(double fmeaId)
		{
			// The severities are copied into a list of the shared core type so the common risk
			// service can build the severity Pareto. Then the actions of those severities are
			// loaded by severity id and passed, together with that same model, to GetParetoODAP
			// before the model is returned.
			EntityList<DesignFmeaRiskSeverity> paretoStore = designFmeaRiskSeverityDao.GetListByFmeaId(fmeaId);
			EntityList<FmeaRiskSeverityCore> fmeaSeverityList = new EntityList<FmeaRiskSeverityCore>();
			fmeaSeverityList.AddRange(paretoStore);
			ParetoChartViewModel pModel = fmeaRiskAnalysisService.GetParetoSeverity(fmeaSeverityList);
			List<double> severityIds = paretoStore.Select(c => c.Id).ToList();
			EntityList<FmeaRiskActionCore> fmeaActionList = new EntityList<FmeaRiskActionCore>();
			EntityList<DesignFmeaRiskAction> aList = designFmeaRiskActionDao.GetListBySeverityIds(severityIds);
			fmeaActionList.AddRange(aList);
			fmeaRiskAnalysisService.GetParetoODAP(pModel, fmeaActionList);
			return pModel;
		}

		/// <summary>
		/// Returns an empty list when no element has the given id or when the element has no stored
		/// severities.
		/// </summary>
		public virtual List<MatrixChartViewModel> GetMatrixStore(double fmeaElementId, string matrixType)
		{
			var matrixChartList = new List<MatrixChartViewModel>();
			DesignFmeaElement fmeaElement = _designFmeaElementDao.GetByElementId(fmeaElementId);
			if (fmeaElement == null)
				return matrixChartList;
			EntityList<DesignFmeaRiskSeverity> severityList = designFmeaRiskSeverityDao.GetListByFmeaId(fmeaElement.Id);
			if (severityList.IsNotEmpty())
			{
				CreateMatrixChartViewModel(severityList, matrixChartList, matrixType);
			}
			return matrixChartList;
		}

		/// <summary>
		/// Severities without actions add nothing. matrixType "O" or "S" picks that axis, and any
		/// other value, null included, falls through to the D matrix.
		/// </summary>
		private void CreateMatrixChartViewModel(EntityList<DesignFmeaRiskSeverity> severityList, List<MatrixChartViewModel> matrixChartList, string matrixType)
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
		/// Builds cells keyed by S and D, with O as the value shown. An action missing any of S, O,
		/// D or AP is skipped. In each cell the action with the highest AP wins, and on a tie the
		/// first one stays. Example: (S8,O3,D4,AP2) then (S8,O6,D4,AP3) gives one cell S8/D4
		/// holding O6 and AP3.
		/// </summary>
		private void CreateMatrixChartViewModelForO(DesignFmeaRiskSeverity severity, DesignFmeaRiskAction action, List<MatrixChartViewModel> matrixChartList)
		{
			if (!severity.Severity.HasValue || !action.Occurrency.HasValue || !action.Detection.HasValue || !action.ApLevel.HasValue)
			{
				return;
			}

			var matrixChart = matrixChartList.Find(c => c.S == severity.Severity.Value && c.D == action.Detection.Value);
			if (matrixChart != null)
			{
				if (matrixChart.AP < action.ApLevel.Value)
				{
					matrixChart.AP = action.ApLevel.Value;
					matrixChart.O = action.Occurrency.Value;
				}
			}
			else
			{
				MatrixChartViewModel matrixChartStore = new MatrixChartViewModel
				{
					S = severity.Severity.Value,
					O = action.Occurrency.Value,
					D = action.Detection.Value,
					AP = action.ApLevel.Value
				};
				matrixChartList.Add(matrixChartStore);
			}
		}

		/// <summary>
		/// Same rule as the O matrix, but cells are keyed by O and D, and the winning action's S is
		/// the value kept.
		/// </summary>
		private void CreateMatrixChartViewModelForS(DesignFmeaRiskSeverity severity, DesignFmeaRiskAction action, List<MatrixChartViewModel> matrixChartList)
		{
			if (!severity.Severity.HasValue || !action.Occurrency.HasValue || !action.Detection.HasValue || !action.ApLevel.HasValue)
			{
				return;
			}

			var matrixChart = matrixChartList.Find(c => c.O == action.Occurrency.Value && c.D == action.Detection.Value);
			if (matrixChart != null)
			{
				if (matrixChart.AP < action.ApLevel.Value)
				{
					matrixChart.AP = action.ApLevel.Value;
					matrixChart.S = severity.Severity.Value;
				}
			}
			else
			{
				MatrixChartViewModel matrixChartStore = new MatrixChartViewModel
				{
					S = severity.Severity.Value,
					O = action.Occurrency.Value,
					D = action.Detection.Value,
					AP = action.ApLevel.Value
				};
				matrixChartList.Add(matrixChartStore);
			}
		}

		/// <summary>
		/// Same rule again, with cells keyed by S and O and the winning action's D kept.
		/// </summary>
		private void CreateMatrixChartViewModelForD(DesignFmeaRiskSeverity severity, DesignFmeaRiskAction action, List<MatrixChartViewModel> matrixChartList)
		{
			if (!severity.Severity.HasValue || !action.Occurrency.HasValue || !action.Detection.HasValue || !action.ApLevel.HasValue)
			{
				return;
			}

			var matrixChart = matrixChartList.Find(c => c.S == severity.Severity.Value && c.O == action.Occurrency.Value);
			if (matrixChart != null)
			{
				if (matrixChart.AP < action.ApLevel.Value)
				{
					matrixChart.AP = action.ApLevel.Value;
					matrixChart.D = action.Detection.Value;
				}
			}
			else
			{
				MatrixChartViewModel matrixChartStore = new MatrixChartViewModel
				{
					S = severity.Severity.Value,
					O = action.Occurrency.Value,
					D = action.Detection.Value,
					AP = action.ApLevel.Value
				};
				matrixChartList.Add(matrixChartStore);
			}
		}

		// 完结这一步
		public virtual void Submit(DesignFmeaElement element)
		{
			// 完善数据
			element = CombineData(element);

			// 检查数据正确性
			string msg;
			// Validation runs after CombineData, so stored severities and actions missing from the
			// incoming element are checked too. Any gap throws with every message at once, before
			// optimization rows or the base submit are touched.
			if (ValidationIntegrity(element, out msg) == false)
				throw new ValidationException(msg);

			// Optimization rows are rebuilt only once validation has passed, so each one refers to
			// a complete action.
			BuildOptimizationList(element);
			// 更新下级节点
			EntityList<DesignFmeaElement> updatedNodeList = GetUpdatedNodes(element);
			// The flag is true when any severity is New or Modified. CombineData marks every
			// severity it merges in as Modified, so a stored severity absent from the incoming
			// list also makes it true.
			bool needRewriteEfcFileed = element.SeverityList.Any(c => c.PersistenceStatus == PersistenceStatus.Modified || c.PersistenceStatus == PersistenceStatus.New);
			_fmeaBaseElementService.Submit(element, needRewriteEfcFileed, updatedNodeList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.RiskAnalysis, null);
		}

		//保存这一步
		public virtual void Save(DesignFmeaElement element)
		{
			// Unlike Submit, this does no merge, validation or optimization rebuild. The flag
			// reflects only the severities the caller sent.
			EntityList<DesignFmeaElement> updatedNodeList = GetUpdatedNodes(element);
			bool needRewriteEfcFileed = element.SeverityList.Any(c => c.PersistenceStatus == PersistenceStatus.Modified || c.PersistenceStatus == PersistenceStatus.New);
			_fmeaBaseElementService.Save(element, needRewriteEfcFileed, updatedNodeList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.RiskAnalysis, (Action)null);
		}

		//获取更新的节点
		private EntityList<DesignFmeaElement> GetUpdatedNodes(DesignFmeaElement element)
		{
			// Keeps elements under the same tree parent that this element is updating or has
			// updated at the risk or effectiveness stage. The two branches of the condition differ
			// only in Updating versus Updated.
			EntityList<DesignFmeaElement> updatedNodeList = this._designFmeaElementDao.GetList(element.TreePId, element.Id);
			updatedNodeList = updatedNodeList.Where(c =>
			{
				return ((c.ElementUpdateStatus == ElementUpdateStatus.Updating && c.UpdateByFocusElementId == element.Id && (c.UpdateStage == FMEAStage.RiskAnalysis || c.UpdateStage == FMEAStage.EffectivenessAnalysis))
				 || (c.ElementUpdateStatus == ElementUpdateStatus.Updated && c.UpdateByFocusElementId == element.Id && (c.UpdateStage == FMEAStage.RiskAnalysis || c.UpdateStage == FMEAStage.EffectivenessAnalysis)));
			}).AsEntityList<DesignFmeaElement>();
			return updatedNodeList;
		}

		// 完结时，提交数据也不准确
		public virtual DesignFmeaElement CombineData(DesignFmeaElement element)
		{
			// With no stored severities the element is returned unchanged. Otherwise the stored
			// actions for all those severities are loaded in one call.
			EntityList<DesignFmeaRiskSeverity> fmeaSeverityList = designFmeaRiskSeverityDao.GetListByFmeaId(element.Id);
			if (fmeaSeverityList.IsNotEmpty() == false)
				return element;

			EntityList<DesignFmeaRiskAction> actionList = designFmeaRiskActionDao.GetListBySeverityIds(fmeaSeverityList.Select(c => c.Id).ToList());

			// New severities are skipped because they have no stored actions yet. A stored action
			// is appended, marked Modified, only when its id is in neither the live list nor
			// DeletedList, so actions the caller removed stay removed.
			foreach (var severity in element.SeverityList)
			{
				if (severity.PersistenceStatus == PersistenceStatus.New)
					continue;
				List<DesignFmeaRiskAction> srcActionList = actionList.ToList().FindAll(c => c.SeverityId == severity.Id);
				if (srcActionList.IsNotEmpty())
				{
					srcActionList.ForEach(action =>
					{
						if (severity.ActionList.All(x => (double)x.GetId() != action.Id) && severity.ActionList.DeletedList.All(x => (double)x.GetId() != action.Id))
						{
							severity.ActionList.Add(action);
							action.PersistenceStatus = PersistenceStatus.Modified;
						}
					});
				}
			}

			// Stored severities follow the same rule. The element passed in is changed in place
			// and also returned.
			fmeaSeverityList.ForEach(srcSeverity =>
			{
				if (element.SeverityList.All(x => (double)x.GetId() != srcSeverity.Id) && element.SeverityList.DeletedList.All(x => (double)x.GetId() != srcSeverity.Id))
				{
					element.SeverityList.Add(srcSeverity);
					srcSeverity.PersistenceStatus = PersistenceStatus.Modified;
				}
			});

			return element;
		}

		// 验证数据合法性
		public virtual bool ValidationIntegrity(DesignFmeaElement element, out string msg)
		{
			// Adds one line per missing severity, occurrence, detection or AP value, labelled with
			// the failure descriptions. The result is true only when no line was written.
			msg = string.Empty;
			StringBuilder sb = new StringBuilder();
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
		/// Each action is matched to an optimization by RiskActionId. An existing match is reused
		/// and marked saved, while an action without one gets a new optimization with a fresh id
		/// for this element.
		/// </summary>
		private void BuildOptimizationList(DesignFmeaElement element)
		{
			EntityList<DesignFmeaOptimization> optimizationList = new EntityList<DesignFmeaOptimization>();
			element.SeverityList.ForEach(severity =>
			{
				if (severity.ActionList.IsNotEmpty())
					severity.ActionList.ForEach(action =>
						{
							DesignFmeaOptimization designFmeaOptimization = element.OptimizationList.ToList().Find(c => c.RiskActionId == action.Id);
							if (designFmeaOptimization == null)
							{
								DesignFmeaOptimization createOptimization = new DesignFmeaOptimization();
								createOptimization.GenerateId();
								createOptimization.RiskActionId = action.Id;
								createOptimization.FailureId = action.FailureId;
								createOptimization.DesignFmeaElementId = element.Id;
								optimizationList.Add(createOptimization);
							}
							else
							{
								optimizationList.Add(designFmeaOptimization);
								designFmeaOptimization.MarkSaved();
							}
						});
			});
			// 从集合中删提高执行效率
			for (int i = element.OptimizationList.Count - 1; i >= 0; i--)
			{
				// The loop runs backwards so that Remove does not shift entries still to be
				// visited. Optimizations whose id is not among those collected above are marked
				// Deleted and removed.
				DesignFmeaOptimization optimization = element.OptimizationList[i];
				if (optimizationList.All(x => (double)x.GetId() != optimization.Id))
				{
					optimization.PersistenceStatus = PersistenceStatus.Deleted;
					element.OptimizationList.Remove(optimization);
				}
			}

			// Reused optimizations are already in the list and fail the id check, so only newly
			// created ones are appended.
			optimizationList.ForEach(optimization =>
			{
				if (element.OptimizationList.All(x => (double)x.GetId() != optimization.Id) && element.SeverityList.DeletedList.All(x => (double)x.GetId() != optimization.Id))
				{
					element.OptimizationList.Add(optimization);
				}
			});
		}

		// 自动计算，更新DFMEA里的严重度失效模式的行动分析里面的AP值
		public virtual void StandardUpdate(double fmeaElementId)
		{
			// Severities and their actions are loaded together with the element because every AP
			// below is recomputed from them. An unknown id throws.
			DesignFmeaElement element = _designFmeaElementDao.GetById(fmeaElementId
												, new EagerLoadOptions().LoadWith(DesignFmeaElement.SeverityListProperty)
											   .LoadWith(DesignFmeaRiskSeverity.ActionListProperty));
			if (element == null)
				throw new EntityNotFoundException(typeof(DesignFmeaElement), fmeaElementId);

			// 标准化
			element.SeverityList?.ForEach(severity =>
			{
				severity.ActionList?.ForEach(action =>
				{
					// AP is recomputed only when S, O and D are all set. Otherwise it is cleared,
					// so an AP never outlives a missing input.
					if (severity.Severity.HasValue
						&& action.Occurrency.HasValue
						&& action.Detection.HasValue)
					{
						// The lookup uses the element's range plan and the DFMEA type.
						action.ApLevel = _fmeaStandardService.GetAp(element.FmeaRangePlanId, FmeaType.DFMEA
											, severity.Severity.Value
											, action.Occurrency.Value
											, action.Detection.Value);
					}
					else
						action.ApLevel = null;
				});
			});

			// One save of the element writes every recomputed AP.
			_designFmeaElementDao.Save(element);
		}
		/// <summary>
		/// Returns the severities stored under the given element's id, unchanged.
		/// </summary>
		public virtual EntityList<DesignFmeaRiskSeverity> GetFmeaRiskSeveritys(FmeaElementAnalyseBase fel)
		{
			return designFmeaRiskSeverityDao.GetListByFmeaId(fel.Id);
		}

		public virtual EntityList<DesignFmeaRiskSeverity> GetFmeaRiskSeveritysByNode(double fmeaId, double? selecNode)
		{
			// Loads the failures of the selected node and takes their parent failure ids, which
			// can include null. Those ids go with fmeaId to the severity lookup.
			EntityList<DesignFmeaFailure> designFmeaFailures = designFmeaFailureDao.FindMany(c => c.DesignFmeaElementId == selecNode, (PagingInfo)null, new EagerLoadOptions().LoadWithViewProperty());
			List<double?> fmeaFailureIds = designFmeaFailures.Select(c => c.ParentFailureId).ToList();
			return designFmeaRiskSeverityDao.GetListBySelectNode(fmeaId, fmeaFailureIds);
		}
	}
}
