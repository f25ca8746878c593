/*
 * Saves, submits and validates the failure analysis of a process FMEA focus element, and deletes
 * failures by function. Save collects the element ids touched by edited and deleted failures and
 * splits off the focus element. It then hands the persistence work to FmeaBaseElementService.Save
 * as a callback. Submit loads the related elements, runs BeforeSubmit, submits through the same
 * base service, and then syncs failures to severity through the risk-analysis service.
 * SubmitValidation gathers every breach into one message instead of stopping at the first.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.ProcessFmea;
using System.Collections.Generic;
using CYVIVO.FMEA.Core;
using System.Data;
using CYVIVO.FMEA.RiskAnalysis;
using System;
using System.Linq;
using System.Text;
using CYVIVO.Core.Common;
using CYVIVO.Common;

namespace CYVIVO.FMEA.FailureAnalysis
{
    public class ProcessFmeaFailureAnalysisService : FmeaCoreElementService
    {
        private readonly ProcessFmeaElementDao _processFmeaElementDao;
        private readonly FmeaBaseElementService _fmeaBaseElementService;
        private readonly ProcessFmeaFailureDao _processFmeaFailureDao;
        private readonly ProcessFmeaRiskAnalysisService processFmeaRiskAnalysisService;
        public ProcessFmeaFailureAnalysisService(ProcessFmeaElementDao processFmeaElementDao, FmeaBaseElementService fmeaBaseElementService, ProcessFmeaFailureDao processFmeaFailureDao, ProcessFmeaRiskAnalysisService processFmeaRiskAnalysisService)
        {
            _processFmeaElementDao = processFmeaElementDao;
            _fmeaBaseElementService = fmeaBaseElementService;
            _processFmeaFailureDao = processFmeaFailureDao;
            this.processFmeaRiskAnalysisService = processFmeaRiskAnalysisService;
        }

        /// <summary>
        /// 失效分析保存
        /// </summary>
        /// <param name="mainProcessFmeaElementId"></param>
        /// <param name="failureList"></param>
        public virtual void Save(double mainProcessFmeaElementId, EntityList<ProcessFmeaFailure> failureList)
        {
            var mainProcessFmeaElement = _processFmeaElementDao.GetById(mainProcessFmeaElementId);
            // These ids of removed failures are used later by DeleteFailureRelation inside the
            // callback.
            var deleteIds = failureList.DeletedList?.Select(o => (double)o.GetId()).ToList();
            // The owning element ids of deleted failures are added as well, so an element whose
            // only failure was removed still counts as touched.
            var elementdeleteIds = failureList.DeletedList.Select(o => (double)o.GetProperty(ProcessFmeaFailure.ProcessFmeaElementIdProperty)).ToList();
            var elementIds = failureList.Select(c => c.ProcessFmeaElementId).ToList();
            if (elementdeleteIds.IsNotEmpty())
                elementIds.AddRange(elementdeleteIds);

            // isContains records whether the focus element itself was touched; the focus element
            // is then left out of the list of other elements.
            var isContains = elementIds.Exists(c => c == mainProcessFmeaElementId);
            // For example, with focus element 5 and failures on elements 5 and 7, isContains is
            // true and only element 7 is loaded here.
            var expressionList = _processFmeaElementDao.GetListByIds(elementIds.Where(c => c != mainProcessFmeaElementId).ToList());

            // The work is packed into an action and passed to the base service rather than run
            // here; inside it, failures are saved before their relations are removed.
            Action action = () =>
              {
                  //保存失效分析
                  _processFmeaFailureDao.Save(failureList);
                  //删除原因
                  _processFmeaFailureDao.DeleteFailureRelation(deleteIds);
              };
            _fmeaBaseElementService.Save(mainProcessFmeaElement, isContains, expressionList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.EffectivenessAnalysis, action);
        }

        /// <summary>
        /// 失效分析提交
        /// </summary>
        /// <param name="mainProcessFmeaElementId"></param>
        public virtual void Submit(double mainProcessFmeaElementId)
        {
            var mainProcessFmeaElement = _processFmeaElementDao.GetById(mainProcessFmeaElementId);
            // The Updating state is read before submitting and is passed on as a flag.
            var isUpdateStatus = mainProcessFmeaElement.ElementUpdateStatus == ElementUpdateStatus.Updating;
            // Elements are loaded using the focus element's tree parent id and its own id;
            // BeforeSubmit then reworks this list for the FunctionAnalysis stage.
            var expressionList = _processFmeaElementDao.GetList(mainProcessFmeaElement.TreePId, mainProcessFmeaElement.Id);
            expressionList = BeforeSubmit(expressionList, mainProcessFmeaElement, FMEAStage.FunctionAnalysis);

            // Unlike Save, no callback is passed here.
            _fmeaBaseElementService.Submit(mainProcessFmeaElement, isUpdateStatus, expressionList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.EffectivenessAnalysis, null);

            //失效分析提交后同步失效至严重度
            processFmeaRiskAnalysisService.SycnFailureToFmeaSeverity(mainProcessFmeaElementId);
        }

        /// <summary>
        /// The as-casts give null when the arguments are not process FMEA types; the per-element
        /// checks return early on a null element.
        /// </summary>
        public override bool SubmitValidation<T>(T parentElement, T focusElement, EntityList<T> childrenElements, out string errorMsg)
        {
            var processparentElement = parentElement as ProcessFmeaElement;
            var processfocusElement = focusElement as ProcessFmeaElement;
            var processchildrenElements = childrenElements as EntityList<ProcessFmeaElement>;
            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();
            // Checks run in this order: every function of the parent, the focus and each child
            // needs a failure; the focus and each non-root child need every failure linked to a
            // parent failure; and each focus failure mode needs a cause among the children's
            // failures.
            ValidationFailureForFunction(processparentElement, stringBuilder);
            ValidationFailureForFunction(processfocusElement, stringBuilder);
            ValidationParentFailure(processfocusElement, stringBuilder);
            foreach (var processchildrenElement in processchildrenElements)
            {
                ValidationParentFailure(processchildrenElement, stringBuilder);
                ValidationFailureForFunction(processchildrenElement, stringBuilder);
            }
            ValidationFailureReasonForFailureMode(processfocusElement, processchildrenElements, stringBuilder);
            errorMsg = stringBuilder.ToString();
            // The result is valid only when nothing was appended; otherwise errorMsg holds one
            // line per breach.
            return errorMsg == string.Empty;
        }
        private void ValidationFailureForFunction(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null)
                return;
            // Functions and failures are loaded onto the element before FunctionList and
            // FailureList are read below.
            element.GetAllChildData<ProcessFmeaElement, ProcessFmeaFunction>(false);
            element.GetAllChildData<ProcessFmeaElement, ProcessFmeaFailure>(false);
            foreach (var function in element.FunctionList)
            {
                // A function passes when at least one failure carries its id; for example,
                // functions 1 and 2 with failures only on function 1 add one line, for function 2.
                if (!element.FailureList.Any(c => c.FunctionId == function.Id))
                {
                    stringBuilder.Append("[{0}]元素的[{1}]功能至少要有一个失效".L10nFormat(element.Name, function.Function));
                    stringBuilder.AppendLine();
                }
            }
        }

        private void ValidationParentFailure(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            // Root elements, which have no TreePId, are skipped because they have no parent
            // failures to link to.
            if (element == null || !element.TreePId.HasValue)
                return;
            element.GetAllChildData<ProcessFmeaElement, ProcessFmeaFailure>(false);
            foreach (var processFmeaFailure in element.FailureList)
            {
                if (!processFmeaFailure.ParentFailureId.HasValue)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]失效没有维护父失效".L10nFormat(element.Name, processFmeaFailure.Description));
                    stringBuilder.AppendLine();
                }
            }
        }
        private void ValidationFailureReasonForFailureMode(ProcessFmeaElement focusElement, EntityList<ProcessFmeaElement> childrenElements, StringBuilder stringBuilder)
        {
            if (focusElement == null)
                return;
            focusElement.GetAllChildData<ProcessFmeaElement, ProcessFmeaFailure>(false);
            var filterFailureList = new List<ProcessFmeaFailure>();
            // The children's FailureList is not loaded here; it depends on
            // ValidationFailureForFunction having loaded it for each child earlier in
            // SubmitValidation.
            foreach (var processFmeaElement in childrenElements)
            {
                filterFailureList.AddRange(processFmeaElement.FailureList);
            }

            foreach (var failure in focusElement.FailureList)
            {
                // A focus failure is covered when any child failure names it as ParentFailureId;
                // for example, focus failure 10 passes if some child failure has ParentFailureId
                // 10.
                var exist = filterFailureList.Exists(c => c.ParentFailureId == failure.Id);

                if (!exist)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]失效模式至少维护一个失效原因".L10nFormat(focusElement.Name, failure.Description));
                    stringBuilder.AppendLine();
                }
            }
        }

        /// <summary>
        /// 通过功能Id删除失效
        /// </summary>
        /// <param name="funcIds"></param>
        public virtual void DeleteFailureByFuncIds(List<double> funcIds)
        {
            // Each failure under the given function ids is marked Deleted and saved, so the
            // deletes are persisted. An empty funcIds list matches nothing.
            EntityList<ProcessFmeaFailure> entityList = _processFmeaFailureDao.FindMany(c => funcIds.Contains(c.FunctionId)).AsEntityList();
            entityList.ForEach(fauil => fauil.PersistenceStatus = PersistenceStatus.Deleted);
            _processFmeaFailureDao.Save(entityList);
            // The same deleted ids are then used to remove their failure relations.
            var deleteIds = entityList.Select(c => c.Id).ToList();
            _processFmeaFailureDao.DeleteFailureRelation(deleteIds);
        }
    }
}
