/*
 * Saves and submits the function-analysis stage of an MSR FMEA and checks whether a submission is
 * complete. Save gathers the MSR elements touched by saved and deleted functions and passes them
 * to the shared base element service. It also passes a deferred action that persists the functions
 * and cascades the deletions into relations and failures. Submit loads the main element and its
 * related list, runs them through BeforeSubmit, then calls the base submit. SubmitValidation
 * collects every failed check as one line in a shared StringBuilder.
 */
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.FMEA.FailureAnalysis;
using CYVIVO.Core.Common;
using CYVIVO.Common;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.FunctionAnalysis
{
    public class MsrFmeaFunctionAnalysisService : FmeaCoreElementService
    {
        private readonly MsrFmeaElementDao _msrFmeaElementDao;

        private readonly MsrFmeaFunctionDao _msrFmeaFunctionDao;

        private readonly FmeaBaseElementService _fmeaBaseElementService;

        /// <summary>
        /// Used by both delete methods to remove the failure-analysis records of deleted functions.
        /// </summary>
        private readonly MsrFmeaFailureAnalysisService _msrFmeaFailureAnalysisService;

        public MsrFmeaFunctionAnalysisService(MsrFmeaElementDao msrFmeaElementDao, 
                                              MsrFmeaFunctionDao msrFmeaFunctionDao, 
                                              FmeaBaseElementService fmeaBaseElementService,
                                              MsrFmeaFailureAnalysisService msrFmeaFailureAnalysisService)
        {
            _msrFmeaElementDao = msrFmeaElementDao;
            _msrFmeaFunctionDao = msrFmeaFunctionDao;
            _fmeaBaseElementService = fmeaBaseElementService;
            _msrFmeaFailureAnalysisService = msrFmeaFailureAnalysisService;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="mainMsrFmeaElementId">主界面MSR FMEA元素ID</param>
        /// <param name="functionList">功能</param>
        public virtual void Save(double mainMsrFmeaElementId, EntityList<MsrFmeaFunction> functionList)
        {
            // The main element is loaded as an entity because the base save and the main-element
            // flag below both work from it.
            var mainMsrFmeaElement = _msrFmeaElementDao.GetById(mainMsrFmeaElementId);

            //已删除的功能Id
            var deleteIds = functionList.DeletedList.Select(c => (double)(c.GetId())).ToList();
            //已删除的功能所属的MsrFmeaElementId
            var deleteFmeaElementIds = functionList.DeletedList.Select(c => (double)c.GetProperty(MsrFmeaFunction.MsrFmeaElementIdProperty)).ToList();
            //需要更新的MsrFmeaElement的Id包含了保存上来功能List的MsrFmeaElementId
            var msrFmeaElementIds = functionList.Select(c => c.MsrFmeaElementId).ToList();
            // Element ids of deleted functions are appended, so an element whose only change was a
            // removed function is still treated as touched. Example: main id 3, saved functions on
            // element 3, and a deleted one from element 8 gives [3, 8].
            if (deleteFmeaElementIds.IsNotEmpty()) msrFmeaElementIds.AddRange(deleteFmeaElementIds);
            //主界面元素是否需要更新
            var isMainElementFmeaUpdate = msrFmeaElementIds.Exists(c => c == mainMsrFmeaElementId);
            // With the example above, the main flag is true and only element 8 is loaded here. The
            // main element is excluded because it is passed to the base save separately.
            var otherMsrFmeaElements = _msrFmeaElementDao.GetListByIds(msrFmeaElementIds.Where(c => c != mainMsrFmeaElementId).ToList());

            // Saving the function list and cleaning up after deleted ids are deferred into an
            // action that the base save invokes. deleteIds was captured beforehand.
            Action postAction = () =>
            {
                _msrFmeaFunctionDao.Save(functionList);
                DeleteFuncByFuncIds(deleteIds);
            };

            _fmeaBaseElementService.Save(mainMsrFmeaElement, isMainElementFmeaUpdate, otherMsrFmeaElements.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.FunctionAnalysis,postAction);

        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="mainMsrFmeaElementId">主界面MSR FMEA元素ID</param>
        public virtual void Submit(double mainMsrFmeaElementId)
        {
            var mainMsrFmeaElement = _msrFmeaElementDao.GetById(mainMsrFmeaElementId);
            // The main element is flagged as changed only when its update status is Updating.
            var isMainElementFmeaUpdate = mainMsrFmeaElement.ElementUpdateStatus == ElementUpdateStatus.Updating;
            var elementList = _msrFmeaElementDao.GetList(mainMsrFmeaElement.TreePId, mainMsrFmeaElement.Id,true);
            // BeforeSubmit receives the structure-analysis stage and its returned list replaces
            // the loaded one before the function-analysis submit.
            elementList = BeforeSubmit(elementList, mainMsrFmeaElement,FMEAStage.StructureAnalysis);
            _fmeaBaseElementService.Submit(mainMsrFmeaElement, isMainElementFmeaUpdate, elementList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.FunctionAnalysis);
        }

        /// <summary>
        /// Returns true only when nothing was appended. The parent is checked for a function on
        /// every feature, and the focus element for that and for parent functions. Each child gets
        /// both checks plus the check for having a feature. With the as casts, a parent or focus
        /// element of another type becomes null and is skipped by each check.
        /// </summary>
        public override bool SubmitValidation<T>(T parentElement, T focusElement,EntityList<T> childrenElements,out string errorMsg)
        {
            var msrFmeaParentElement = parentElement as MsrFmeaElement;
            var msrFmeaCurrentElement = focusElement as MsrFmeaElement;
            var msrFmeaChildListElements = childrenElements as EntityList<MsrFmeaElement>;

            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();

            ValidationFunctionForFeature(msrFmeaParentElement, stringBuilder);

            ValidationFunctionForFeature(msrFmeaCurrentElement, stringBuilder);
            ValidationParentFunction(msrFmeaCurrentElement, stringBuilder);

            foreach (var item in msrFmeaChildListElements)
            {
                ValidationFunctionForFeature(item, stringBuilder);
                ValidationParentFunction(item, stringBuilder);
                ValidationFeatureForElement(item, stringBuilder);
            }

            errorMsg = stringBuilder.ToString();
            return errorMsg == string.Empty;
        }

        private void ValidationFeatureForElement(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            // Root elements, those without a tree parent, are skipped, so only nested elements
            // must have at least one feature. FeatureList has already been fetched by
            // ValidationFunctionForFeature earlier in the same loop iteration.
            if (element == null || !element.TreePId.HasValue) return;
            if (element.FeatureList.Count < 1)
            {
                stringBuilder.Append("请为[{0}]元素,在结构分析中添加一个特性".L10nFormat(element.Name));
                stringBuilder.AppendLine();

            }


        }

        private void ValidationParentFunction(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            // Root elements are skipped, since they have no parent whose functions could be
            // referenced.
            if (element == null || !element.TreePId.HasValue) return;

            element.GetAllChildData<MsrFmeaElement, MsrFmeaFunction>();
            foreach (var item in element.FunctionList)
            {
                // Each function without ParentFunctionId adds its own line naming the element and
                // the function.
                if (item.ParentFunctionId != null) continue;
                stringBuilder.Append("[{0}]元素的[{1}]功能没有维护父功能".L10nFormat(element.Name, item.Function));
                stringBuilder.AppendLine();
            }
        }

        /// <summary>
        /// 验证如果一个元素有特性，则该元素的特性在功能中必须存在一个功能
        /// </summary>
        /// <param name="element">MsrFMEA元素</param>
        /// <param name="stringBuilder"></param>
        /// <returns></returns>
        private void ValidationFunctionForFeature(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // Feature and function child data are fetched before both lists are read below.
            element.GetAllChildData<MsrFmeaElement, MsrFmeaFeature>();
            element.GetAllChildData<MsrFmeaElement, MsrFmeaFunction>();
            foreach (var feature in element.FeatureList)
            {
                // A feature passes if at least one function of this element has a FeatureId equal
                // to its Id. An element with no features appends nothing.
                if (element.FunctionList.Any(c => c.FeatureId == feature.Id)) continue;
                stringBuilder.Append("[{0}]元素的[{1}]特性至少要有一个功能".L10nFormat(element.Name, feature.Description));
                stringBuilder.AppendLine();
            }
        }

        /// <summary>
        /// 通过功能Ids删除功能关系和失效
        /// </summary>
        /// <param name="funcIds"></param>
        public virtual void DeleteFuncByFuncIds(List<double> funcIds)
        {
            // Relations are removed first, then failure-analysis records for the same function
            // ids.
            _msrFmeaFunctionDao.DeleteFunctionRelation(funcIds);
            _msrFmeaFailureAnalysisService.DeleteFailureByFuncIds(funcIds);
        }

        /// <summary>
        /// 通过特性的Ids删除功能
        /// </summary>
        /// <param name="featureIds"></param>
        public virtual void DeleteFuncByFeatureIds(List<double> featureIds)
        {
            // This selects the functions linked to any of the given features. An empty list finds
            // none, so the deletes below get an empty id list.
            var funcs = _msrFmeaFunctionDao.FindMany(c => featureIds.Contains(c.FeatureId)).AsEntityList();
            // Setting Deleted on each function makes the next Save remove them from storage.
            funcs.ForEach(f => f.PersistenceStatus = PersistenceStatus.Deleted);
            _msrFmeaFunctionDao.Save(funcs);
            // The ids of the functions just deleted drive the relation and failure cleanup, so
            // nothing tied to them is left behind.
            var funcIds = funcs.Select(f => f.Id).ToList();
            _msrFmeaFunctionDao.DeleteFunctionRelation(funcIds);
            _msrFmeaFailureAnalysisService.DeleteFailureByFuncIds(funcIds);
        }

    }
}
