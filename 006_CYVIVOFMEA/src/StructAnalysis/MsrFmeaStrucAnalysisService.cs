/*
 * Saves and submits the structure-analysis tree of a measurement FMEA element, keeps its per-child
 * detail rows and features in step, and copies features, functions, failures and risk data from a
 * referenced element tree. Save and Submit share one path: load the focus element and its stored
 * tree, pass the web input through the base class's HandleUpdateNodes and HandleDeleteNodes, then
 * hand the main element to FmeaBaseElementService with an onSaved callback that persists features.
 * Submit also validates features before saving. ImportExperiences runs its copy inside one
 * transaction and matches nodes and records by name or description, not by id.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.FunctionAnalysis;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.Standards;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.FMEA.StructAnalysis
{
    public class MsrFmeaStrucAnalysisService : StructElementService
    {
        /// <summary>
        /// The three DAOs read and write elements, features and detail rows; the function-analysis
        /// service is used only to remove functions when features are deleted.
        /// </summary>
        private readonly MsrFmeaElementDao _msrFmeaElementDao;
        private readonly MsrFmeaFeatureDao _msrFmeaFeatureDao;
        private readonly MsrFmeaFunctionAnalysisService _msrFmeaFunctionAnalysisService;
        private readonly MsrFmeaElementDetailDao _msrFmeaElementDetailDao;
        public MsrFmeaStrucAnalysisService(
            MsrFmeaElementDao msrFmeaElementDao,
            MsrFmeaFeatureDao msrFmeaFeatureDao,
            FmeaBaseElementService fmeaBaseElementService,
            MsrFmeaFunctionAnalysisService msrFmeaFunctionAnalysisService,
            MsrFmeaElementDetailDao msrFmeaElementDetailDao) : base(fmeaBaseElementService)
        {
            this._msrFmeaElementDao = msrFmeaElementDao;
            this._msrFmeaFeatureDao = msrFmeaFeatureDao;
            this._msrFmeaFunctionAnalysisService = msrFmeaFunctionAnalysisService;
            this._msrFmeaElementDetailDao = msrFmeaElementDetailDao;
        }

        /// <summary>
        /// Returns the names of the nodes removed from the tree, so the caller can report them.
        /// mainFmeaElementId must refer to a stored element, because its TreePId is read at once.
        /// </summary>
        public virtual List<string> Save(List<MsrFmeaElement> webInputElements, EntityList featureList, double mainFmeaElementId)
        {
            MsrFmeaElement oldMainFmeaElement = this._msrFmeaElementDao.GetById(mainFmeaElementId, null);
            // Loads the stored tree around the focus element; it is the baseline that the web
            // input is compared against.
            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase = this._msrFmeaElementDao.GetList(oldMainFmeaElement.TreePId, mainFmeaElementId, true).AsEntityList<FmeaElementAnalyseBase>();

            FmeaElementAnalyseBase mainFmeaElement;
            EntityList<FmeaElementAnalyseBase> fmeaElementsWaittingForSave = new EntityList<FmeaElementAnalyseBase>();
            bool needReCalcFmeaElementPath;

            List<double> fids = new List<double>();

            var fl = featureList as EntityList<MsrFmeaFeature>;
            // fids holds the element ids that carry features in the incoming list; it is empty
            // when no features were sent.
            if (fl.IsNotEmpty()) fids = fl.Select(c => c.MsrFmeaElementId).ToList();


            var webInputEls = webInputElements.AsEntityList<FmeaElementAnalyseBase>();
            // The base class fills fmeaElementsWaittingForSave and returns the main element plus a
            // flag saying whether element paths must be recalculated; HandleDeleteNodes then adds
            // removals to the same list.
            this.HandleUpdateNodes(mainFmeaElementId, webInputEls, fmeaElementsInDataBase, fids, fmeaElementsWaittingForSave, out mainFmeaElement, out needReCalcFmeaElementPath);
            List<FmeaElementAnalyseBase> deleteNodes = this.HandleDeleteNodes(mainFmeaElementId, webInputEls, fmeaElementsInDataBase, fmeaElementsWaittingForSave);


            // Detail rows of removed nodes are marked deleted before SaveProcessDetails rebuilds
            // the rest from the surviving children.
            this.DeleteFmeaDetail(deleteNodes, mainFmeaElementId, mainFmeaElement.FmeaType);
            this.SaveProcessDetails(webInputElements, oldMainFmeaElement);
            //update feature

            List<double> deleteFeatureIds = featureList?.DeletedList.Select(c => (double)c.GetId()).ToList();
            // Each deleted feature yields the id of the element that owned it, and those stored
            // elements are queued for saving as well.
            List<double> fmeaIds = featureList?.DeletedList.Select(c => (double)c.GetProperty(MsrFmeaFeature.MsrFmeaElementIdProperty)).ToList();
            if (fmeaIds != null)
            {
                EntityList<FmeaElementAnalyseBase> deleteLinks = fmeaElementsInDataBase.Where(c => fmeaIds.Contains(c.Id)).AsEntityList();
                fmeaElementsWaittingForSave.AddRange(deleteLinks);
            }

            // This callback is handed to the base Save and persists the feature list, removes the
            // deleted features' relations and functions, and saves the stored tree.
            Action onSaved = () =>
            {
                if (fl != null) this._msrFmeaFeatureDao.Save(fl);
                this.DeleteFeature(deleteFeatureIds);
                this._fmeaBaseElementService.Save(fmeaElementsInDataBase);
            } ;

            // These update-tracking fields come from the stored element, so the values held by
            // mainFmeaElement after HandleUpdateNodes are replaced before saving.
            mainFmeaElement.UpdateByFocusElementId = oldMainFmeaElement.UpdateByFocusElementId;
            mainFmeaElement.UpdateByFocusElementName = oldMainFmeaElement.UpdateByFocusElementName;
            mainFmeaElement.ElementUpdateStatus = oldMainFmeaElement.ElementUpdateStatus;
            mainFmeaElement.UpdateStage = oldMainFmeaElement.UpdateStage;
            this._fmeaBaseElementService.Save(mainFmeaElement, needReCalcFmeaElementPath, fmeaElementsWaittingForSave, FMEAStage.StructureAnalysis, onSaved);

            return deleteNodes.Select(c => c.Name).ToList();
        }

        /// <summary>
        /// Keeps the main element's detail rows in step with its direct children, matched by Name.
        /// Example: details {A, B} and children {B, C} leave A marked deleted, B untouched and a
        /// new C added. With duplicate names only the first match counts.
        /// </summary>
        private void SaveProcessDetails(List<MsrFmeaElement> msrFmeas, MsrFmeaElement mainFmeaElement)
        {
            List<MsrFmeaElement> childMsrFmeas = msrFmeas.Where(m => m.TreePId == mainFmeaElement.Id).ToList();
            //删除
            mainFmeaElement.DetailList.ForEach(item =>
            {
                MsrFmeaElement firstItem = childMsrFmeas.FirstOrDefault(c => c.Name == item.Name);
                if (firstItem == null)
                {
                    // Rows are only flagged here; the removal takes effect in the Save at the end.
                    item.PersistenceStatus = PersistenceStatus.Deleted;
                }
            });
            //保存
            childMsrFmeas.ForEach(item =>
            {
                MsrFmeaElementDetail firstItem = mainFmeaElement.DetailList.FirstOrDefault(c => c.Name == item.Name);
                if (firstItem == null)
                {
                    // A new detail gets its own id and points at the child element through
                    // MsrFmeaElementId.
                    firstItem = new MsrFmeaElementDetail();
                    firstItem.GenerateId();
                    firstItem.Name = item.Name;
                    firstItem.MsrFmeaElementId = item.Id;
                    mainFmeaElement.DetailList.Add(firstItem);
                }
            });
            this._msrFmeaElementDao.Save(mainFmeaElement);
        }

        /// <summary>
        /// Follows the same steps as Save, then runs SubmitHandleData and the feature validation
        /// before anything is handed to FmeaBaseElementService.Submit. It returns the names of the
        /// removed nodes.
        /// </summary>
        public virtual List<string> Submit(List<MsrFmeaElement> webInputElements, EntityList featureList, double mainFmeaElementId)
        {
            MsrFmeaElement oldMainFmeaElement = this._msrFmeaElementDao.GetById(mainFmeaElementId, null);
            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase = this._msrFmeaElementDao.GetList(oldMainFmeaElement.TreePId, oldMainFmeaElement.Id, true).AsEntityList<FmeaElementAnalyseBase>();

            FmeaElementAnalyseBase mainFmeaElement;
            EntityList<FmeaElementAnalyseBase> fmeaElementsWaittingForSave = new EntityList<FmeaElementAnalyseBase>();
            bool needReCalcFmeaElementPath;

            List<double> fids = new List<double>();

            var fl = featureList as EntityList<MsrFmeaFeature>;

            if (fl.IsNotEmpty()) fids = fl.Select(c => c.MsrFmeaElementId).ToList();


            var webInputEls = webInputElements.AsEntityList<FmeaElementAnalyseBase>();

            this.HandleUpdateNodes(mainFmeaElementId, webInputEls, fmeaElementsInDataBase, fids, fmeaElementsWaittingForSave, out mainFmeaElement, out needReCalcFmeaElementPath);
            List<FmeaElementAnalyseBase> deleteNodes = this.HandleDeleteNodes(mainFmeaElementId, webInputEls, fmeaElementsInDataBase, fmeaElementsWaittingForSave);
            this.DeleteFmeaDetail(deleteNodes, mainFmeaElementId, mainFmeaElement.FmeaType);
            // Gets the same stored list and save list that the update and delete steps have just
            // filled.
            this.SubmitHandleData(mainFmeaElementId, fmeaElementsInDataBase, fmeaElementsWaittingForSave);

            //校验
            string errorMsg = string.Empty;
            // The parent is the input element whose Id equals the main element's TreePId. Every
            // other input element except the main one counts as a child, so deeper descendants are
            // included too.
            MsrFmeaElement parentElement = webInputElements.FirstOrDefault(c => c.Id == mainFmeaElement.TreePId);
            EntityList<MsrFmeaElement> childrenElements = webInputElements.ToList().FindAll(c => c.Id != mainFmeaElement.Id && c.Id != mainFmeaElement.TreePId).AsEntityList();
            if (this.SubmitValidation(parentElement, (MsrFmeaElement)mainFmeaElement, childrenElements, out errorMsg) == false)
            {
                // All collected messages are thrown together as one ValidationException, so
                // nothing after this point runs.
                throw new ValidationException(errorMsg);
            }

            // Unlike Save, this callback does not delete features; it rebuilds the detail rows
            // after the submit instead of before it.
            Action onSaved = () =>
            {
                if (fl != null) this._msrFmeaFeatureDao.Save(fl);
                this._fmeaBaseElementService.Save(fmeaElementsInDataBase);
                this.SaveProcessDetails(webInputElements, oldMainFmeaElement);
            } ;
            // UpdateStage is not copied here, unlike Save.
            mainFmeaElement.UpdateByFocusElementId = oldMainFmeaElement.UpdateByFocusElementId;
            mainFmeaElement.UpdateByFocusElementName = oldMainFmeaElement.UpdateByFocusElementName;
            mainFmeaElement.ElementUpdateStatus = oldMainFmeaElement.ElementUpdateStatus;
            this._fmeaBaseElementService.Submit(mainFmeaElement, needReCalcFmeaElementPath, fmeaElementsWaittingForSave, FMEAStage.StructureAnalysis, onSaved);

            return deleteNodes.Select(c => c.Name).ToList();
        }

        /// <summary>
        /// Returns true only when no rule appended a message. The parent and focus element must
        /// each have at least one feature, and the focus element and every child element must have
        /// a parent feature set on each of their features.
        /// </summary>
        private bool SubmitValidation(MsrFmeaElement parentElement, MsrFmeaElement focusElement, EntityList<MsrFmeaElement> childrenElements, out string errorMsg)
        {
            errorMsg = string.Empty;
            StringBuilder stringBuilder = new StringBuilder();
            // The current statuses are kept so they can be restored after child data has been
            // loaded.
            PersistenceStatus? parentStatus = parentElement?.PersistenceStatus;
            PersistenceStatus focusStatus = focusElement.PersistenceStatus;
            // Status is set to Original while GetAllChildData runs and put back afterwards, so the
            // pending status the later save relies on is not lost.
            if (parentElement != null) parentElement.PersistenceStatus = PersistenceStatus.Original;
            focusElement.PersistenceStatus = PersistenceStatus.Original;
            parentElement?.GetAllChildData<MsrFmeaElement, MsrFmeaFeature>(true);
            focusElement.GetAllChildData<MsrFmeaElement, MsrFmeaFeature>(true);

            //一需要校验父节点至少一个特性
            this.ValidationFeatureForElement(parentElement, stringBuilder);
            //二需要校验当前焦点节点至少一个特性
            this.ValidationFeatureForElement(focusElement, stringBuilder);
            //三   节点特性的父特性必填
            this.ValidationParentFeature(focusElement, stringBuilder);


            // parentStatus has a value whenever parentElement is not null, so the cast cannot fail
            // here.
            if (parentElement != null) parentElement.PersistenceStatus = (PersistenceStatus)parentStatus;
            focusElement.PersistenceStatus = focusStatus;

            foreach (MsrFmeaElement child in childrenElements)
            {
                PersistenceStatus childStatus = child.PersistenceStatus;
                // Each child gets the same status swap as the parent and focus element.
                child.PersistenceStatus = PersistenceStatus.Original;
                child.GetAllChildData<MsrFmeaElement, MsrFmeaFeature>(true);
                this.ValidationFeatureForElement(child, stringBuilder);
                this.ValidationParentFeature(child, stringBuilder);
                child.PersistenceStatus = childStatus;
            }

            errorMsg = stringBuilder.ToString();
            // Example: one child with an empty FeatureList appends one line, so errorMsg is not
            // empty and the method returns false.
            return errorMsg == string.Empty;
        }

        private void ValidationFeatureForElement(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            // A null element, such as a focus element with no parent in the input, passes without
            // a message.
            if (element == null) return;
            if (element.FeatureList.Count < 1)
            {
                stringBuilder.Append("[{0}]元素至少要有一个特性".L10nFormat(element.Name));
                stringBuilder.AppendLine();
            }
        }

        private void ValidationParentFeature(MsrFmeaElement element, StringBuilder stringBuilder)
        {
            if (element == null) return;
            // A root element (no TreePId) has no parent element, so its features cannot need a
            // parent feature.
            if (!element.TreePId.HasValue) return;

            foreach (MsrFmeaFeature feature in element.FeatureList)
            {
                if (!feature.ParentFeatureId.HasValue)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]特性没有维护父特性".L10nFormat(element.Name, feature.Description));
                    stringBuilder.AppendLine();
                }
            }
        }

        /// <summary>
        /// An empty or absent id list does nothing; otherwise the feature relations go first, then
        /// the functions built on those features.
        /// </summary>
        protected virtual void DeleteFeature(List<double> deleteFeatureIds)
        {
            if (deleteFeatureIds.IsNotEmpty())
            {
                this._msrFmeaFeatureDao.DeleteFeatureRelation(deleteFeatureIds);
                this._msrFmeaFunctionAnalysisService.DeleteFuncByFeatureIds(deleteFeatureIds);
            }
        }

        /// <summary>
        /// Copies features, functions, failures and severities from the element referenced by the
        /// focus node into the focus node, its parent and its direct children, all in one
        /// transaction. Records are matched by name or description, and values already filled in
        /// are kept.
        /// </summary>
        public virtual void ImportExperiences(FmeaElementAnalyseBase fmeaElement)
        {
            EntityList<MsrFmeaElement> curNodes = this._msrFmeaElementDao.GetExperienceList(fmeaElement.TreePId, fmeaElement.Id);
            // When the focus node is not among the loaded nodes the reference id falls back to 0.
            var refeFourcsNodeId = curNodes.FirstOrDefault(c => c.Id == fmeaElement.Id)?.FmeaElement.ReferencesElementId ?? 0;
            MsrFmeaElement refeFmea = this._msrFmeaElementDao.GetMsrFmeaElement(refeFourcsNodeId);
            EntityList<MsrFmeaElement> refeRelations = this._msrFmeaElementDao.GetExperienceList(refeFmea.TreePId, refeFmea.Id);
            MsrFmeaElement refeFourcsFmea = refeRelations.FirstOrDefault(c => c.Id == refeFmea.Id);
            MsrFmeaElement curPNode = curNodes.FirstOrDefault(c => c.Id == fmeaElement.TreePId);
            // The referenced parent is used only if it is the referenced focus node's parent and
            // has the same Name as the current parent.
            MsrFmeaElement refePNode = refeRelations.FirstOrDefault(c => curPNode != null && c.Id == refeFourcsFmea.TreePId && c.Name == curPNode.Name);
            MsrFmeaElement fourcsFmea = curNodes.FirstOrDefault(c => c.Id == fmeaElement.Id);

            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //syncParentData
                this.SyncFeature(curPNode, null, refePNode, null);
                // SyncFeature sets the status to Updating whenever both nodes exist, so this check
                // mostly tells whether the sync ran.
                if (curPNode != null && curPNode.ElementUpdateStatus == ElementUpdateStatus.Updating)
                {
                    curPNode.UpdateByFocusElementId = fourcsFmea.Id;
                    curPNode.UpdateByFocusElementName = fourcsFmea.Name;
                }
                //syncCurData
                this.SyncFeature(fourcsFmea, curPNode, refeFourcsFmea, refePNode);
                if (fourcsFmea.ElementUpdateStatus == ElementUpdateStatus.Updating)
                {
                    fourcsFmea.UpdateByFocusElementId = fourcsFmea.Id;
                    fourcsFmea.UpdateByFocusElementName = fourcsFmea.Name;
                }
                //syncChildData
                EntityList<MsrFmeaElement> childNodes = curNodes.Where(c => c.TreePId == fmeaElement.Id).AsEntityList();
                childNodes.ForEach(child =>
                {
                    // A current child is paired with the referenced child under the referenced
                    // focus node that has the same Name; without a match SyncFeature returns
                    // without changes.
                    MsrFmeaElement refeChild = refeRelations.FirstOrDefault(c => c.TreePId == refeFourcsFmea.Id && c.Name == child.Name);
                    this.SyncFeature(child, fourcsFmea, refeChild, refeFourcsFmea);
                    if (child.ElementUpdateStatus == ElementUpdateStatus.Updating)
                    {
                        child.UpdateByFocusElementId = fourcsFmea.Id;
                        child.UpdateByFocusElementName = fourcsFmea.Name;
                    }
                });
                //同步风险
                EntityList<MsrFmeaElement> childList = curNodes.Where(c => c.TreePId == fourcsFmea.Id).AsEntityList();
                fourcsFmea.FailureList.ForEach(failure =>
                {
                    var childFmeas = childList.Where(c => c.FailureList.Any(p => p.ParentFailureId == failure.Id)).AsEntityList();
                    this.SyncRiskModel(fourcsFmea, curPNode, failure, childFmeas, refeFourcsFmea);
                });

                // All changes made to curNodes are written in this one Save before the transaction
                // is completed.
                this._msrFmeaElementDao.Save(curNodes);
                tran.Complete();
            }
        }

        /// <summary>
        /// Does nothing when either side is null. Features are matched by Description, and missing
        /// ones are created on the current element with a new id.
        /// </summary>
        protected virtual void SyncFeature(MsrFmeaElement curFmea, MsrFmeaElement curParentFmea, MsrFmeaElement refeFmea, MsrFmeaElement refeParentFmea)
        {
            bool isEdit = false; //判断流程内是否未进行过任何操作
            if (curFmea == null || refeFmea == null) return;
            refeFmea.FeatureList.ForEach(item =>
            {
                isEdit = true;
                MsrFmeaFeature feature = curFmea.FeatureList.FirstOrDefault(c => c.Description == item.Description);
                if (feature == null)
                {
                    feature = new MsrFmeaFeature();
                    feature.Description = item.Description;
                    feature.GenerateId();
                    feature.MsrFmeaElementId = curFmea.Id;
                    curFmea.FeatureList.Add(feature);
                }

                // A parent feature is filled in only when the current feature has none. Example:
                // the referenced feature's parent has Description "X", so the current parent's
                // feature "X" becomes the parent; without such a feature the link stays null.
                if (curParentFmea != null && refeParentFmea != null)
                {
                    if (item.ParentFeatureId != null && feature.ParentFeatureId == null)
                    {
                        MsrFmeaFeature refePfeature = refeParentFmea.FeatureList.FirstOrDefault(c => c.Id == item.ParentFeatureId);
                        MsrFmeaFeature pfeature = refePfeature == null ? null : curParentFmea.FeatureList.FirstOrDefault(c => c.Description == refePfeature.Description);
                        feature.ParentFeatureId = pfeature?.Id;
                    }
                }
                // Functions are synced under the current feature, found through the referenced
                // feature's id.
                this.SyncFunction(curFmea, curParentFmea, feature, refeFmea, refeParentFmea, item.Id);
            });

            // Both fields are set even when the reference has no features.
            curFmea.UpdateStage = FMEAStage.StructureAnalysis;
            curFmea.ElementUpdateStatus = ElementUpdateStatus.Updating;
        }

        protected virtual void SyncFunction(MsrFmeaElement curFmea, MsrFmeaElement curParentFmea, MsrFmeaFeature feature, MsrFmeaElement refeFmea, MsrFmeaElement refeParentFmea, double refeFeatureId)
        {
            // Only the referenced functions attached to the referenced feature are copied.
            List<MsrFmeaFunction> refeFuns = refeFmea.FunctionList.Where(c => c.FeatureId == refeFeatureId).ToList();
            refeFuns.ForEach(funcItem =>
            {
                // Matching is by Function text across the whole element, so an existing function
                // with the same text is reused and its FeatureId is left unchanged.
                MsrFmeaFunction curFun = curFmea.FunctionList.FirstOrDefault(c => c.Function == funcItem.Function);
                if (curFun == null)
                {
                    curFun = new MsrFmeaFunction();
                    curFun.Function = funcItem.Function;
                    curFun.FeatureId = feature.Id;
                    curFun.GenerateId();
                    curFun.MsrFmeaElementId = curFmea.Id;
                    curFmea.FunctionList.Add(curFun);
                }
                if (curParentFmea != null && refeParentFmea != null)
                {
                    if (funcItem.ParentFunctionId != null && curFun.ParentFunctionId == null)
                    {
                        MsrFmeaFunction refePFunc = refeParentFmea.FunctionList.FirstOrDefault(c => c.Id == funcItem.ParentFunctionId);
                        // The parent function is looked up among the current parent's functions
                        // that belong to this feature's parent feature, which is why SyncFeature
                        // sets ParentFeatureId first.
                        MsrFmeaFunction pFun = curParentFmea.FunctionList.FirstOrDefault(c => c.Function == refePFunc.Function && c.FeatureId == feature.ParentFeatureId);
                        curFun.ParentFunctionId = pFun?.Id;
                    }
                }
                this.SyncFailure(curFmea, curParentFmea, curFun, refeFmea, refeParentFmea, funcItem.Id);
            });
        }

        /// <summary>
        /// Copies the referenced failures of one function. A failure matches only on both
        /// Description and the current function's id, so the same description under another
        /// function creates a new failure.
        /// </summary>
        protected virtual void SyncFailure(MsrFmeaElement curFmea, MsrFmeaElement curParentFmea, MsrFmeaFunction func, MsrFmeaElement refeFmea, MsrFmeaElement refeParentFmea, double refeFuncId)
        {
            List<MsrFmeaFailure> refeFaulivres = refeFmea.FailureList.Where(c => c.FunctionId == refeFuncId).ToList();
            refeFaulivres.ForEach(failureItem =>
            {
                MsrFmeaFailure curFail = curFmea.FailureList.FirstOrDefault(c => c.Description == failureItem.Description && c.FunctionId == func.Id);
                if (curFail == null)
                {
                    curFail = new MsrFmeaFailure();
                    curFail.Description = failureItem.Description;
                    curFail.FunctionId = func.Id;
                    curFail.GenerateId();
                    curFail.MsrFmeaElementId = curFmea.Id;
                    curFmea.FailureList.Add(curFail);
                }
                if (curParentFmea != null && refeParentFmea != null)
                {
                    if (failureItem.ParentFailureId != null && curFail.ParentFailureId == null)
                    {
                        MsrFmeaFailure refePFail = refeParentFmea.FailureList.FirstOrDefault(c => c.Id == failureItem.ParentFailureId);
                        // The parent failure must belong to the current function's parent
                        // function, which SyncFunction has just filled in.
                        MsrFmeaFailure pFun = curParentFmea.FailureList.FirstOrDefault(c => c.Description == refePFail.Description && c.FunctionId == func.ParentFunctionId);
                        curFail.ParentFailureId = pFun?.Id;
                    }
                }
                // The three lists of the element are passed to SaveList after each referenced
                // failure is handled.
                this._fmeaBaseElementService.SaveList(curFmea.FeatureList);
                this._fmeaBaseElementService.SaveList(curFmea.FunctionList);
                this._fmeaBaseElementService.SaveList(curFmea.FailureList);
            });
        }

        /// <summary>
        /// Copies severity and actions for one failure from the reference. The reference severity
        /// is chosen by failure description plus the parent failure's description, where
        /// ParentFailure is compared against null when there is no parent. Without a reference
        /// severity nothing changes.
        /// </summary>
        protected virtual void SyncRiskModel(MsrFmeaElement curFmea, MsrFmeaElement curParentFmea, MsrFmeaFailure failure, EntityList<MsrFmeaElement> childFmeas, MsrFmeaElement refeFmea)
        {
            MsrFmeaRiskSeverity curServer = curFmea.SeverityList.FirstOrDefault(c => c.FailureId == failure.Id);
            MsrFmeaFailure curParentFauil = curParentFmea?.FailureList.FirstOrDefault(c => c.Id == failure.ParentFailureId);
            MsrFmeaRiskSeverity refeSever = refeFmea.SeverityList.FirstOrDefault(c => c.Description == failure.Description && c.ParentFailure == curParentFauil?.Description);
            if (refeSever == null) return;
            if (curServer != null)
            {
                // An existing severity value is never overwritten; only a missing one is taken
                // from the reference.
                if (curServer.Severity == null) curServer.Severity = refeSever?.Severity;
            }
            else
            {
                curServer = new MsrFmeaRiskSeverity();
                curServer.GenerateId();
                curServer.FailureId = failure.Id;
                curServer.FmeaElementId = curFmea.Id;
                curServer.Severity = refeSever?.Severity;
                curFmea.SeverityList.Add(curServer);
            }
            refeSever.ActionList.ForEach(refeAction =>
            {
                // An action is copied only if one of the child elements has a failure with the
                // action's description; that child failure becomes the action's FailureId.
                MsrFmeaElement fmea = childFmeas.FirstOrDefault(c => c.FailureList.Any(p => p.Description == refeAction.Description));
                if (fmea != null)
                {
                    var action = curServer.ActionList.FirstOrDefault(c => c.Description == refeAction.Description);
                    if (action == null)
                    {
                        action = new MsrFmeaRiskAction();
                        action.GenerateId();
                        action.SeverityId = curServer.Id;
                        curServer.ActionList.Add(action);
                    }
                    action.FailureId = fmea.FailureList.FirstOrDefault(c => c.Description == refeAction.Description).Id;
                    // Example: a current ApLevel of null takes the reference value, while an
                    // ApLevel already set is kept; empty control strings are filled the same way.
                    action.ApLevel = action.ApLevel ?? refeAction.ApLevel;
                    action.Occurrency = action.Occurrency ?? refeAction.Occurrency;
                    action.Detection = action.Detection ?? refeAction.Detection;
                    if (String.IsNullOrEmpty(action.DetectionControl))
                        action.DetectionControl = refeAction.DetectionControl;
                    if (String.IsNullOrEmpty(action.PreventControl))
                        action.PreventControl = refeAction.PreventControl;
                }
            });
        }


        #region 结构分析属性特殊特性

        /// <summary>
        /// Builds a flat list of leaf tree nodes, one for each feature of the element, with the
        /// feature's Description as the text and its type name as the model.
        /// </summary>
        public virtual List<TreeModel> GetPropTreeStore(double id)
        {
            List<MsrFmeaFeature> features = this._msrFmeaFeatureDao.GetListByElementId(id).ToList();
            String featureModelInfo = typeof(MsrFmeaFeature).FullName;
            List<TreeModel> treeModels = new List<TreeModel>();
            foreach (MsrFmeaFeature item in features)
            {
                TreeModel featureTreeModel = new TreeModel();
                featureTreeModel.id = item.Id;
                featureTreeModel.text = item.Description;
                featureTreeModel.model = featureModelInfo;
                featureTreeModel.leaf = true;
                treeModels.Add(featureTreeModel);
            }
            return treeModels;
        }
        #endregion

        /// <summary>
        /// Wraps the element loaded with GetMsrFmeaElement in a view model.
        /// </summary>
        public virtual FemaBaseElementViewModel GeFmeaElementViewModel(FmeaElement fel)
        {
            FemaBaseElementViewModel viewMode = new FemaBaseElementViewModel();
            MsrFmeaElement element = this._msrFmeaElementDao.GetMsrFmeaElement(fel.Id);
            viewMode.FmeaElement = element;
            return viewMode;
        }
        #region 结构分析根节点属性

        /// <summary>
        /// The view model carries a copy of the element's detail rows and the stored tree around
        /// the element.
        /// </summary>
        public virtual MsrFmeaElementViewModel GetSructLaoutViewMode(FmeaElementAnalyseBase fel)
        {
            MsrFmeaElementViewModel viewModel = new MsrFmeaElementViewModel();
            MsrFmeaElement element = this._msrFmeaElementDao.GetById(fel.Id, null);
            //component
            viewModel.RComponentTree = element.DetailList.ToList();

            viewModel.MainComponentData = this._msrFmeaElementDao.GetList(fel.TreePId, fel.Id, true);

            return viewModel;
        }

        /// <summary>
        /// Looks a detail row up by element id and Name.
        /// </summary>
        public virtual MsrFmeaElementDetail GetMsrFmeaDetail(double fmeaElementId, string name)
        {
            return this._msrFmeaElementDetailDao.Get(fmeaElementId, name);
        }

        /// <summary>
        /// The element is renamed to the detail's Name and both rows are saved in one transaction,
        /// so the element name and detail name change together. The element must already be stored.
        /// </summary>
        public virtual void SaveMsrFmeaDetail(MsrFmeaElementDetail detail, double fmeaElementId)
        {

            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                MsrFmeaElement msrFmeaElement = this._msrFmeaElementDao.GetById(fmeaElementId, null);
                if (msrFmeaElement == null)
                    throw new ValidationException("节点还未保存，不允许编辑！".L10N());
                msrFmeaElement.Name = detail.Name;
                this._msrFmeaElementDao.Save(msrFmeaElement);
                this._msrFmeaElementDetailDao.Save(detail);
                tran.Complete();


            }
        }


        /// <summary>
        /// Marks as deleted each detail row of the focus element whose Name matches a given node;
        /// nodes without a row are ignored. The rows are saved in their own transaction.
        /// </summary>
        public virtual void DeleteMsrFmeaDetail(List<FmeaElementAnalyseBase> nodes, double forcusElementId)
        {
            using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                EntityList<MsrFmeaElementDetail> details = this._msrFmeaElementDao.GetById(forcusElementId, null).DetailList;
                nodes.ForEach(node =>
                {
                    MsrFmeaElementDetail detail = details.FirstOrDefault(c => c.Name == node.Name);
                    if (detail != null)
                    {
                        detail.PersistenceStatus = PersistenceStatus.Deleted;
                    }
                });
                this._msrFmeaElementDetailDao.Save(details);
                tran.Complete();
            }
        }

        /// <summary>
        /// fmeaType is not used; every removal goes through DeleteMsrFmeaDetail.
        /// </summary>
        public override void DeleteFmeaDetail(List<FmeaElementAnalyseBase> nodes, double forcusElementId, FmeaType fmeaType)
        {
            this.DeleteMsrFmeaDetail(nodes, forcusElementId);
        }
        #endregion

    }
}
