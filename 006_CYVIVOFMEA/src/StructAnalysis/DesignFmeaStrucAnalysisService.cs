/*
 * Runs the structure-analysis stage of a design FMEA. It saves and submits an element tree with
 * its features, and on submit it checks that elements have features and that features have parent
 * features. It also imports a referenced experience tree into the current one and lists an
 * element's features as leaf tree nodes. Save and Submit both load the whole tree around the main
 * element, merge the web input through the inherited HandleData, and pass the result with a
 * deferred save action to the base element service. ImportExperiences matches the current parent,
 * focus element and children to the reference tree by name. It then cascades copies from feature
 * to function to failure through SyncFeature, SyncFunction and SyncFailure, matching each level by
 * text and linking parent items, before SyncRiskModel copies severities and actions, all inside
 * one transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.FMEA.FunctionAnalysis;

namespace CYVIVO.FMEA.StructAnalysis
{
    /// <summary>
    /// 设计FMEA之结构分析服务
    /// </summary>
    public class DesignFmeaStrucAnalysisService : StructElementService
    {
        /// <summary>
        /// The element and feature DAOs load and persist tree rows and features; the function
        /// analysis service is used only by DeleteFeature, to remove the functions of deleted
        /// features.
        /// </summary>
        private readonly DesignFmeaElementDao _designFmeaElementDao;
        private readonly DesignFmeaFeatureDao _designFmeaFeatureDao;
        private readonly DesignFmeaFunctionAnalysisService _designFmeaFunctionAnalysisService;
        public DesignFmeaStrucAnalysisService(DesignFmeaElementDao designFmeaElementDao, DesignFmeaFeatureDao designFmeaFeatureDao, DesignFmeaFunctionAnalysisService designFmeaFunctionAnalysisService, FmeaBaseElementService fmeaBaseElementService) : base(fmeaBaseElementService)
        {
            _designFmeaElementDao = designFmeaElementDao;
            _designFmeaFeatureDao = designFmeaFeatureDao;
            _designFmeaFunctionAnalysisService = designFmeaFunctionAnalysisService;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="webInputElements"></param>
        /// <param name="featureList"></param>
        /// <param name="mainFmeaElementId"></param>
        public virtual void Save(EntityList<DesignFmeaElement> webInputElements, EntityList featureList, double mainFmeaElementId)
        {
            // The main element and its whole tree are loaded fresh from the database; the loaded
            // element later supplies the update-tracking fields copied onto the merged main
            // element.
            var originFmeaElements = _designFmeaElementDao.GetById(mainFmeaElementId);
            var flatFmeaElements = _designFmeaElementDao.GetList(originFmeaElements.TreePId, originFmeaElements.Id);//获取全树数据，layer的左右

            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase = flatFmeaElements.AsEntityList<FmeaElementAnalyseBase>();

            FmeaElementAnalyseBase mainFmeaElement;
            bool isDataChanged;
            var indexList = new List<double>();

            // fl is null when featureList is not a design feature list, and then the save action
            // skips saving features.
            var fl = featureList as EntityList<DesignFmeaFeature>;
            if (fl.IsNotEmpty())
                indexList = fl.Select(c => c.DesignFmeaElementId).ToList();

            // HandleData gets the input, the loaded tree and indexList with false as its submit
            // flag; it returns the entities to persist and, through out parameters, the main
            // element and a change flag.
            var dataToBeSaved = HandleData(mainFmeaElementId, webInputElements.AsEntityList<FmeaElementAnalyseBase>(), fmeaElementsInDataBase, indexList, false, out mainFmeaElement, out isDataChanged);//修改

            List<double> deleteFeatureIds = null;//已删除特性
            // When featureList is null, both deleteFeatureIds and fmeaIds stay null, so no owning
            // elements are added below.
            deleteFeatureIds = featureList?.DeletedList.Select(c => (double)c.GetId()).ToList();

            // For each deleted feature this reads the id of the element that owned it, through the
            // property accessor because featureList is the non-generic list type.
            List<double> fmeaIds = featureList?.DeletedList.Select(c => (double)c.GetProperty(DesignFmeaFeature.DesignFmeaElementIdProperty)).ToList();
            if (fmeaIds != null)
            {
                // Elements whose features were deleted join the save set even if HandleData did
                // not return them; deleting one feature of element 7 adds element 7.
                var child = fmeaElementsInDataBase.Where(c => fmeaIds.Contains(c.Id)).AsEntityList();
                dataToBeSaved.AddRange(child);
            }
            // The action is not run here; it is handed to the base service's Save. Inside it,
            // features are saved first, then relations and functions of deleted features are
            // removed, then the tree is saved.
            var saveAction = new Action(() =>
            {
                if (fl != null) _designFmeaFeatureDao.Save(fl);
                DeleteFeature(deleteFeatureIds);    //删除特性，同特性关系移除
                _fmeaBaseElementService.Save(fmeaElementsInDataBase);
            });
            // The merged main element takes these four update-tracking fields from the freshly
            // loaded copy, so whatever the input carried for them is replaced by the stored values
            // before the base Save.
            mainFmeaElement.UpdateByFocusElementId = originFmeaElements.UpdateByFocusElementId;
            mainFmeaElement.UpdateByFocusElementName = originFmeaElements.UpdateByFocusElementName;
            mainFmeaElement.ElementUpdateStatus = originFmeaElements.ElementUpdateStatus;
            mainFmeaElement.UpdateStage = originFmeaElements.UpdateStage;
            // The base service receives the change flag, the save set, the structure-analysis
            // stage and the deferred action.
            _fmeaBaseElementService.Save(mainFmeaElement, isDataChanged, dataToBeSaved, FMEAStage.StructureAnalysis, saveAction);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="webInputElements"></param>
        /// <param name="featureList"></param>
        /// <param name="mainFmeaElementId"></param>
        public virtual void Submit(EntityList<DesignFmeaElement> webInputElements, EntityList featureList, double mainFmeaElementId)
        {
            // Submit repeats Save's loading and merge, but passes true to HandleData and validates
            // the input before the base Submit.
            var originFmeaElements = _designFmeaElementDao.GetById(mainFmeaElementId);
            var flatFmeaElements = _designFmeaElementDao.GetList(originFmeaElements.TreePId, originFmeaElements.Id);//获取全树数据，layer的左右
            FmeaElementAnalyseBase mainFmeaElement;
            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase = flatFmeaElements.AsEntityList<FmeaElementAnalyseBase>();
            bool isDataChanged;
            var indexList = new List<double>();

            var fl = featureList as EntityList<DesignFmeaFeature>;
            if (fl.IsNotEmpty())
                indexList = fl.Select(c => c.DesignFmeaElementId).ToList();

            var dataToBeSaved = HandleData(mainFmeaElementId, webInputElements.AsEntityList<FmeaElementAnalyseBase>(), fmeaElementsInDataBase, indexList, true, out mainFmeaElement, out isDataChanged);

            string errorMsg = string.Empty;
            // The parent is the input element whose id equals the main element's TreePId; it is
            // null when the input does not contain it, for example when the main element is a
            // root.
            var parentChild = webInputElements.Where(c => c.Id == mainFmeaElement.TreePId).FirstOrDefault();
            // Every input element other than the main one and its parent is validated as a child.
            var childList = webInputElements.ToList().FindAll(c => c.Id != mainFmeaElement.Id && c.Id != mainFmeaElement.TreePId).AsEntityList();
            // A failed check throws ValidationException carrying all collected messages, and the
            // base Submit is then never called.
            if (!SubmitValidation(parentChild, (DesignFmeaElement)mainFmeaElement, childList, out errorMsg))
                throw new ValidationException(errorMsg);

            // Unlike Save, this action deletes no features, and no deleted feature ids or owner
            // elements are gathered.
            var saveAction = new Action(() =>
            {
                if (fl != null) _designFmeaFeatureDao.Save(fl);
                _fmeaBaseElementService.Save(fmeaElementsInDataBase);
            });
            _fmeaBaseElementService.Submit(mainFmeaElement, isDataChanged, dataToBeSaved, FMEAStage.StructureAnalysis, saveAction);
        }

        /// <summary>
        /// Collects every message instead of stopping at the first, and returns true only when none
        /// was produced. The parent is checked only for having features; the focus element and each
        /// child are also checked for parent features.
        /// </summary>
        private bool SubmitValidation(DesignFmeaElement parentElement, DesignFmeaElement focusElement, EntityList<DesignFmeaElement> childrenElements, out string errorMsg)
        {
            errorMsg = string.Empty;
            var errorMsgBuilder = new StringBuilder();
            //不验证自己存在间接影响验证。
            var parentPersistenceStatus = parentElement?.PersistenceStatus;//父级元素
            // Each element's persistence status is stored, forced to Clean while GetAllChildData
            // runs and the checks are made, and then restored, so the caller's later save sees the
            // original status.
            var focusPersistenceStatus = focusElement.PersistenceStatus;
            if (parentElement != null)
                parentElement.PersistenceStatus = PersistenceStatus.Clean;
            focusElement.PersistenceStatus = PersistenceStatus.Clean;

            parentElement?.GetAllChildData<DesignFmeaElement, DesignFmeaFeature>();
            focusElement.GetAllChildData<DesignFmeaElement, DesignFmeaFeature>();

            ValidationFeatureForElement(parentElement, errorMsgBuilder);
            ValidationFeatureForElement(focusElement, errorMsgBuilder);
            ValidationParentFeature(focusElement, errorMsgBuilder);
            if (parentElement != null)
                parentElement.PersistenceStatus = parentPersistenceStatus.Value;
            focusElement.PersistenceStatus = focusPersistenceStatus;

            // Children get the same store, set Clean and restore treatment, one at a time.
            foreach (DesignFmeaElement fmeaElement in childrenElements)
            {
                var fmeaItemPersistenceStatus = fmeaElement.PersistenceStatus;
                fmeaElement.PersistenceStatus = PersistenceStatus.Clean;
                fmeaElement.GetAllChildData<DesignFmeaElement, DesignFmeaFeature>();
                ValidationFeatureForElement(fmeaElement, errorMsgBuilder);
                ValidationParentFeature(fmeaElement, errorMsgBuilder);
                fmeaElement.PersistenceStatus = fmeaItemPersistenceStatus;
            }
            errorMsg = errorMsgBuilder.ToString();
            // Each message is followed by a line break, so any failure makes the text non-empty
            // and the result false.
            return errorMsg == string.Empty;
        }
        /// <summary>
        /// Appends a localized message naming the element when its FeatureList is empty; a null
        /// element adds nothing.
        /// </summary>
        private void ValidationFeatureForElement(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null)
                return;
            if (element.FeatureList.Count < 1)
            {
                stringBuilder.Append("[{0}]元素至少要有一个特性".L10nFormat(element.Name));
                stringBuilder.AppendLine();
            }
        }
        /// <summary>
        /// Root elements without a TreePId are skipped. For the others, each feature without a
        /// ParentFeatureId adds one message naming the element and the feature description, so
        /// three unlinked features add three lines.
        /// </summary>
        private void ValidationParentFeature(DesignFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null || !element.TreePId.HasValue)
            {
                return;
            }
            foreach (var feature in element.FeatureList)
            {
                if (!feature.ParentFeatureId.HasValue)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]特性没有维护父特性".L10nFormat(element.Name, feature.Description));
                    stringBuilder.AppendLine();
                }
            }
        }

        /// <summary>
        /// 删除特性
        /// </summary>
        /// <param name="deleteFeatureIds">已删除特性</param>        
        protected virtual void DeleteFeature(List<double> deleteFeatureIds)
        {
            // An empty list does nothing; otherwise the relations of the deleted features are
            // removed first, then the functions attached to them.
            if (deleteFeatureIds.IsNotEmpty())
            {
                this._designFmeaFeatureDao.DeleteFeatureRelation(deleteFeatureIds);
                this._designFmeaFunctionAnalysisService.DeleteFuncByFeatureIds(deleteFeatureIds);
            }
        }

        /// <summary>
        ///  导入经验
        /// </summary>
        /// <param name="fmeaElement">选中经验数据</param>
        public virtual void ImportExperiences(FmeaElementAnalyseBase fmeaElement)
        {
            //过程树所有
            var data = _designFmeaElementDao.GetExperienceList(fmeaElement.TreePId, fmeaElement.Id);
            //选中经验数据
            var refeId = data.FirstOrDefault(c => c.Id == fmeaElement.Id)?.FmeaElement.ReferencesElementId ?? 0;
            //根据引用外键获取对应设计的FMEA
            var refeFmea = this._designFmeaElementDao.GetByElementId(refeId);
            //经验元素引用结构树
            var refeRelations = this._designFmeaElementDao.GetExperienceList(refeFmea.TreePId, refeFmea.Id);
            //引用根数据
            var refeFourcsFmea = refeRelations.FirstOrDefault(c => c.Id == refeFmea.Id);            
            //当前中选中经验节点
            var curPNode = data.FirstOrDefault(c => c.Id == fmeaElement.TreePId);
            //当前结构树引用节点
            var curSameParent = refeRelations.FirstOrDefault(c => curPNode != null && c.Id == refeFourcsFmea.TreePId && c.Name == curPNode.Name);

            //当前节点的四阶段
            var fourcsFmea = data.FirstOrDefault(c => c.Id == fmeaElement.Id);
            // All syncing and the final save happen in one scope. Complete is called only after
            // the save, so an exception earlier leaves it uncalled.
            using (var st = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The current parent is synced against the same-named reference node under the
                // reference root's parent. No grandparents are passed, so its features get no
                // parent links, and a null on either side makes SyncFeature return at once.
                this.SyncFeature(curPNode, null, curSameParent, null);
                // SyncFeature marks every element it processes as Updating, so this records the
                // imported focus element as the cause of the parent's update.
                if (curPNode != null && curPNode.ElementUpdateStatus == ElementUpdateStatus.Updating)
                {
                    curPNode.UpdateByFocusElementId = fourcsFmea.Id;
                    curPNode.UpdateByFocusElementName = fourcsFmea.Name;
                }
                // The focus element is synced with both parents, so its new features, functions
                // and failures can link to the items just synced on the parent.
                this.SyncFeature(fourcsFmea, curPNode, refeFourcsFmea, curSameParent);
                if (fourcsFmea.ElementUpdateStatus == ElementUpdateStatus.Updating)
                {
                    fourcsFmea.UpdateByFocusElementId = fourcsFmea.Id;
                    fourcsFmea.UpdateByFocusElementName = fourcsFmea.Name;
                }
                //筛选当前节点的下一级节点
                var childrens = data.Where(c => c.TreePId == fmeaElement.Id).AsEntityList();
                // The children are taken from the current tree under fmeaElement.Id, and each is
                // matched by name to a child of the reference root.
                childrens.ForEach(child =>
                {
                    //同级节点
                    var curChild = refeRelations.FirstOrDefault(c => c.TreePId == refeFourcsFmea.Id && c.Name == child.Name);
                    // A child with no same-named reference child gets null and is left untouched
                    // by SyncFeature; its update fields are still set if it was already Updating.
                    SyncFeature(child, fourcsFmea, curChild, refeFourcsFmea);
                    if (child.ElementUpdateStatus == ElementUpdateStatus.Updating)
                    {
                        child.UpdateByFocusElementId = fourcsFmea.Id;
                        child.UpdateByFocusElementName = fourcsFmea.Name;
                    }
                });
                // This is the same set as childrens, because fourcsFmea carries the selected
                // element's id.
                var childNodes = data.Where(c => c.TreePId == fourcsFmea.Id).AsEntityList();

                fourcsFmea.FailureList.ForEach(failure =>
                {
                    // For each focus failure, only the children holding a failure whose parent is
                    // this failure are passed on, as candidates for the risk actions.
                    var reefChildFail = childNodes.Where(c => c.FailureList.Any(p => p.ParentFailureId == failure.Id)).AsEntityList();
                    SyncRiskModel(fourcsFmea, curPNode, failure, reefChildFail, refeFourcsFmea);
                });

                // The whole current tree list is saved after all syncing; SyncFailure has already
                // saved item lists along the way.
                this._designFmeaElementDao.Save(data);
                st.Complete();
            }

        }


        /// <summary>
        /// Copies the reference element's features onto the current element, matching them by
        /// Description. A missing feature is created with a new id and the current element's id; an
        /// existing match is reused and gains a parent link only if it had none.
        /// </summary>
        protected virtual void SyncFeature(DesignFmeaElement curFmea, DesignFmeaElement curParentFmea, DesignFmeaElement refeFmea, DesignFmeaElement refeParentFmea)
        {
            bool isEdit = false;
            if (curFmea == null || refeFmea == null)
                return;
            refeFmea.FeatureList.ForEach(item =>
            {
                isEdit = true;
                var feature = curFmea.FeatureList.FirstOrDefault(c => c.Description == item.Description);
                if (feature == null)
                {
                    feature = new DesignFmeaFeature();
                    feature.Description = item.Description;
                    feature.GenerateId();
                    feature.DesignFmeaElementId = curFmea.Id;

                    curFmea.FeatureList.Add(feature);
                }
                // A parent link needs both parent elements and a reference parent id. If the
                // reference parent feature is 'Housing rigidity' and the current parent has that
                // description with id 42, ParentFeatureId becomes 42; with no match it becomes
                // null.
                if (curParentFmea != null && refeParentFmea != null && item.ParentFeatureId.HasValue && !feature.ParentFeatureId.HasValue)
                {
                    var refePfeature = refeParentFmea.FeatureList.FirstOrDefault(c => c.Id == item.ParentFeatureId.Value);
                    var curFeature = curParentFmea.FeatureList.FirstOrDefault(c => c.Description == refePfeature.Description);
                    feature.ParentFeatureId = curFeature?.Id;
                }
                // Passes the current feature, now carrying its parent link, and the reference
                // feature id, so only that feature's functions are copied.
                SyncFunction(curFmea, curParentFmea, feature, refeFmea, refeParentFmea, item.Id);
            });
            // These are set whenever both elements are present, even when the reference has no
            // features.
            curFmea.UpdateStage = FMEAStage.StructureAnalysis;
            curFmea.ElementUpdateStatus = ElementUpdateStatus.Updating;
        }
        /// <summary>
        /// 同步功能
        /// </summary>
        /// <param name="curFmea"></param>
        /// <param name="feature"></param>
        /// <param name="refeFmea"></param>
        /// <param name="refeFeatureId"></param>
        protected virtual void SyncFunction(DesignFmeaElement curFmea, DesignFmeaElement curParentFmea, DesignFmeaFeature feature, DesignFmeaElement refeFmea, DesignFmeaElement refeParentFmea, double refeFeatureId)
        {
            // Only the reference functions of the given reference feature are copied. A current
            // function is matched by its Function text across the whole element, not per feature,
            // and a new one is attached to the current feature.
            List<DesignFmeaFunction> refeFuncts = refeFmea.FunctionList.Where(c => c.FeatureId == refeFeatureId).ToList();
            refeFuncts.ForEach(funcItem =>
            {
                var function = curFmea.FunctionList.FirstOrDefault(c => c.Function == funcItem.Function);
                if (function == null)
                {
                    function = new DesignFmeaFunction();
                    function.Function = funcItem.Function;
                    function.FeatureId = feature.Id;
                    function.GenerateId();
                    function.DesignFmeaElementId = curFmea.Id;

                    curFmea.FunctionList.Add(function);
                }
                if (curParentFmea != null && refeParentFmea != null && funcItem.ParentFunctionId.HasValue && !function.ParentFunctionId.HasValue)
                {
                    var refePFuncts = refeParentFmea.FunctionList.FirstOrDefault(c => c.Id == funcItem.ParentFunctionId.Value);
                    // The current parent function must have the same text and belong to the
                    // current feature's parent feature, which is why SyncFeature sets
                    // ParentFeatureId before calling here.
                    var curFeature = curParentFmea.FunctionList.FirstOrDefault(c => c.Function == refePFuncts.Function && c.FeatureId == feature.ParentFeatureId);
                    function.ParentFunctionId = curFeature?.Id;
                }
                // Passes the reference function id, so only that function's failures are copied.
                SyncFailure(curFmea, curParentFmea, function, refeFmea, refeParentFmea, funcItem.Id);
            });
        }
        /// <summary>
        /// 同步失效
        /// </summary>
        /// <param name="curFmea"></param>
        /// <param name="func"></param>
        /// <param name="refeFmea"></param>
        /// <param name="refeFuncId"></param>
        protected virtual void SyncFailure(DesignFmeaElement curFmea, DesignFmeaElement curParentFmea, DesignFmeaFunction func, DesignFmeaElement refeFmea, DesignFmeaElement refeParentFmea, double refeFuncId)
        {
            // Copies the reference failures of the given reference function. A current failure
            // matches only when both Description and FunctionId agree, so the same description
            // under two functions yields two failures.
            List<DesignFmeaFailure> refeFailures = refeFmea.FailureList.Where(c => c.FunctionId == refeFuncId).ToList();
            refeFailures.ForEach(failureItem =>
            {
                var failure = curFmea.FailureList.FirstOrDefault(c => c.Description == failureItem.Description && c.FunctionId == func.Id);
                if (failure == null)
                {
                    failure = new DesignFmeaFailure();
                    failure.Description = failureItem.Description;
                    failure.FunctionId = func.Id;
                    failure.GenerateId();
                    failure.DesignFmeaElementId = curFmea.Id;

                    curFmea.FailureList.Add(failure);
                }
                if (curParentFmea != null && refeParentFmea != null && failureItem.ParentFailureId.HasValue && !failure.ParentFailureId.HasValue)
                {
                    var refePFail = refeParentFmea.FailureList.FirstOrDefault(c => c.Id == failureItem.ParentFailureId.Value);
                    // The parent failure is looked up under the current function's parent
                    // function, relying on the link SyncFunction has just set.
                    var curFail = curParentFmea.FailureList.FirstOrDefault(c => c.Description == refePFail.Description && c.FunctionId == func.ParentFunctionId);
                    failure.ParentFailureId = curFail?.Id;
                }
                // These three saves run once per copied reference failure and cover the element's
                // whole lists; when the reference function has no failures, they do not run here.
                _fmeaBaseElementService.SaveList(curFmea.FeatureList);
                _fmeaBaseElementService.SaveList(curFmea.FunctionList);
                _fmeaBaseElementService.SaveList(curFmea.FailureList);
            });
        }

        /// <summary>
        /// 同步风险评估中的风险系数
        /// </summary>
        /// <param name="curFmea"></param>
        /// <param name="curParentFmea"></param>
        /// <param name="failure"></param>
        /// <param name="childFmeas"></param>
        protected virtual void SyncRiskModel(DesignFmeaElement curFmea, DesignFmeaElement curParentFmea, DesignFmeaFailure failure, EntityList<DesignFmeaElement> childFmeas, DesignFmeaElement refeFmea)
        {
            // Finds the current severity row for this failure and the reference severity with the
            // same failure description and parent failure description. Without a parent failure,
            // both sides compare as null. With no reference match, nothing changes.
            var curServer = curFmea.SeverityList.FirstOrDefault(c => c.FailureId == failure.Id);
            var curParentFauil = curParentFmea?.FailureList.FirstOrDefault(c => c.Id == failure.ParentFailureId);
            var refeSever = refeFmea.SeverityList.FirstOrDefault(c => c.Description == failure.Description && c.ParentFailure == curParentFauil?.Description);
            if (refeSever == null)
                return;
            if (curServer != null)
            {
                // An existing severity keeps its value; only a missing one is filled from the
                // reference.
                if (!curServer.Severity.HasValue)
                    curServer.Severity = refeSever?.Severity;
            }
            else
            {
                // A new severity row gets a new id and points at this failure and element.
                curServer = new DesignFmeaRiskSeverity();
                curServer.GenerateId();
                curServer.FailureId = failure.Id;
                curServer.FmeaElementId = curFmea.Id;
                curServer.Severity = refeSever?.Severity;
                curFmea.SeverityList.Add(curServer);
            }
            // A reference action is copied only when some passed-in child owns a failure with the
            // action's description.
            refeSever.ActionList.ForEach(refeAction =>
            {
                //引用失效内的下一层级
                DesignFmeaElement ch = childFmeas.FirstOrDefault(c => c.FailureList.Any(p => p.Description == refeAction.Description));
                if (ch != null)
                {
                    // Existing actions are matched by description within the current severity.
                    var curAction = curServer.ActionList.FirstOrDefault(c => c.Description == refeAction.Description);
                    if (curAction == null)
                    {
                        // A newly created action is added to curServer.ActionList here.
                        curAction = new DesignFmeaRiskAction();
                        curAction.GenerateId();
                        curAction.SeverityId = curServer.Id;
                        curServer.ActionList.Add(curAction);
                    }
                    // FailureId is set on every run, to the child failure that matched the
                    // action's description, even for an existing action.
                    curAction.FailureId = ch.FailureList.FirstOrDefault(c => c.Description == refeAction.Description).Id;
                    // Each rating and control comes from the reference only when the current value
                    // is null or empty, so entered values survive; an Occurrency of 4 stays 4 even
                    // when the reference has 6.
                    curAction.ApLevel = curAction.ApLevel ?? refeAction.ApLevel;
                    curAction.Occurrency = curAction.Occurrency ?? refeAction.Occurrency;
                    curAction.Detection = curAction.Detection ?? refeAction.Detection;
                    if (string.IsNullOrEmpty(curAction.DetectionControl))
                        curAction.DetectionControl = refeAction.DetectionControl;
                    if (string.IsNullOrEmpty(curAction.PreventControl))
                        curAction.PreventControl = refeAction.PreventControl;
                }
            });
        }

        /// <summary>
        /// Turns each feature of element id into a leaf node with the feature id, its description
        /// as text and the feature type's full name as model; an element without features yields an
        /// empty list.
        /// </summary>
        public virtual List<TreeModel> GetPropTreeStore(double id)
        {
            var list = _designFmeaFeatureDao.GetListByElementId(id).ToList();
            string model = typeof(DesignFmeaFeature).FullName;
            List<TreeModel> result = new List<TreeModel>();
            foreach (var item in list)
            {
                TreeModel temp = new TreeModel();
                temp.id = item.Id;
                temp.text = item.Description;
                temp.model = model;
                temp.leaf = true;

                result.Add(temp);
            }
            return result;
        }
    }
}
