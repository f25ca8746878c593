/*
 * Runs the optimization step of a design FMEA: it serves view data, optimization records and chart
 * data, and finishes an element by turning its improvement measures into experience-library
 * records. Finishing works inside one transaction: stored optimizations and measures are merged
 * into the element, every required field is checked, and then the element and its status records
 * are saved. After that transaction, each measure is traced through the stored failure chain
 * (child, focus and parent failure) into experience elements and details. Chart requests go to the
 * injected OptimizationElementService. The base class receives the experience-element DAO and the
 * version lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.Experiences;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.RiskAnalysis;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.FMEA.Standards;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;

namespace CYVIVO.FMEA.Optimizations
{
    public class DesignFmeaOptimizationService : OptimizationElementService
    {
        private readonly DesignFmeaElementDao _designFmeaElementDao;
        private readonly DesignFmeaOptimizationDao _designFmeaOptimizationDao;
        /// <summary>
        /// A separate OptimizationElementService instance, used only for the Pareto and matrix
        /// chart builders, apart from the inherited base behaviour.
        /// </summary>
        private readonly OptimizationElementService _optimizationElementService;
        private readonly FmeaExperienceDao _fmeaExperienceDao;
        private readonly DesignFmeaOptMeasureDao _designFmeaOptMeasureDao;
        private readonly FmeaElementDao _fmeaElementDao;
        private readonly FmeaElementStagePlanDao _fmeaElementStagePlanDao;
        private readonly DesignFmeaFunctionDao _designFmeaFunctionDao;
        private readonly DesignFmeaFailureDao _designFmeaFailureDao;
        private readonly DesignFmeaRiskActionDao _designFmeaRiskActionDao;
        private readonly DesignFmeaRiskSeverityDao _designFmeaRiskSeverityDao;
        /// <summary>
        /// The experience-element DAO goes only to the base constructor and is not stored in a
        /// field here; the other DAOs are kept for this class's queries and saves.
        /// </summary>
        public DesignFmeaOptimizationService(DesignFmeaElementDao designFmeaElementDao,
            DesignFmeaOptimizationDao designFmeaOptimizationDao, OptimizationElementService optimizationElementService,
            FmeaExperienceDao fmeaExperienceDao,FmeaExpElementDao fmeaExpElementDao,DesignFmeaOptMeasureDao designFmeaOptMeasureDao , FmeaElementDao fmeaElementDao,
            FmeaElementStagePlanDao fmeaElementStagePlanDao,DesignFmeaFunctionDao designFmeaFunctionDao,DesignFmeaFailureDao designFmeaFailureDao, DesignFmeaRiskActionDao designFmeaRiskActionDao, DesignFmeaRiskSeverityDao designFmeaRiskSeverityDao)	
            :base(fmeaExpElementDao)
        {
            _designFmeaElementDao = designFmeaElementDao;
            _designFmeaOptimizationDao = designFmeaOptimizationDao;
            _optimizationElementService = optimizationElementService;
            _fmeaExperienceDao = fmeaExperienceDao;
            _designFmeaOptMeasureDao = designFmeaOptMeasureDao;
            _fmeaElementDao = fmeaElementDao;
            _fmeaElementStagePlanDao = fmeaElementStagePlanDao;
            _designFmeaFunctionDao = designFmeaFunctionDao;
            _designFmeaFailureDao = designFmeaFailureDao;
            _designFmeaRiskActionDao = designFmeaRiskActionDao;
            _designFmeaRiskSeverityDao = designFmeaRiskSeverityDao;
        }

        public virtual DesignFmeaElementViewModel GetLayoutViewMode(FmeaElementAnalyseBase fel)
        {
            // MainComponentData comes from the element DAO keyed by the tree parent id and the
            // element id. OptimizationList holds every optimization whose DesignFmeaElementId
            // equals this element's id.
            var viewModel = new DesignFmeaElementViewModel
            {
                MainComponentData = _designFmeaElementDao.GetList(fel.TreePId,fel.Id),
                OptimizationList = _designFmeaOptimizationDao.FindMany(c=>c.DesignFmeaElementId==fel.Id)
            };
            return viewModel;
        }

        /// <summary>
        /// 根据节点id获取优化措施信息
        /// </summary>
        /// <param name="fmeaId"></param>
        /// <param name="selecNode"></param>
        /// <returns></returns>
        public virtual EntityList<DesignFmeaOptimization> GetFmeaOptimizationByNode(double fmeaId, double? selecNode)
        {
            // Loads the failures that belong to the selected tree node, with their view properties
            // eager-loaded. Only their ids are used after this.
            var failureAryResult = _designFmeaFailureDao.FindMany(c => c.DesignFmeaElementId == selecNode, null,
                new EagerLoadOptions().LoadWithViewProperty());
            var failureIds = failureAryResult.Select(c => c.Id).ToList();
            // The failure ids narrow the optimizations of the given FMEA. For example, failures 11
            // and 12 under the node give only the optimizations tied to those two ids.
            return _designFmeaOptimizationDao.GetListByFauilIds(fmeaId, failureIds);
        }

        /// <summary>
        /// 完成FMEA
        /// </summary>
        /// <param name="element"></param>
        public virtual void FinishFmea(DesignFmeaElement element)
        {
            // Merging, validation and the three kinds of saves all run in one scope. When
            // validation throws, Complete is never reached, so the element and its status changes
            // are not committed.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                //合并缓存数据
                element = CombineOptimizationData(element);

                string errorMsg;
                //判断数据完整性
                if (!ValidationOptimizationIntegrity(element, out errorMsg)) throw new ValidationException(errorMsg);
                
                // The element is saved before UpdateFmeaState, which then saves the related rows,
                // the FMEA element and the stage plan in the same scope.
                _designFmeaElementDao.Save(element);
                UpdateFmeaState(element);
                scope.Complete();
            }
            // Runs after the scope has completed, so experience records are built from the merged
            // element outside the finishing transaction.
            BuildFmeaExperience(element);
        }

        /// <summary>
        /// 更新FMEA状态
        /// </summary>
        /// <param name="element"></param>
        private void UpdateFmeaState(DesignFmeaElement element)
        {
            // Reloads the sibling or child element rows through the same TreePId/Id lookup used
            // for the layout view, so their update flags can be cleared below.
            var elementList = _designFmeaElementDao.GetList(element.TreePId, element.Id);
            element.FmeaElement.ElementStatus = FmeaElementStatus.Finish;
            // The finish time comes from the database clock, while ReviseTime uses the local
            // machine clock.
            element.FmeaElement.ActualFinishTime = _fmeaElementDao.GetDbTime();
            element.FmeaElement.ReviseTime = DateTime.Now;
            if(!element.IsFinished)element.IsFinished = true;
            // Takes the first stage plan of the Optimize stage from the element's stage list. That
            // plan is marked finished and saved at the end.
            var stagePlan = element.FmeaElement.StageList.FirstOrDefault(c => c.Stage == FMEAStage.Optimize);
            stagePlan.FmeaStageStatus = FmeaStageStatus.Finish;
            // Each loaded element row gets ElementUpdateStatus.None and is saved on its own, one
            // Save call per row.
            elementList.ForEach(item =>
            {
                item.ElementUpdateStatus = ElementUpdateStatus.None;
                _designFmeaElementDao.Save(item);
            });
            _fmeaElementDao.Save(element.FmeaElement);
            _fmeaElementStagePlanDao.Save(stagePlan);
        }

        /// <summary>
        /// 合并优化数据
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual DesignFmeaElement CombineOptimizationData(DesignFmeaElement element)
        {
            // Stored optimizations and measures are both fetched by the element id. Measures are
            // matched to their optimization below through OptimizationId.
            var designFmeaOptimizationList=_designFmeaOptimizationDao.GetListByFmeaId(element.Id);
            var measureList = _designFmeaOptMeasureDao.GetListByFmeaId(element.Id);
            if (designFmeaOptimizationList.IsNotEmpty())
            {
                designFmeaOptimizationList.ForEach(srcOptimization =>
                {
                    // A stored optimization is added only if no in-memory item has its id and it
                    // is not in the DeletedList. A record the user removed is therefore not
                    // brought back. Example: in-memory ids {1}, deleted {2}, stored {1,2,3} adds
                    // only 3.
                    if (element.OptimizationList.All(x => x.Id != srcOptimization.Id) && !element.OptimizationList.DeletedList.Any(x => (double)x.GetId() == srcOptimization.Id))
                    {
                        element.OptimizationList.Add(srcOptimization);
                        // The added record came from the database, so it is marked saved rather
                        // than left as new.
                        srcOptimization.MarkSaved();
                    }
                });
            }
            // This runs over the merged list, so optimizations just added from storage also
            // receive their stored measures.
            element.OptimizationList.ForEach(optimization =>
            {
                // Makes a fresh copy of the stored measures for each optimization and keeps those
                // whose OptimizationId matches this optimization's id.
                var existMeasureList = measureList.ToList().FindAll(c => c.OptimizationId == optimization.Id);
                if (existMeasureList.IsNotEmpty())
                    existMeasureList.ForEach(srcMeasure =>
                    {
                        // Same rule as for optimizations: skip a measure whose id is already in
                        // the list or was deleted from it.
                        if (optimization.MeasureList.All(x => x.Id != srcMeasure.Id) && !optimization.MeasureList.DeletedList.Any(x => (double)x.GetId() == srcMeasure.Id))
                        {
                            optimization.MeasureList.Add(srcMeasure);
                            srcMeasure.MarkSaved();
                        }
                    });
            });
            return element;
        }

        /// <summary>
        /// 验证Fmea的优化数据完整性
        /// </summary>
        /// <param name="element"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public virtual bool ValidationOptimizationIntegrity(DesignFmeaElement element, out string errorMsg)
        {
            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();
            // An element with no optimizations passes with an empty message.
            if (element.OptimizationList.IsNotEmpty())
            {
                foreach (var optimization in element.OptimizationList)
                {
                    // A High or Middle AP requires at least one measure. For any other AP,
                    // including an unset one, measures are optional but are still checked when
                    // present.
                    if (optimization.ApLevel == ApLevel.High ||optimization.ApLevel == ApLevel.Middle)
                    {
                        if (optimization.MeasureList.IsNotEmpty())
                        {
                            string message = string.Empty;
                            if (!ValidationOptimizationAndMeasure(optimization, out message))
                            {
                                stringBuilder.Append(message);
                                stringBuilder.AppendLine();
                            }
                        }
                        else
                        {
                            // The placeholder is filled with the failure reason, which falls back
                            // to the failure description. Each message ends with a line break, so
                            // the caller receives one problem per line.
                            stringBuilder.Append("[{0}]的Ap为H或M时，优化措施不能为空".L10nFormat(GetFailureReason(optimization)));
                            stringBuilder.AppendLine();
                        }
                    }
                    else
                    {
                        if (optimization.MeasureList.IsNotEmpty())
                        {
                            string message = string.Empty;
                            if (!ValidationOptimizationAndMeasure(optimization, out message))
                            {
                                stringBuilder.Append(message);
                                stringBuilder.AppendLine();
                            }
                        }
                    }
                }
            }
            errorMsg = stringBuilder.ToString();
            // True only when no optimization added a message. The joined text is what FinishFmea
            // throws as a ValidationException.
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// Checks only the three original ratings on an OptimizationCore and appends to the
        /// caller's builder instead of returning a flag. It labels messages with FailureReason
        /// directly, with no fallback to the failure description.
        /// </summary>
        public virtual void ValidationIntegrity(OptimizationCore optimization, StringBuilder stringBuilder)
        {
            if (!optimization.Severity.HasValue)
            {
                stringBuilder.Append("[{0}]的[严重度]不能为空".L10nFormat(optimization.FailureReason));
                stringBuilder.AppendLine();
            }
            if (!optimization.Occurance.HasValue)
            {
                stringBuilder.Append("[{0}]的[发生度]不能为空".L10nFormat(optimization.FailureReason));
                stringBuilder.AppendLine();
            }
            if (!optimization.Detection.HasValue)
            {
                stringBuilder.Append("[{0}]的[探测度]不能为空".L10nFormat(optimization.FailureReason));
                stringBuilder.AppendLine();
            }
        }

        /// <summary>
        /// 获取原因
        /// </summary>
        /// <param name="optimization"></param>
        /// <returns></returns>
        private string GetFailureReason(DesignFmeaOptimization optimization)
        {
            // A null or empty FailureReason falls back to the linked failure's description. Every
            // validation message here is labelled through this method.
            if (optimization.FailureReason.IsNullOrEmpty())
            {
                return optimization.Failure.Description;
            }
            return optimization.FailureReason;
        }

        /// <summary>
        /// 验证优化数据和措施数据
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ValidationOptimizationAndMeasure(DesignFmeaOptimization optimization, out string msg)
        {
            var stringBuilder = new StringBuilder();
            string message1 = string.Empty;
            // Both checks always run, so one call reports missing ratings and missing measure
            // fields together.
            if (!ValidationOptimizationRequire(optimization, out message1))
            {
                // The inner message already ends in a line break, so the added AppendLine leaves a
                // blank line between the two groups.
                stringBuilder.Append(message1);
                stringBuilder.AppendLine();
            }
            string message2 = string.Empty;
            if (!ValidationMeasureRequire(optimization, out message2))
            {
                stringBuilder.Append(message2);
                stringBuilder.AppendLine();
            }
            msg = stringBuilder.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// 验证优化措施数据的必填项
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ValidationMeasureRequire(DesignFmeaOptimization optimization, out string msg)
        {
            var stringBuilder = new StringBuilder();

            // Every measure is checked on its own, and each message names the optimization's
            // failure reason, not the measure. Example: two measures that both lack a detection
            // measure produce two identical lines.
            foreach (var measure in optimization.MeasureList)
            {
                if (measure.PreventMeasure.IsNullOrEmpty())
                {
                    stringBuilder.Append("[{0}]的优化措施的[预防措施]不能为空".L10nFormat(GetFailureReason(optimization)));
                    stringBuilder.AppendLine();
                }
                if (measure.DetectMeasure.IsNullOrEmpty())
                {
                    stringBuilder.Append("[{0}]的优化措施的[探测措施]不能为空".L10nFormat(GetFailureReason(optimization)));
                    stringBuilder.AppendLine();
                }
                // Requiring a liable person here is what lets SetExpDetail read
                // LiablePersonId.Value for every measure of a finished element.
                if (!measure.LiablePersonId.HasValue)
                {
                    stringBuilder.Append("[{0}]的优化措施的[责任人]不能为空".L10nFormat(GetFailureReason(optimization)));
                    stringBuilder.AppendLine();
                }
                if (!measure.PlanFinishTime.HasValue)
                {
                    stringBuilder.Append("[{0}]的优化措施的[计划完成时间]不能为空".L10nFormat(GetFailureReason(optimization)));
                    stringBuilder.AppendLine();
                }
            }
            msg = stringBuilder.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// 验证优化措施的必填项
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool ValidationOptimizationRequire(DesignFmeaOptimization optimization, out string msg)
        {
            var stringBuilder = new StringBuilder();
            // These are the re-evaluated S, O and D ratings and the AP after optimization, which
            // are required whenever the optimization has measures.
            if (!optimization.Severity.HasValue)
            {
                stringBuilder.Append("[{0}]的[严重度S（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                stringBuilder.AppendLine();
            }
            if (!optimization.Occurance.HasValue)
            {
                stringBuilder.Append("[{0}]的[发生度O（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                stringBuilder.AppendLine();
            }
            if (!optimization.Detection.HasValue)
            {
                stringBuilder.Append("[{0}]的[探测度D（再评估）]不能为空".L10nFormat(GetFailureReason(optimization)));
                stringBuilder.AppendLine();
            }
            if (!optimization.ApLevel.HasValue)
            {
                stringBuilder.Append("[{0}]的[优化后AP]不能为空".L10nFormat(GetFailureReason(optimization)));
                stringBuilder.AppendLine();
            }
            msg = stringBuilder.ToString();
            return msg == string.Empty;
        }

        /// <summary>
        /// 创建Fmea经验库
        /// </summary>
        /// <param name="element"></param>
        private void BuildFmeaExperience(DesignFmeaElement element)
        {
            // One experience record exists per range plan. It is reused when found and created
            // otherwise.
            var fmeaExperience = _fmeaExperienceDao.GetFmeaExperienceByFmeaRangePlanId(element.FmeaRangePlanId);
            if (fmeaExperience == null)
            {
                var fmeaPlan = element.FmeaRangePlan;
                // A new experience is filled from the range plan, so a missing plan stops the
                // build with EntityNotFoundException.
                if (fmeaPlan == null) throw new EntityNotFoundException(typeof(FmeaRangePlan), element.FmeaRangePlanId);
                fmeaExperience = new FmeaExperience()
                {
                    FmeaRangePlanId = element.FmeaRangePlanId,
                    ItemId = fmeaPlan.ItemId,
                    ItemName = fmeaPlan.Item?.Name,
                    FmeaType = FmeaType.DFMEA,
                    FmeaStandardName = fmeaPlan?.FmeaStandard?.Name,
                    SecurityLevel = fmeaPlan.SecurityLevel,
                    ResponsiblePersonName = fmeaPlan.ResponsiblePerson.Name
                };
                // The id is generated now because the experience elements built below store
                // FmeaExperienceId before anything is saved.
                fmeaExperience.GenerateId();
            }
            else
            {
                // An existing record only gets its item name filled in when empty. It is then
                // saved as modified here and saved again at the end of the method.
                if (fmeaExperience.ItemName.IsNullOrEmpty())
                    fmeaExperience.ItemName = element?.FmeaRangePlan?.Item?.Name;
                fmeaExperience.PersistenceStatus = PersistenceStatus.Modified;
                RepositoryFactory.Save(fmeaExperience);
            }

            var fmeaExpElements = new List<FmeaExpElement>();
            var measureList = new List<DesignFmeaOptMeasure>();
            //构建措施集合
            element.OptimizationList.ForEach(optimization => { measureList.AddRange(optimization.MeasureList); });

            //获取数据库已存数据
            var dataBaseFmeaElementList = _designFmeaElementDao
                .FindMany(c => c.FmeaRangePlanId == element.FmeaRangePlanId).ToList();
            List<double> fmeaElementIds = dataBaseFmeaElementList?.Select(c => c.Id).ToList();
            var dataBaseFunctionList = _designFmeaFunctionDao
                .FindMany(c => fmeaElementIds.Contains(c.DesignFmeaElementId)).ToList();
            var dataBaseFailureList =
                _designFmeaFailureDao.FindMany(c => fmeaElementIds.Contains(c.DesignFmeaElementId)).ToList();
            // Optimizations, risk severities and, through the severity ids, risk actions are
            // limited to the element being finished.
            var dataBaseOptimizationList = _designFmeaOptimizationDao
                .FindMany(c => c.DesignFmeaElementId == element.Id).ToList();
            var dataBaseFmeaRiskSeverityList = _designFmeaRiskSeverityDao
                .FindMany(c => c.FmeaElementId == element.Id).ToList();
            var fmeaRiskSeverityIds = dataBaseFmeaRiskSeverityList?.Select(c => c.Id).ToList();
            var dataBaseFmeaRiskActionList = 
                    _designFmeaRiskActionDao.FindMany(c => fmeaRiskSeverityIds.Contains(c.SeverityId))?.ToList();

            // Each measure adds one detail row. Detail rows share an experience element when their
            // parent, focus and child element names match.
            measureList.ForEach(measure => SetExpDetail(measure, fmeaExperience, fmeaExpElements,
                dataBaseFmeaElementList, dataBaseFunctionList, dataBaseFailureList, dataBaseOptimizationList,
                dataBaseFmeaRiskSeverityList, dataBaseFmeaRiskActionList));
            _fmeaExperienceDao.Save(fmeaExperience);
            // The new experience elements, each carrying its detail list, are saved together after
            // the experience itself.
            _fmeaExpElementDao.Save(fmeaExpElements.AsEntityList());
        }

        //将数据组装到经验元素明细中
        private void SetExpDetail(DesignFmeaOptMeasure measure, FmeaExperience fmeaExperience, List<FmeaExpElement> fmeaExpElements,
            List<DesignFmeaElement> dataBaseFmeaElementList, List<DesignFmeaFunction> dataBaseFunctionList,
            List<DesignFmeaFailure> dataBaseFailureList, List<DesignFmeaOptimization> dataBaseOptimizationList,
            List<DesignFmeaRiskSeverity> dataBaseFmeaRiskSeverityList, List<DesignFmeaRiskAction> dataBaseFmeaRiskActionList)
        {
            // The measure's optimization is looked up in the stored list for this element, not in
            // the in-memory list.
            DesignFmeaOptimization optimization = dataBaseOptimizationList.FirstOrDefault(c => c.Id == measure.OptimizationId);
            var childrenFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == optimization.FailureId);
            var childrenChildrenFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == childrenFailure?.FunctionId);
            // Takes the first risk action recorded for the child failure. Its SeverityId then
            // selects the severity rating shown in the detail.
            var riskAcion = dataBaseFmeaRiskActionList.FirstOrDefault(c => c.FailureId == childrenFailure.Id);            //根据failureid获取风险措施
            var childrenRiskeSeverity = dataBaseFmeaRiskSeverityList.FirstOrDefault(c => c.Id == riskAcion?.SeverityId);
            var childrenFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == childrenFailure?.DesignFmeaElementId);

            // The focus failure is the child's ParentFailureId, and the parent failure is the
            // focus failure's ParentFailureId. A missing link leaves every later lookup and name
            // as null.
            var focusFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == childrenFailure?.ParentFailureId);
            var focusFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == focusFailure?.FunctionId);
            var focusFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == focusFailure?.DesignFmeaElementId);

            var parentFailure = dataBaseFailureList.FirstOrDefault(c => c.Id == focusFailure?.ParentFailureId);
            var parentFunction = dataBaseFunctionList.FirstOrDefault(c => c.Id == parentFailure?.FunctionId);
            var parentFmeaElement = dataBaseFmeaElementList.FirstOrDefault(c => c.Id == parentFailure?.DesignFmeaElementId);

            // Grouping is by element names within this batch only. Example: two measures whose
            // failures sit under the same parent, focus and child elements go into one experience
            // element with two details.
            var fmeaExpElement = fmeaExpElements.Find(c =>
                c.ParentElement == parentFmeaElement?.Name
                && c.FocusElement == focusFmeaElement?.Name
                && c.ChildElement == childrenFmeaElement?.Name);
            // The version is looked up on every call from the experience id and the focus and
            // parent element names, but it is used only when a new experience element is created.
            double version = GetExperienceVeson(fmeaExperience.Id, focusFmeaElement?.Name, parentFmeaElement?.Name);
            if (fmeaExpElement == null)
            {
                fmeaExpElement = new FmeaExpElement();
                fmeaExpElement.GenerateId();
                fmeaExpElement.Version = version;
                fmeaExpElement.FmeaExperienceId = fmeaExperience.Id;
                fmeaExpElement.ParentElement = parentFmeaElement?.Name;
                fmeaExpElement.FocusElement = focusFmeaElement?.Name;
                fmeaExpElement.ChildElement = childrenFmeaElement?.Name;
                fmeaExpElements.Add(fmeaExpElement);
            }
            // Values from before optimization (prevention and detection controls, O, D, AP) come
            // from the risk action. The re-evaluated values, evidence and remark come from the
            // optimization, and the measure supplies the planned actions and the liable person.
            var expDetail = new FmeaExpElementDetail
            {
                FmeaExpElementId = fmeaExpElement.Id,
                ParentFunction = parentFunction?.Function,
                FocusFunction = focusFunction?.Function,
                ChildFunction = childrenChildrenFunction?.Function,
                ParentFailure = parentFailure?.Description,
                Severity = childrenRiskeSeverity?.Severity,
                FocusFailure = focusFailure?.Description,
                ChildFailure = childrenFailure?.Description,
                PreventControl = riskAcion?.PreventControl,
                Occurance = riskAcion?.Occurrency,
                DetectControl = riskAcion?.DetectionControl,
                Detection = riskAcion?.Detection,
                ApLevel = riskAcion?.ApLevel.IsNotNull() ?? false ? riskAcion.ApLevel.Value : ApLevel.Low,
                PreventMeasure = measure.PreventMeasure,
                DetectMeasure = measure.DetectMeasure,
                PlanFinishTime = measure.PlanFinishTime,
                Evidence = optimization?.Evidence,
                ExecuteTime = optimization?.ExecuteTime,
                OptSeverity = optimization?.Severity,
                OptOccurance = optimization?.Occurance,
                OptDetection = optimization?.Detection,
                OptApLevel = optimization?.ApLevel.IsNotNull() ?? false ? optimization.ApLevel.Value : ApLevel.Low,
                Remark = optimization?.Remark,
                LiablePersonId = measure.LiablePersonId.Value,
                MeasureStatus = measure.MeasureStatus
            };
            fmeaExpElement.DetailList.Add(expDetail);
        }

        /// <summary>
        /// 获取pareto图
        /// </summary>
        /// <param name="fmeaId"></param>
        /// <returns></returns>
        public virtual ParetoChartViewModel GetFmeaParetoStore(double fmeaId)
        {
            // The optimizations of the FMEA are copied into an EntityList of the base type
            // OptimizationCore, because that is what GetPareto receives.
            var optimizationList = _designFmeaOptimizationDao.GetListByFmeaId(fmeaId);
            var entityList = new EntityList<OptimizationCore>();
            entityList.AddRange(optimizationList);
            return _optimizationElementService.GetPareto(entityList);
        }

        /// <summary>
        /// 获取矩阵图
        /// </summary>
        /// <param name="fmeaElementId"></param>
        /// <param name="matrixType"></param>
        /// <returns></returns>
        public virtual List<MatrixChartViewModel> GetMatrixStore(double fmeaElementId, string matrixType)
        {
            List<MatrixChartViewModel> matrixList = new List<MatrixChartViewModel>();
            // The id passed in is resolved to its design element first. An unknown id returns an
            // empty list instead of failing.
            var element = _designFmeaElementDao.GetByElementId(fmeaElementId);
            if (element == null) return matrixList;
            // Optimizations are fetched by the design element's own id, not by the id that was
            // passed in.
            var optimizationList = _designFmeaOptimizationDao.GetListByFmeaId(element.Id);
            if (optimizationList.IsNotEmpty())
            {
                // The chart builder is called only when optimizations exist. It receives the list
                // to fill and the requested matrix type, and its result replaces matrixList.
                matrixList =_optimizationElementService.CreateMatrixChartViewModel(optimizationList.AsEntityList<OptimizationCore>(),matrixList,matrixType);
            }
            return matrixList;
        }
    }
}
