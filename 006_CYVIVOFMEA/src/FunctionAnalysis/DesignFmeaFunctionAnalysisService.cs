/*
 * Saves and submits the function-analysis stage of a design FMEA and checks whether a submission
 * is complete. Save works out which design FMEA elements the edited function list touches and
 * whether the main element is among them. It passes these to the shared base element service
 * together with a deferred action that persists the functions and cascades the deletions. Submit
 * loads the main element and its related list, runs them through BeforeSubmit, then hands them to
 * the base submit. SubmitValidation runs the private checks, which add each problem as one line to
 * a shared StringBuilder.
 */
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.DesignFmea;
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
    public class DesignFmeaFunctionAnalysisService : FmeaCoreElementService
    {
        private readonly DesignFmeaElementDao _designFmeaElementDao;

        private readonly DesignFmeaFunctionDao _designFmeaFunctionDao;

        private readonly FmeaBaseElementService _fmeaBaseElementService;

        /// <summary>
        /// Used by both delete methods to remove the failure-analysis records tied to deleted
        /// functions.
        /// </summary>
        private readonly DesignFmeaFailureAnalysisService _designFmeaFailureAnalysisService;

        public DesignFmeaFunctionAnalysisService(DesignFmeaElementDao designFmeaElementDao, DesignFmeaFunctionDao designFmeaFunctionDao, FmeaBaseElementService fmeaBaseElementService, DesignFmeaFailureAnalysisService designFmeaFailureAnalysisService)
        {
            _designFmeaElementDao = designFmeaElementDao;
            _designFmeaFunctionDao = designFmeaFunctionDao;
            _fmeaBaseElementService = fmeaBaseElementService;
            _designFmeaFailureAnalysisService = designFmeaFailureAnalysisService;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="mainDesignFmeaElementId">主界面DFMEA元素ID</param>
        /// <param name="functionList">功能</param>
        public virtual void Save(double mainDesignFmeaElementId, EntityList<DesignFmeaFunction> functionList)
        {
            // The base service save receives the loaded entity itself, so it is fetched by id
            // before the function list is examined.
            var mainDesignFmeaElement = _designFmeaElementDao.GetById(mainDesignFmeaElementId);

            //已删除的功能Id
            var deleteIds = functionList.DeletedList.Select(c => (double)(c.GetId())).ToList();
            //已删除的功能所属的DesignFmeaElementId
            var deleteFmeaElementIds = functionList.DeletedList.Select(c => (double)c.GetProperty(DesignFmeaFunction.DesignFmeaElementIdProperty)).ToList();
            //3.0需要更新的DesignFmeaElement的Id包含了保存上来功能List的DesignFmeaElementId
            var designFmeaElementIds = functionList.Select(c => c.DesignFmeaElementId).ToList();
            // Element ids of deleted functions are added too, so an element that only lost
            // functions still counts as touched. Example: main id 10, saved functions on elements
            // 10 and 12, and one deleted function from element 15 gives [10, 12, 15].
            if (deleteFmeaElementIds != null) designFmeaElementIds.AddRange(deleteFmeaElementIds);
            //主界面元素是否需要更新
            var isMainElementFmeaUpdate = designFmeaElementIds.Exists(c => c == mainDesignFmeaElementId);
            // For the example above, the main flag is true and only elements 12 and 15 are loaded
            // as the other elements. The main element is always excluded here because it is passed
            // to the base save on its own.
            var otherDesignFmeaElements = _designFmeaElementDao.GetListByIds(designFmeaElementIds.Where(c => c != mainDesignFmeaElementId).ToList());
            // The function save and the cleanup for deleted ids are not run here; they are wrapped
            // in an action, and the base save decides when to invoke it. deleteIds is captured
            // now, outside that action.
            Action postAction = () =>
            {
                _designFmeaFunctionDao.Save(functionList);
                DeleteFuncByFuncIds(deleteIds);
            };
            // The main element goes in separately from the others, with a flag saying whether any
            // saved or deleted function belonged to it.
            _fmeaBaseElementService.Save(mainDesignFmeaElement, isMainElementFmeaUpdate, otherDesignFmeaElements.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.FunctionAnalysis,postAction);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="mainDesignFmeaElementId">主界面DFMEA元素ID</param>
        public virtual void Submit(double mainDesignFmeaElementId)
        {
            var mainDesignFmeaElement = _designFmeaElementDao.GetById(mainDesignFmeaElementId);
            // The main element counts as changed only when its update status is Updating at the
            // moment of submit.
            var isMainElementFmeaUpdate = mainDesignFmeaElement.ElementUpdateStatus == ElementUpdateStatus.Updating;
            var elementList = _designFmeaElementDao.GetList(mainDesignFmeaElement.TreePId, mainDesignFmeaElement.Id);
            // BeforeSubmit is given the structure-analysis stage, while the base submit below is
            // given function analysis. The list it returns replaces the loaded one.
            elementList = BeforeSubmit(elementList, mainDesignFmeaElement, FMEAStage.StructureAnalysis);
            _fmeaBaseElementService.Submit(mainDesignFmeaElement, isMainElementFmeaUpdate, elementList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.FunctionAnalysis);
        }

        /// <summary>
        /// Returns true only when no check appended a message, and errorMsg then holds each problem
        /// on its own line. The parent is checked only for a function on every feature. The focus
        /// element is also checked for parent functions. Each child is additionally checked for
        /// having at least one feature. The casts use as, so a parent or focus element of another
        /// type becomes null and its checks return at once.
        /// </summary>
        public override bool SubmitValidation<T>(T parentElement, T focusElement,EntityList<T> childrenElements,out string errorMsg)
        {
            var designFmeaParentElement = parentElement as DesignFmeaElement;
            var designFmeaCurrentElement = focusElement as DesignFmeaElement;
            var designFmeaChildListElements = childrenElements as EntityList<DesignFmeaElement>;

            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();

            ValidationFunctionForFeature(designFmeaParentElement, stringBuilder);

            ValidationFunctionForFeature(designFmeaCurrentElement, stringBuilder);
            ValidationParentFunction(designFmeaCurrentElement, stringBuilder);

            foreach (var item in designFmeaChildListElements)
            {
                ValidationFunctionForFeature(item, stringBuilder);
                ValidationParentFunction(item, stringBuilder);
                ValidationFeatureForElement(item, stringBuilder);
            }

            errorMsg = stringBuilder.ToString();
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// 验证如果一个元素有特性，则该元素的特性在功能中必须存在一个功能
        /// </summary>
        /// <param name="element">DFMEA元素</param>
        /// <param name="stringBuilder"></param>
        /// <returns></returns>
        private void ValidationFunctionForFeature(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // Feature and function child data are both fetched before FeatureList and FunctionList
            // are read in the loop.
            element.GetAllChildData<DesignFmeaElement, DesignFmeaFeature>();
            element.GetAllChildData<DesignFmeaElement, DesignFmeaFunction>();
            foreach (var feature in element.FeatureList)
            {
                // A feature passes when any function of the same element points at it through
                // FeatureId. An element with no features appends nothing.
                if (element.FunctionList.Any(c => c.FeatureId == feature.Id)) continue;
                stringBuilder.Append("[{0}]元素的[{1}]特性至少要有一个功能".L10nFormat(element.Name, feature.Description));
                stringBuilder.AppendLine();

            }
        }

        /// <summary>
        /// 验证元素必须有一个特性
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationFeatureForElement(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // FeatureList is not fetched here. In SubmitValidation this runs after
            // ValidationFunctionForFeature has already called GetAllChildData for features on the
            // same element.
            if (element.FeatureList.Count < 1)
            {
                stringBuilder.Append("请为[{0}]元素,在结构分析中添加一个特性".L10nFormat(element.Name));
                stringBuilder.AppendLine();

            }
        }

        /// <summary>
        /// 验证功能是够维护父功能
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationParentFunction(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // Elements without a tree parent are skipped, so a root element's functions never need
            // a parent function.
            if (!element.TreePId.HasValue) return;

            element.GetAllChildData<DesignFmeaElement, DesignFmeaFunction>();
            foreach (var item in element.FunctionList)
            {
                // One message is added per function lacking ParentFunctionId, so an element with
                // three such functions yields three lines.
                if (item.ParentFunctionId != null) continue;
                stringBuilder.Append("[{0}]元素的[{1}]功能没有维护父功能".L10nFormat(element.Name, item.Function));
                stringBuilder.AppendLine();
            }
        }

        /// <summary>
        /// 通过功能Ids删除功能关系和失效
        /// </summary>
        /// <param name="funcIds"></param>
        public virtual void DeleteFuncByFuncIds(List<double> funcIds)
        {
            // Function relations are removed first, then failure-analysis records, both keyed by
            // the same function ids.
            _designFmeaFunctionDao.DeleteFunctionRelation(funcIds);
            _designFmeaFailureAnalysisService.DeleteFailureByFuncIds(funcIds);
        }

        /// <summary>
        /// 通过特性的Ids删除功能
        /// </summary>
        /// <param name="featureIds"></param>
        public virtual void DeleteFuncByFeatureIds(List<double> featureIds)
        {
            // This selects the functions whose FeatureId is in the list. An empty list matches
            // none, and the later calls then receive an empty id list.
            var funcs = _designFmeaFunctionDao.FindMany(c => featureIds.Contains(c.FeatureId)).AsEntityList();
            // Marking each function as Deleted makes the following Save remove it rather than
            // update it.
            funcs.ForEach(f => f.PersistenceStatus = PersistenceStatus.Deleted);
            _designFmeaFunctionDao.Save(funcs);
            // The ids are taken from the same in-memory list after the save, so relations and
            // failures are cleared for exactly the functions just deleted.
            var funcIds = funcs.Select(f => f.Id).ToList();
            _designFmeaFunctionDao.DeleteFunctionRelation(funcIds);
            _designFmeaFailureAnalysisService.DeleteFailureByFuncIds(funcIds);
        }
    }
}
