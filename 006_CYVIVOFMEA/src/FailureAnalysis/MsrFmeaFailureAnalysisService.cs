/*
 * Handles the failure-analysis step of an MSR FMEA element: saving failure rows, submitting the
 * step, validating completeness and removing failures when functions are deleted. Save and Submit
 * load the focused element and pass the stage bookkeeping to FmeaBaseElementService under
 * FMEAStage.EffectivenessAnalysis, with Save handing in its row writes as a callback.
 * SubmitValidation adds a third rule beyond the per-function and parent-failure checks: each
 * failure of the focused element must be the parent of some failure on the listed elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.RiskAnalysis;

namespace CYVIVO.FMEA.FailureAnalysis
{
    public class MsrFmeaFailureAnalysisService : FmeaCoreElementService
    {
        private readonly MsrFmeaElementDao _msrFmeaElementDao;
        private readonly MsrFmeaFailureDao _msrFmeaFailureDao;
        private readonly FmeaBaseElementService _fmeaBaseElementService;
        private readonly MsrFmeaRiskAnalysisService msrFmeaRiskAnalysisService;

        public MsrFmeaFailureAnalysisService(MsrFmeaElementDao msrFmeaElementDao,
            MsrFmeaFailureDao msrFmeaFailureDao,
            FmeaBaseElementService fmeaBaseElementService,
             MsrFmeaRiskAnalysisService msrFmeaRiskAnalysisService)
        {
            _msrFmeaElementDao = msrFmeaElementDao;
            _msrFmeaFailureDao = msrFmeaFailureDao;
            _fmeaBaseElementService = fmeaBaseElementService;
            this.msrFmeaRiskAnalysisService = msrFmeaRiskAnalysisService;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="mainMsrFmeaElementId"></param>
        /// <param name="failureList"></param>
        public virtual void Save(double mainMsrFmeaElementId, EntityList<MsrFmeaFailure> failureList)
        {
            var mainMsrFmeaElement = _msrFmeaElementDao.GetById(mainMsrFmeaElementId);
            // Deleted ids are captured before the callback is built, so the relation delete sees
            // the rows the caller removed.
            List<double> deleteIds = failureList.DeletedList?.Select(c => (double)c.GetId()).ToList();
            //原因表或者失效影响表父节点数据id集合
            var deletedParentIds = failureList.DeletedList.Select(c => (double)c.GetProperty(MsrFmeaFailure.MsrFmeaElementIdProperty)).ToList();
            // Owners of both kept and deleted rows count as touched. Rows under elements 4 and 4
            // plus a deleted one under 8 give [4, 4, 8].
            var parentMsrFmeaElementIds = failureList.Select(c => c.MsrFmeaElementId).ToList();
            if (deletedParentIds.IsNotEmpty()) parentMsrFmeaElementIds.AddRange(deletedParentIds);

            //判断父节点数据中是否包含当前聚焦节点数据
            var isSelfUpdate = parentMsrFmeaElementIds.Exists(c => c == mainMsrFmeaElementId);

            //删除聚焦节点自身的父节点（前置节点）
            var parentMsrFmeaElementList = _msrFmeaElementDao.GetListByIds(parentMsrFmeaElementIds.Where(c => c != mainMsrFmeaElementId).ToList());
            // Rows are saved first, and the effect and cause relations of the deleted rows are
            // removed afterwards through the DAO directly; FmeaBaseElementService.Save decides
            // when this runs.
            Action extraOperationAction = () =>
              {
                  _msrFmeaFailureDao.Save(failureList);
                  //删除失效原因
                  _msrFmeaFailureDao.DeleteFailureRelation(deleteIds);
              };
            // isSelfUpdate is true when any touched row belongs to the focused element; the
            // remaining owner ids, focus excluded, are loaded as the parent list. With focus 4 and
            // [4, 4, 8], isSelfUpdate is true and element 8 is passed.
            _fmeaBaseElementService.Save(mainMsrFmeaElement, isSelfUpdate, parentMsrFmeaElementList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.EffectivenessAnalysis, extraOperationAction);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="mainMsrFmeaElementId">MsrFMEA失效分析表主键值</param>
        public virtual void Submit(double mainMsrFmeaElementId)
        {
            var mainMsrFmeaElement = _msrFmeaElementDao.GetById(mainMsrFmeaElementId);

            //判断是否走改版流程
            var isUpData = mainMsrFmeaElement.ElementUpdateStatus == ElementUpdateStatus.Updating;

            //获取同级元素节点
            var siblingList = _msrFmeaElementDao.GetList(mainMsrFmeaElement.TreePId, mainMsrFmeaElement.Id, true);
            // The sibling query passes an extra true flag; the inherited BeforeSubmit then filters
            // the result against the function-analysis stage.
            siblingList = BeforeSubmit(siblingList, mainMsrFmeaElement, FMEAStage.FunctionAnalysis);

            //测量系统第三步骤提交时校验分析完成度逻辑
            _fmeaBaseElementService.Submit(mainMsrFmeaElement, isUpData, siblingList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.EffectivenessAnalysis, null);

            // Runs only after the base Submit returns; an exception there leaves severity data
            // unsynced.
            msrFmeaRiskAnalysisService.SycnFailureToFmeaSeverity(mainMsrFmeaElementId);
        }

        /// <summary>
        /// All checks append to one builder, so every problem is reported together; the method
        /// returns true only when no message was added.
        /// </summary>
        public override bool SubmitValidation<T>(T parentElement, T focusElement, EntityList<T> childrenElements, out string errorMsg)
        {
            var mainMsrFmeaElement = parentElement as MsrFmeaElement;
            var focusMsrFmeaElement = focusElement as MsrFmeaElement;
            var msrFmeaElements = childrenElements as EntityList<MsrFmeaElement>;
            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();

            //校验父功能、聚焦功能对应的失效
            ValidationFailureForFunction(mainMsrFmeaElement, stringBuilder);
            ValidationFailureForFunction(focusMsrFmeaElement, stringBuilder);
            ValidationParentFailure(focusMsrFmeaElement, stringBuilder);
            // This loop must run before the failure-mode check, because it is where each listed
            // element's FailureList gets loaded; ValidationFailureReasonForFailureMode reads those
            // lists without loading them.
            foreach (var msrFmeaElement in msrFmeaElements)
            {
                //校验兄弟子功能对应的失效
                ValidationFailureForFunction(msrFmeaElement, stringBuilder);
                ValidationParentFailure(msrFmeaElement, stringBuilder);
            }
            //校验失效模式是否维护原因
            ValidationFailureReasonForFailureMode(focusMsrFmeaElement, msrFmeaElements, stringBuilder);
            errorMsg = stringBuilder.ToString();

            return errorMsg == string.Empty;
        }

        /// <summary>
        /// 校验失效分析：是否每个功能都维护失效
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationFailureForFunction(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;

            element.GetAllChildData(c => c.FunctionList, false);
            element.GetAllChildData(c => c.FailureList, false);
            foreach (var function in element.FunctionList)
            {
                // A function passes when at least one failure points at its id. Functions A and B
                // with failures only on A add one message, naming B.
                var result = element.FailureList.Any(c => c.FunctionId == function.Id);
                if (!result)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]功能至少要有一个失效".L10nFormat(element.Name, function.Function));
                    stringBuilder.AppendLine();
                }
            }
        }
        /// <summary>
        /// 校验失效分析：是否维护父失效（FE链）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationParentFailure(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            // Top-level elements, which have no TreePId, are skipped; on any other element, each
            // failure lacking a ParentFailureId adds one message.
            if (element == null || element.TreePId == null) return;
            element.GetAllChildData(c => c.FailureList, false);
            foreach (var failure in element.FailureList)
            {
                if (failure.ParentFailureId == null)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]失效没有维护父失效".L10nFormat(element.Name, failure.Description));
                    stringBuilder.AppendLine();
                }

            }
        }

        /// <summary>
        /// 校验失效分析：失效模式是否维护原因
        /// </summary>
        /// <param name="focusElement"></param>
        /// <param name="childrenElements"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationFailureReasonForFailureMode(MsrFmeaElement focusElement, EntityList<MsrFmeaElement> childrenElements, StringBuilder stringBuilder)
        {
            // Only the focused element's FailureList is loaded here; the listed elements' lists
            // come from the earlier validation loop.
            if (focusElement == null) return;
            focusElement.GetAllChildData(c => c.FailureList, false);

            var failureList = new List<MsrFmeaFailure>();
            foreach (var item in childrenElements)
            {
                // Failures of all listed elements are pooled, so a cause on any one of them
                // satisfies a failure mode.
                failureList.AddRange(item.FailureList);
            }
            foreach (var failure in focusElement.FailureList)
            {
                // A failure mode passes when some pooled failure names it as ParentFailureId.
                // Example: child failures with parents 10 and 11 satisfy focus failure 10, while a
                // focus failure 12 would add a message.
                var flag = failureList.Exists(c => c.ParentFailureId == failure.Id);
                if (!flag)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]失效模式至少维护一个失效原因".L10nFormat(focusElement.Name, failure.Description));
                    stringBuilder.AppendLine();
                }

            }
        }

        /// <summary>
        /// 当MSR功能删除时，删除此功能下的失效
        /// </summary>
        /// <param name="funcIds"></param>
        public virtual void DeleteFailureByFuncIds(List<double> funcIds)
        {
            //删除MSR失效表
            var list = _msrFmeaFailureDao.FindMany(c => funcIds.Contains(c.FunctionId)).AsEntityList();
            // Rows are marked Deleted and saved as one list before their ids drive the relation
            // delete; with no matching failures, that delete is called with an empty list.
            list.ForEach(fauil =>
            {
                fauil.PersistenceStatus = PersistenceStatus.Deleted;
            });
            _msrFmeaFailureDao.Save(list);

            //删除影响列表和原因列表
            var failIds = list.Select(c => c.Id).ToList();
            _msrFmeaFailureDao.DeleteFailureRelation(failIds);
        }
    }
}
