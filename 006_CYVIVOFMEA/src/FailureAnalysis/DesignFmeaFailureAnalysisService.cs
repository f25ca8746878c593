/*
 * Handles the failure-analysis step of a design FMEA element: saving its failure rows, submitting
 * the step, validating completeness and removing failures when functions are deleted. Save and
 * Submit both load the focused element by id and pass the stage bookkeeping to
 * FmeaBaseElementService under FMEAStage.EffectivenessAnalysis. Save hands its own row writes to
 * that service as a callback. SubmitValidation overrides the base-class check and gathers every
 * problem into one message string. A submit ends by syncing failures to the risk-analysis severity
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.RiskAnalysis;

namespace CYVIVO.FMEA.FailureAnalysis
{
    public class DesignFmeaFailureAnalysisService : FmeaCoreElementService
    {
        private readonly DesignFmeaElementDao _designFmeaElementDao;
        private readonly DesignFmeaFailureDao _designFmeaFailureDao;
        private readonly FmeaBaseElementService _fmeaBaseElementService;
        private readonly DesignFmeaRiskAnalysisService designFmeaRiskAnalysisService;

        public DesignFmeaFailureAnalysisService(DesignFmeaElementDao designFmeaElementDao,
            DesignFmeaFailureDao designFmeaFailureDao,
            FmeaBaseElementService fmeaBaseElementService,
            DesignFmeaRiskAnalysisService designFmeaRiskAnalysisService)
        {
            _designFmeaElementDao = designFmeaElementDao;
            _designFmeaFailureDao = designFmeaFailureDao;
            _fmeaBaseElementService = fmeaBaseElementService;
            this.designFmeaRiskAnalysisService = designFmeaRiskAnalysisService;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="mainDesignFmeaElementId"></param>
        /// <param name="failureList"></param>
        public virtual void Save(double mainDesignFmeaElementId, EntityList<DesignFmeaFailure> failureList)
        {
            var mainDesignFmeaElement = _designFmeaElementDao.GetById(mainDesignFmeaElementId);
            // Ids of rows the caller removed from the list are captured now, so the callback below
            // still sees them; they are cast to double to match the id type of the relation
            // delete.
            List<double> deleteIds = failureList.DeletedList?.Select(c => (double)c.GetId()).ToList();
            //设计失效原因表或者失效影响表父节点数据id集合
            var deletedParentIds = failureList.DeletedList.Select(c => (double)c.GetProperty(DesignFmeaFailure.DesignFmeaElementIdProperty)).ToList();
            // Owner ids come from both kept and deleted rows, so an element that only lost
            // failures still counts as touched. Example: rows under elements 5 and 7 plus a
            // deleted row under 9 give [5, 7, 9]; duplicates are not removed.
            var parentDesignFmeaElementIds = failureList.Select(c => c.DesignFmeaElementId).ToList();
            if (deletedParentIds.IsNotEmpty()) parentDesignFmeaElementIds.AddRange(deletedParentIds);

            //判断父节点数据中是否包含当前聚焦节点数据
            var isSelfUpdate = parentDesignFmeaElementIds.Exists(c => c == mainDesignFmeaElementId);

            //删除聚焦节点自身的父节点（前置节点）
            var parentDesignFmeaElementList = _designFmeaElementDao.GetListByIds(parentDesignFmeaElementIds.Where(c => c != mainDesignFmeaElementId).ToList());
            // Deferred work: the failure rows are saved first, and only then are the effect and
            // cause relations of the deleted rows removed; FmeaBaseElementService.Save decides
            // when this runs.
            Action extraOperationAction = () =>
              {
                  _designFmeaFailureDao.Save(failureList);
                  //删除失效原因
                  DeleteFailureByFailIds(deleteIds);

              };
            // isSelfUpdate is true when any touched row belongs to the focused element itself; the
            // other owners, with the focused id filtered out, go in as the parent list. With focus
            // 5 and [5, 7, 9], isSelfUpdate is true and elements 7 and 9 are passed.
            _fmeaBaseElementService.Save(mainDesignFmeaElement, isSelfUpdate, parentDesignFmeaElementList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.EffectivenessAnalysis, extraOperationAction);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="mainDesignFmeaElementId">DFMEA失效分析表主键值</param>
        public virtual void Submit(double mainDesignFmeaElementId)
        {
            var mainDesignFmeaElement = _designFmeaElementDao.GetById(mainDesignFmeaElementId);

            //判断是否走改版流程
            var isUpData = mainDesignFmeaElement.ElementUpdateStatus == ElementUpdateStatus.Updating;

            //获取同级元素节点
            var siblingList = _designFmeaElementDao.GetList(mainDesignFmeaElement.TreePId, mainDesignFmeaElement.Id);
            // The inherited BeforeSubmit filters the siblings against the function-analysis stage,
            // while the submit itself is recorded under effectiveness analysis.
            siblingList = BeforeSubmit(siblingList, mainDesignFmeaElement, FMEAStage.FunctionAnalysis);

            //设计第四步骤提交时校验分析完成度逻辑
            _fmeaBaseElementService.Submit(mainDesignFmeaElement, isUpData, siblingList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.EffectivenessAnalysis, null);

            // Runs only after the base Submit returns, so if that call throws, severity data is
            // not synced.
            designFmeaRiskAnalysisService.SycnFailureToFmeaSeverity(mainDesignFmeaElementId);
        }
        /// <summary>
        /// Every check appends to one builder instead of stopping at the first problem, so all
        /// missing items are reported together; the result is true only when nothing was appended.
        /// </summary>
        public override bool SubmitValidation<T>(T parentElement, T focusElement, EntityList<T> childrenElements, out string errorMsg)
        {
            var mainDesignFmeaElement = parentElement as DesignFmeaElement;
            var focusDesignFmeaElement = focusElement as DesignFmeaElement;
            var designFmeaElements = childrenElements as EntityList<DesignFmeaElement>;
            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();

            //校验父功能、聚焦功能对应的失效
            ValidationFailureForFunction(mainDesignFmeaElement, stringBuilder);
            ValidationFailureForFunction(focusDesignFmeaElement, stringBuilder);
            // The parent-failure check covers the focused element and each listed element, but not
            // the parent element passed in.
            ValidationParentFailure(focusDesignFmeaElement, stringBuilder);
            foreach (var designFmeaElement in designFmeaElements)
            {
                //校验兄弟子功能对应的失效
                ValidationFailureForFunction(designFmeaElement, stringBuilder);
                ValidationParentFailure(designFmeaElement, stringBuilder);
            }
            errorMsg = stringBuilder.ToString();

            return errorMsg == string.Empty;
        }

        /// <summary>
        /// 校验失效分析：是否每个功能都维护失效
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationFailureForFunction(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // Both lists are loaded here, so the check works even when the caller has not
            // populated them.
            element.GetAllChildData(c => c.FunctionList, false);
            element.GetAllChildData(c => c.FailureList, false);

            foreach (var function in element.FunctionList)
            {
                // A function passes when at least one failure points at its id. Example: functions
                // A and B with failures only on A add one message, naming B.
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
        private void ValidationParentFailure(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            // Elements without a TreePId are skipped, so failures on a top-level element are never
            // required to have a parent failure; on any other element, each failure lacking a
            // ParentFailureId adds one message.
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
        /// 当设计失效分析删除时，删除影响列表和原因列表
        /// </summary>
        /// <param name="failIds">需要删除的影响和原因的ids</param>
        public virtual void DeleteFailureByFailIds(List<double> failIds)
        {
            // Removes only the effect and cause relations for the given failure ids; the failure
            // rows themselves are written by the caller, as Save does in its callback.
            _designFmeaFailureDao.DeleteFailureRelation(failIds);
        }

        /// <summary>
        /// 当设计功能删除时，删除此功能下的失效
        /// </summary>
        /// <param name="funcIds"></param>
        public virtual void DeleteFailureByFuncIds(List<double> funcIds)
        {
            //删除设计失效表
            var list = _designFmeaFailureDao.FindMany(c => funcIds.Contains(c.FunctionId)).AsEntityList();
            // Rows are marked Deleted and saved as one list, and then their ids drive the relation
            // delete; with no matching failures, the relation delete is called with an empty list.
            list.ForEach(fauil =>
            {
                fauil.PersistenceStatus = PersistenceStatus.Deleted;
            });
            _designFmeaFailureDao.Save(list);

            //删除影响列表和原因列表
            var failIds = list.Select(c => c.Id).ToList();
            _designFmeaFailureDao.DeleteFailureRelation(failIds);
        }
    }
}
