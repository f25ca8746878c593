/*
 * Saves, submits, validates and deletes function-analysis data for process FMEA elements. Save
 * works out which elements the edited and deleted functions belong to. It then passes the main
 * element, the other affected elements and a deferred persistence action to the base element
 * service. Submit loads related elements, filters them through BeforeSubmit and hands them to the
 * base service's submit. Deleting functions by function or by feature removes function relations
 * first, then the failure data built on those functions.
 */
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FailureAnalysis;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.ProcessFmea;
using System;
using CYVIVO.Core.Common;
using CYVIVO.Tech;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.FMEA.FunctionAnalysis
{
    /// <summary>
    /// 概念分析-功能分析
    /// </summary>
    public class ProcessFmeaFunctionAnalysisService : FmeaCoreElementService
    {
        private readonly ProcessFmeaElementDao _processFmeaElementDao;
        private readonly ProcessFmeaFunctionDao _processFmeaFunctionDao;
        private readonly FmeaBaseElementService _fmeaBaseElementService;
        private readonly ProcessFmeaFailureAnalysisService _processFmeaFailureAnalysisService;

        public ProcessFmeaFunctionAnalysisService(ProcessFmeaElementDao processFmeaElementDao, ProcessFmeaFunctionDao processFmeaFunctionDao, FmeaBaseElementService fmeaBaseElementService, ProcessFmeaFailureAnalysisService processFmeaFailureAnalysisService)
        {
            this._processFmeaElementDao = processFmeaElementDao;
            this._processFmeaFunctionDao = processFmeaFunctionDao;
            this._fmeaBaseElementService = fmeaBaseElementService;
            this._processFmeaFailureAnalysisService = processFmeaFailureAnalysisService;
        }

        /// <summary>
        /// 功能分析-功能保存
        /// </summary>
        /// <param name="mainProcessFmeaElementId"></param>
        /// <param name="functionList"></param>
        public virtual void Save(double mainProcessFmeaElementId, EntityList<ProcessFmeaFunction> functionList)
        {
            var processFmeaElement = _processFmeaElementDao.GetById(mainProcessFmeaElementId);
            // Ids of functions removed from the list; they are used inside the save action so
            // their relations and failure data are removed as well.
            var deleteIds = (functionList.DeletedList)?.Select(c => (double) c.GetId()).ToList();
            // Owning element ids of deleted functions are added so that an element which only lost
            // functions still counts as affected. Example: kept functions belong to elements 5 and
            // 7 and a deleted one to 9, giving controlIds 5, 7, 9.
            var otherAffectControlIds = functionList.DeletedList.Select(c => (double) c.GetProperty(ProcessFmeaFunction.ProcessFmeaElementIdProperty)).ToList();
            var controlIds = functionList.Select(c => c.ProcessFmeaElementId).ToList();
            if (otherAffectControlIds.IsNotEmpty()) controlIds.AddRange(otherAffectControlIds);           
            var isAffectMainElement = controlIds.Exists(c => c == mainProcessFmeaElementId);
            var processFmeaElementList = _processFmeaElementDao.GetListByIds(controlIds.Where(c => c != mainProcessFmeaElementId).ToList());
            // Persistence is wrapped in an action so the base service runs it within its own save.
            // Functions are saved before related data of deleted ids is removed.
            var saveAction = new Action(() =>
            {
                _processFmeaFunctionDao.Save(functionList);
                DeleteFuncByFuncIds(deleteIds);
            });
            _fmeaBaseElementService.Save(processFmeaElement, isAffectMainElement, processFmeaElementList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.FunctionAnalysis, saveAction);
        }


        /// <summary>
        /// 功能分析-功能提交
        /// </summary>
        /// <param name="mainProcessFmeaElementId"></param>
        public virtual void Submit(double mainProcessFmeaElementId)
        {
            var processFmeaElement = _processFmeaElementDao.GetById(mainProcessFmeaElementId);
            // Treated as a first submission only while the element's status is Updating.
            var isFirstSubmit = processFmeaElement.ElementUpdateStatus == ElementUpdateStatus.Updating;
            var affectedElementList = _processFmeaElementDao.GetList(processFmeaElement.TreePId, processFmeaElement.Id);
            affectedElementList = BeforeSubmit(affectedElementList, processFmeaElement, FMEAStage.StructureAnalysis);
            _fmeaBaseElementService.Submit(processFmeaElement, isFirstSubmit, affectedElementList.AsEntityList<FmeaElementAnalyseBase>(), FMEAStage.FunctionAnalysis, null);
        }

        /// <summary>
        /// Casts the generic arguments to process FMEA elements and appends one line per rule
        /// failure. The parent gets only the feature check, the focus element also the
        /// parent-function check, and each child all three checks. Returns true only when nothing
        /// was appended.
        /// </summary>
        public override bool SubmitValidation<T>(T parentElement, T focusElement, EntityList<T> childrenElements,
            out string errorMsg)
        {
            var _parentElement = parentElement as ProcessFmeaElement;
            var _focusElement = focusElement as ProcessFmeaElement;
            var _childrenElements = childrenElements as EntityList<ProcessFmeaElement>;
            errorMsg = string.Empty;
            var stringBuilder = new StringBuilder();
            ValidationFunctionForFeature(_parentElement, stringBuilder);
            ValidationFunctionForFeature(_focusElement, stringBuilder);
            ValidationParentFunction(_focusElement, stringBuilder);

            foreach (var element in _childrenElements)
            {
                ValidationFunctionForFeature(element, stringBuilder);
                ValidationParentFunction(element,stringBuilder);
                ValidationFeatureForElement(element,stringBuilder);
            }
            errorMsg = stringBuilder.ToString();
            return errorMsg == string.Empty;
        }

        //验证高一级元素正确性
        private void ValidationParentFunction(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            // Elements without a tree parent id are skipped. Function children are loaded into
            // FunctionList before each function is checked for a parent function id.
            if (element == null || !element.TreePId.HasValue) return;
            element.GetAllChildData<ProcessFmeaElement, ProcessFmeaFunction>();
            foreach (var function in element.FunctionList)
            {
                if (!function.ParentFunctionId.HasValue)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]功能没有维护父功能".L10nFormat(element.Name, function.Function));
                    stringBuilder.AppendLine();
                }
            }
        }

        //验证每个元素至少要有一个特性
        private void ValidationFeatureForElement(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // FeatureList is not loaded here. In SubmitValidation, ValidationFunctionForFeature
            // runs earlier for the same element and loads it.
            if (element.FeatureList.Count < 1)
            {
                stringBuilder.Append("请为[{0}]元素,在结构分析中添加一个特性".L10nFormat(element.Name));
                stringBuilder.AppendLine();
            }
        }

        //验证每个特性下创建的功能
        private void ValidationFunctionForFeature(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            //初始化需要用到的数据
            element.GetAllChildData<ProcessFmeaElement, ProcessFmeaFeature>();
            element.GetAllChildData<ProcessFmeaElement, ProcessFmeaFunction>();
            foreach (var feature in element.FeatureList)
            {
                // A feature passes if any function of the element has its FeatureId. Example: with
                // features A and B and functions only on A, one message is appended, for B.
                if (!element.FunctionList.Any(c => c.FeatureId == feature.Id))
                {
                    stringBuilder.Append("[{0}]元素的[{1}]特性至少要有一个功能"
                        .L10nFormat(element.Name, feature.Description));
                    stringBuilder.AppendLine();
                }
            }
        }

        /// <summary>
        /// 删除 功能分析 相关数据
        /// </summary>
        /// <param name="funcIds"></param>
        public virtual void DeleteFuncByFuncIds(List<double> funcIds)
        {
            // Relations are removed before failure data for the same function ids.
            _processFmeaFunctionDao.DeleteFunctionRelation(funcIds);
            _processFmeaFailureAnalysisService.DeleteFailureByFuncIds(funcIds);
        }

        /// <summary>
        /// 根据特性ID删除 功能分析 相关数据
        /// </summary>
        /// <param name="featureIds"></param>
        public virtual void DeleteFuncByFeatureIds(List<double> featureIds)
        {
            var functionList = _processFmeaFunctionDao.FindMany(c => featureIds.Contains(c.FeatureId)).AsEntityList();
            // Functions of the given features are marked deleted and saved, then their ids drive
            // removal of relations and failure data.
            functionList.ForEach(f => { f.PersistenceStatus = PersistenceStatus.DELETED; });

            _processFmeaFunctionDao.Save(functionList);

            var funcIds = functionList.Select(f => f.Id).ToList();
            _processFmeaFunctionDao.DeleteFunctionRelation(funcIds);
            _processFmeaFailureAnalysisService.DeleteFailureByFuncIds(funcIds);
        }
    }
}
