/*
 * Saves and submits the structure analysis of a process FMEA tree and copies structure, function,
 * failure and risk data from a referenced experience FMEA into the current one. Save and Submit
 * share one flow: load the stored elements around the focus element, merge page edits through the
 * base HandleUpdateNodes and HandleDeleteNodes, drop process detail rows for deleted nodes, then
 * hand the updated nodes to the base element service. The feature-list save is passed along as a
 * deferred action. Submit also checks that elements have features and parent features, and throws
 * before anything is stored. ImportExperiences runs inside one transaction and walks parent, focus
 * and child elements in that order, because each level resolves its parent links against data the
 * previous level has already synced.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.ProcessFmea;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FunctionAnalysis;
using CYVIVO.FMEA.Standards;

namespace CYVIVO.FMEA.StructAnalysis
{
    public class ProcessFmeaStrucAnalysisService : StructElementService
    {
        /// <summary>
        /// Data access objects and the function-analysis service are set once by the constructor
        /// and never reassigned.
        /// </summary>
        private readonly ProcessFmeaElementDao _processFmeaElementDao;
        private readonly ProcessFmeaFeatureDao _processFmeaFeatureDao;
        private readonly ProcessFmeaFunctionAnalysisService _processFmeaFunctionAnalysisService;
        private readonly ProcessFmeaDetailDao _processFmeaDetailDao;

        /// <summary>
        /// The base element service is handed to the base class; the other dependencies are kept in
        /// the readonly fields.
        /// </summary>
        public ProcessFmeaStrucAnalysisService(
            ProcessFmeaElementDao processFmeaElementDao,
            ProcessFmeaFeatureDao processFmeaFeatureDao,
            FmeaBaseElementService fmeaBaseElementService,
            ProcessFmeaFunctionAnalysisService processFmeaFunctionAnalysisService, ProcessFmeaDetailDao processFmeaDetailDao)
            : base(fmeaBaseElementService)
        {
            _processFmeaElementDao = processFmeaElementDao;
            _processFmeaFeatureDao = processFmeaFeatureDao;
            _processFmeaFunctionAnalysisService = processFmeaFunctionAnalysisService;
            _processFmeaDetailDao = processFmeaDetailDao;
        }

        /// <summary> 结构分析保存 </summary>
        /// <param name="webInputElements">页面输入节点</param>
        /// <param name="featureList">特性列表(可能是不同实体的列表)</param>
        /// <param name="mainFmeaElementId">主节点id</param>
        public virtual List<string> Save(List<ProcessFmeaElement> webInputElements, EntityList featureList, double mainFmeaElementId)
        {

            // Loads the stored copy of the focus element; its tree parent id and update-tracking
            // fields are used below.
            ProcessFmeaElement mainFmeaElement = _processFmeaElementDao.GetById(mainFmeaElementId);

            #region 保存

            //更新数据库数据对象
            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase =
                _processFmeaElementDao.GetList(mainFmeaElement.TreePId, mainFmeaElement.Id).AsEntityList<FmeaElementAnalyseBase>();

            // Both are filled as out values by HandleUpdateNodes: the node to save as the tree
            // node, and whether it was chosen as the top-level node.
            bool specifiedTopLevelTreeNode;
            FmeaElementAnalyseBase updateTreeNode;
            EntityList<FmeaElementAnalyseBase> updatedNodes = new EntityList<FmeaElementAnalyseBase>();

            // Collects the element ids that own the incoming features, so HandleUpdateNodes can
            // treat those elements as touched. For example, features owned by elements 7 and 9
            // give [7, 9].
            List<double> newFeatureIds = new List<double>();
            // fl is null when featureList is null or holds another entity type; the feature save
            // in the deferred action is then skipped.
            EntityList<ProcessFmeaFeature> fl = featureList as EntityList<ProcessFmeaFeature>;
            if (fl.IsNotEmpty()) newFeatureIds = fl.Select(c => c.ProcessFmeaElementId).ToList();

            //处理通过页面更新节点
            HandleUpdateNodes(mainFmeaElementId, webInputElements.AsEntityList<FmeaElementAnalyseBase>(), fmeaElementsInDataBase, newFeatureIds, updatedNodes, out updateTreeNode,
                out specifiedTopLevelTreeNode);

            //处理通过页面删除节点
            List<FmeaElementAnalyseBase> deletedNodes = HandleDeleteNodes(mainFmeaElementId, webInputElements.AsEntityList<FmeaElementAnalyseBase>(), fmeaElementsInDataBase, updatedNodes);
            
            // 处理dcs删除的节点
            DeleteFmeaDetail(deletedNodes, mainFmeaElementId, updateTreeNode.FmeaType);
            
            // Rebuilds the focus element's process detail rows from the page's direct children and
            // stores them right away, outside the deferred action.
            SaveProcessDetails(webInputElements, mainFmeaElement);
            // Ids of features removed on the page; null when no feature list was sent.
            List<double> deleteFeatureIds = featureList?.DeletedList.Select(c => (double)c.GetId()).ToList();
            // 特性删除，数据库中使用此特性的功能、失效、风险、维护信息也要联动一起删除

            var fmeaIds = featureList?.DeletedList.Select(c => (double)c.GetProperty(ProcessFmeaFeature.ProcessFmeaElementIdProperty)).ToList();
            if (fmeaIds != null)
            {
                // Elements that lost a feature are added to the updated set so they are saved and
                // tracked like elements edited directly.
                var nodes = fmeaElementsInDataBase.Where(c => fmeaIds.Contains(c.Id)).AsEntityList();
                updatedNodes.AddRange(nodes);
            }
            //保存所有更新到的节点
            Action action = () =>
            {
                if (fl != null) _processFmeaFeatureDao.Save(fl);
                DeleteFeature(deleteFeatureIds);
                _fmeaBaseElementService.Save(fmeaElementsInDataBase);
            };

            // The node chosen by HandleUpdateNodes takes its update-tracking fields from the
            // database copy of the focus element, not from the page input.
            updateTreeNode.UpdateByFocusElementId = mainFmeaElement.UpdateByFocusElementId;
            updateTreeNode.UpdateByFocusElementName = mainFmeaElement.UpdateByFocusElementName;
            updateTreeNode.ElementUpdateStatus = mainFmeaElement.ElementUpdateStatus;
            updateTreeNode.UpdateStage = mainFmeaElement.UpdateStage;

            _fmeaBaseElementService.Save(updateTreeNode, specifiedTopLevelTreeNode, updatedNodes, FMEAStage.StructureAnalysis, action);

            // The caller receives the names of the nodes removed on the page.
            return deletedNodes.Select(c => c.Name).ToList();
            #endregion
        }

        /// <summary>
        /// Follows the same merge steps as Save, then runs SubmitHandleData and the submit
        /// validation before passing everything to the base Submit. It does not rebuild the process
        /// details or delete removed features.
        /// </summary>
        public virtual List<string> Submit(List<ProcessFmeaElement> webInputElements, EntityList featureList, double mainFmeaElementId)
        {
            FmeaElementAnalyseBase mainFmeaElement;
            ProcessFmeaElement mainFmeaElementTemp = _processFmeaElementDao.GetById(mainFmeaElementId);

            #region 保存

            //更新数据库数据对象
            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase =
                _processFmeaElementDao.GetList(mainFmeaElementTemp.TreePId, mainFmeaElementTemp.Id).AsEntityList<FmeaElementAnalyseBase>();

            bool specifiedTopLevelTreeNode;
            EntityList<FmeaElementAnalyseBase> updatedNodes = new EntityList<FmeaElementAnalyseBase>();
            List<double> newFeatureIds = new List<double>();
            EntityList<ProcessFmeaFeature> fl = featureList as EntityList<ProcessFmeaFeature>;
            if (fl.IsNotEmpty()) newFeatureIds = fl.Select(c => c.ProcessFmeaElementId).ToList();

            //处理通过页面更新节点
            HandleUpdateNodes(mainFmeaElementId, webInputElements.AsEntityList<FmeaElementAnalyseBase>(), fmeaElementsInDataBase, newFeatureIds, updatedNodes, out mainFmeaElement,
                out specifiedTopLevelTreeNode);

            //处理通过页面删除节点
            List<FmeaElementAnalyseBase> deletedNodes = HandleDeleteNodes(mainFmeaElementId, webInputElements.AsEntityList<FmeaElementAnalyseBase>(), fmeaElementsInDataBase, updatedNodes);
            
            // 处理dcs删除的节点
            DeleteFmeaDetail(deletedNodes, mainFmeaElementId, mainFmeaElement.FmeaType);
           
            // Prepares the merged data for submission before validation reads the page elements.
            SubmitHandleData(mainFmeaElementId, fmeaElementsInDataBase, updatedNodes);

            #region 提交校验

            string errstr = string.Empty;
            // The parent of the focus element is looked up in the page input by the focus
            // element's tree parent id; it is null when the page did not send it.
            ProcessFmeaElement parentElement =
                webInputElements.FirstOrDefault(c => c.Id == mainFmeaElement.TreePId);
            // Every page element other than the focus element and its parent is checked as a
            // child.
            var childElement = webInputElements.ToList().FindAll(c => c.Id != mainFmeaElement.Id && c.Id != mainFmeaElement.TreePId).AsEntityList();

            // All messages are gathered first and thrown together as one ValidationException, so a
            // failed check stops the submit before the deferred save can run.
            if (!SubmitValidation(parentElement, (ProcessFmeaElement)mainFmeaElement, childElement, out errstr)) throw new ValidationException(errstr);

            #endregion
            //保存所有更新到的节点
            Action action = () =>
            {
                if (fl != null) _processFmeaFeatureDao.Save(fl);
                _fmeaBaseElementService.Save(fmeaElementsInDataBase);
            };
            _fmeaBaseElementService.Submit(mainFmeaElement, specifiedTopLevelTreeNode, updatedNodes, FMEAStage.StructureAnalysis, action);

            return deletedNodes.Select(c => c.Name).ToList();
            #endregion
        }

        /// <summary>
        /// Fills errorMsg with one line for each problem and returns true only when no line was
        /// written.
        /// </summary>
        private bool SubmitValidation(ProcessFmeaElement parentElement, ProcessFmeaElement focusElement,
            EntityList<ProcessFmeaElement> childrenElements, out string errorMsg)
        {
            errorMsg = string.Empty;
            var strBuilder = new StringBuilder();

            // Statuses are kept so they can be put back after the child data has been loaded.
            var parentElementStatus = parentElement?.PersistenceStatus;
            var focusElementStatus = focusElement.PersistenceStatus;

            // The elements are marked Unchanged while GetAllChildData loads their features, and
            // their original statuses are restored afterwards so the later save still sees the
            // page's changes.
            if (parentElement != null) parentElement.PersistenceStatus = PersistenceStatus.Unchanged;
            focusElement.PersistenceStatus = PersistenceStatus.Unchanged;
            parentElement?.GetAllChildData<ProcessFmeaElement, ProcessFmeaFeature>(true);
            focusElement.GetAllChildData<ProcessFmeaElement, ProcessFmeaFeature>(true);

            ValidationFeatureForElement(parentElement, strBuilder);
            ValidationFeatureForElement(focusElement, strBuilder);

            ValidationParentFeature(focusElement, strBuilder);

            // parentElementStatus has a value whenever parentElement is not null, so the Value
            // read here is only reached in that case.
            if (parentElement != null) parentElement.PersistenceStatus = parentElementStatus.Value;
            focusElement.PersistenceStatus = focusElementStatus;
            // Each child is loaded, checked and restored one at a time with the same status swap
            // used for the parent and focus elements.
            foreach (var ele in childrenElements)
            {
                var temp = ele.PersistenceStatus;
                ele.PersistenceStatus = PersistenceStatus.Unchanged;
                ele.GetAllChildData<ProcessFmeaElement, ProcessFmeaFeature>(true);
                ValidationFeatureForElement(ele, strBuilder);
                ValidationParentFeature(ele, strBuilder);
                ele.PersistenceStatus = temp;
            }
            errorMsg = strBuilder.ToString();
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// 校验元素特性数量
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationFeatureForElement(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            // A null element is skipped, which covers a parent the page did not send.
            if (element == null) return;
            // An element with an empty feature list adds one localized message naming it.
            if (element.FeatureList.Count < 1)
            {
                stringBuilder.Append("[{0}]元素至少要有一个特性".L10nFormat(element.Name));
                stringBuilder.AppendLine();
            }
        }

        /// <summary>
        /// 校验父子关系中的父特性
        /// </summary>
        /// <param name="element"></param>
        /// <param name="stringBuilder"></param>
        private void ValidationParentFeature(ProcessFmeaElement element, StringBuilder stringBuilder)
        {
            // Top-level elements have no tree parent, so their features are not required to have a
            // parent feature.
            if (element == null || element.TreePId == null) return;
            foreach (var item in element.FeatureList)
            {
                // Each feature without a parent feature adds its own line. For example, two
                // unlinked features on one element give two lines.
                if (item.ParentFeatureId == null)
                {
                    stringBuilder.Append("[{0}]元素的[{1}]特性没有维护父特性".L10nFormat(element.Name, item.Description));
                    stringBuilder.AppendLine();
                }
            }
        }

        //删除未保存的特性
        protected virtual void DeleteFeature(List<double> deleteFeatureIds)
        {
            // With no ids there is nothing to unlink, so neither call is made.
            if (deleteFeatureIds.IsNotEmpty())
            {
                // Feature relations are removed first, then the functions built on these features
                // are deleted through the function-analysis service.
                _processFmeaFeatureDao.DeleteFeatureRelation(deleteFeatureIds);
                _processFmeaFunctionAnalysisService.DeleteFuncByFeatureIds(deleteFeatureIds);
            }
        }

        /// <summary>
        /// Copies features, functions, failures, severities and risk actions from the FMEA
        /// referenced by the focus element into the focus element, its parent and its direct
        /// children, and saves them in one transaction.
        /// </summary>
        public virtual void ImportExperiences(FmeaElementAnalyseBase fmeaElement)
        {
            //案例
            EntityList<ProcessFmeaElement> fmeas =
                _processFmeaElementDao.GetExperienceList(fmeaElement.TreePId, fmeaElement.Id);
            //案例引用的FMEA
            double refenceId = fmeas.FirstOrDefault(c => c.Id == fmeaElement.Id)?.FmeaElement.ReferencesElementId ?? 0;
            //引用FMEA
            ProcessFmeaElement refeFmea = _processFmeaElementDao.GetProcessFmeaElement(refenceId);
            //引用FMEA关系
            EntityList<ProcessFmeaElement> refeRelations = _processFmeaElementDao.GetExperienceList(refeFmea.TreePId, refeFmea.Id);
            //引用FMEA footcs案例
            ProcessFmeaElement refeFourcsFmea = refeRelations.FirstOrDefault(c => c.Id == refeFmea.Id);

            //父节点
            ProcessFmeaElement curPNode = fmeas.FirstOrDefault(c => c.Id == fmeaElement.TreePId);
            //引用父节点（过程步骤，非父节点）
            ProcessFmeaElement refePNode = refeRelations.FirstOrDefault(c => curPNode != null && c.Id == refeFourcsFmea.TreePId && c.Name == curPNode.Name);



            //4措案例
            ProcessFmeaElement fourcsFmea = fmeas.FirstOrDefault(c => c.Id == fmeaElement.Id);
            // All syncing and the final save share one transaction, so a failure anywhere leaves
            // nothing stored.
            using (var txScope = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {

                // The parent is synced first and with no parents of its own, so its features and
                // functions exist before the focus element resolves its parent links by
                // description.
                SyncFeature(curPNode, null, refePNode, null);
                if (curPNode?.ElementUpdateStatus == ElementUpdateStatus.Updating)
                {
                    // The parent is marked as updated by the focus element only when the sync left
                    // it in the Updating state.
                    curPNode.UpdateByFocusElementId = fourcsFmea.Id;
                    curPNode.UpdateByFocusElementName = fourcsFmea.Name;
                }
                // The focus element is synced against its referenced twin, with the two parents
                // used to rebuild its parent-feature, parent-function and parent-failure links.
                SyncFeature(fourcsFmea, curPNode, refeFourcsFmea, refePNode);
                if (fourcsFmea.ElementUpdateStatus == ElementUpdateStatus.Updating)
                {
                    fourcsFmea.UpdateByFocusElementId = fourcsFmea.Id;
                    fourcsFmea.UpdateByFocusElementName = fourcsFmea.Name;
                }
                // Children are taken from the current relations whose parent id equals the
                // current element's id. They are matched to referenced children by name.
                EntityList<ProcessFmeaElement> childNodes = fmeas.Where(c => c.TreePId == fmeaElement.Id).AsEntityList();
                childNodes.ForEach(child =>
                {
                    // Each current child is paired with the referenced child that has the same
                    // name under the referenced focus element. When there is no match, SyncFeature
                    // returns without changes.
                    ProcessFmeaElement refeChildNode = refeRelations.FirstOrDefault(c => c.TreePId == refeFourcsFmea.Id && c.Name == child.Name);
                    SyncFeature(child, fourcsFmea, refeChildNode, refeFourcsFmea);
                    if (child.ElementUpdateStatus == ElementUpdateStatus.Updating)
                    {
                        child.UpdateByFocusElementId = fourcsFmea.Id;
                        child.UpdateByFocusElementName = fourcsFmea.Name;
                    }
                });

                //风险案例子节点
                EntityList<ProcessFmeaElement> childFmeas = fmeas.Where(c => c.TreePId == fourcsFmea.Id).AsEntityList();

                //保存
                fourcsFmea.FailureList.ForEach(failure =>
                {
                    //引用的风险子节点
                    EntityList<ProcessFmeaElement> refeFailnodes =
                        childFmeas.Where(c => c.FailureList.Any(p => p.ParentFailureId == failure.Id)).AsEntityList();

                    SyncRiskModel(fourcsFmea, curPNode, failure, refeFailnodes, refeFourcsFmea);
                });

                // The whole experience list is saved together, including the parent and children
                // changed above, before the transaction is completed.
                _processFmeaElementDao.Save(fmeas);
                txScope.Complete();
            }

        }

        /// <summary>
        /// 同步特性
        /// </summary>
        /// <param name="curFmea"></param>
        /// <param name="curParentFmea"></param>
        /// <param name="refeFmea"></param>
        /// <param name="refeParentFmea"></param>
        protected virtual void SyncFeature(ProcessFmeaElement curFmea, ProcessFmeaElement curParentFmea, ProcessFmeaElement refeFmea, ProcessFmeaElement refeParentFmea)
        {
            // The sync is skipped when either side is missing, for example a child with no
            // same-named referenced child.
            if (curFmea == null || refeFmea == null) return;

            // Features are matched by description. For example, a referenced feature "Torque"
            // reuses the current "Torque" feature, or a new one is created with a fresh id and the
            // current element's id.
            refeFmea.FeatureList.ForEach(item =>
            {
                ProcessFmeaFeature child = curFmea.FeatureList.FirstOrDefault(c => c.Description == item.Description);
                if (child == null)
                {
                    child = new ProcessFmeaFeature();
                    child.Description = item.Description;
                    child.GenerateId();
                    child.ProcessFmeaElementId = curFmea.Id;
                    curFmea.FeatureList.Add(child);
                }
                //新增父子特性关系
                if (curParentFmea != null && refeParentFmea != null && item.ParentFeatureId != null && child.ParentFeatureId == null)
                {
                    var refePfeature = refeParentFmea.FeatureList.FirstOrDefault(c => c.Id == item.ParentFeatureId);
                    // The referenced parent feature is mapped to the current parent's feature with
                    // the same description. When nothing matches, the link stays null.
                    var pfeature = curParentFmea.FeatureList.FirstOrDefault(c => c.Description == refePfeature.Description);
                    child.ParentFeatureId = pfeature?.Id;
                }
                // Functions are synced under the current feature, using the referenced feature's
                // id to select the referenced functions.
                SyncFunction(curFmea, curParentFmea, child, refeFmea, refeParentFmea, item.Id);
            });
            // The element is marked as updating in the structure-analysis stage even when the
            // reference had no features.
            curFmea.UpdateStage = FMEAStage.StructureAnalysis;
            curFmea.ElementUpdateStatus = ElementUpdateStatus.Updating;
        }

        /// <summary>
        /// 同步功能
        /// </summary>
        protected virtual void SyncFunction(ProcessFmeaElement curFmea, ProcessFmeaElement curParentFmea, ProcessFmeaFeature feature, ProcessFmeaElement refeFmea,
            ProcessFmeaElement refeParentFmea, double refeFeatureId)
        {
            // Only the referenced functions attached to the given referenced feature are copied.
            List<ProcessFmeaFunction> refeFunctions =
                refeFmea.FunctionList.Where(c => c.FeatureId == refeFeatureId).ToList();
            refeFunctions.ForEach(funcItem =>
            {
                // Current functions are matched by function text alone, whatever feature they
                // belong to.
                ProcessFmeaFunction child =
                    curFmea.FunctionList.FirstOrDefault(c => c.Function == funcItem.Function);
                if (child == null)
                {
                    child = new ProcessFmeaFunction();
                    child.Function = funcItem.Function;
                    child.FeatureId = feature.Id;
                    child.GenerateId();
                    child.ProcessFmeaElementId = curFmea.Id;
                    curFmea.FunctionList.Add(child);
                }
                //新增父子功能关系
                if (curParentFmea != null && refeParentFmea != null && funcItem.ParentFunctionId != null && child.ParentFunctionId == null)
                {
                    var refePFunc =
                        refeParentFmea.FunctionList.FirstOrDefault(c => c.Id == funcItem.ParentFunctionId.Value);
                    // The parent function must have the same text and sit under the current
                    // feature's parent feature, so the parent-feature link set by SyncFeature has
                    // to be in place first.
                    var pfunc = curParentFmea.FunctionList.FirstOrDefault(c => c.Function == refePFunc.Function && c.FeatureId == feature.ParentFeatureId);
                    child.ParentFunctionId = pfunc?.Id;
                }
                // Failures are synced under the current function, using the referenced function's
                // id to select the referenced failures.
                SyncFailure(curFmea, curParentFmea, child, refeFmea, refeParentFmea, funcItem.Id);
            });
        }

        /// <summary>
        /// 同步失效
        /// </summary>
        protected virtual void SyncFailure(ProcessFmeaElement curFmea, ProcessFmeaElement curParentFmea, ProcessFmeaFunction func, ProcessFmeaElement refeFmea,
            ProcessFmeaElement refeParentFmea, double refeFuncId)
        {
            List<ProcessFmeaFailure> refeFailures = refeFmea.FailureList.Where(c => c.FunctionId == refeFuncId).ToList();
            refeFailures.ForEach(failureItem =>
            {
                // Failures are matched by description within the current function, so the same
                // description under two functions gives two failures.
                ProcessFmeaFailure child =
                    curFmea.FailureList.FirstOrDefault(c => c.Description == failureItem.Description && c.FunctionId == func.Id);
                if (child == null)
                {
                    child = new ProcessFmeaFailure();
                    child.Description = failureItem.Description;
                    child.FunctionId = func.Id;
                    child.GenerateId();
                    child.ProcessFmeaElementId = curFmea.Id;
                    curFmea.FailureList.Add(child);
                }
                //新增父子失效关系
                if (curParentFmea != null && refeParentFmea != null && failureItem.ParentFailureId != null && child.ParentFailureId == null)
                {
                    var refePFail =
                        refeParentFmea.FailureList.FirstOrDefault(c => c.Id == failureItem.ParentFailureId.Value);
                    // The parent failure is searched under the current function's parent function,
                    // which SyncFunction links just before this call.
                    var pfail = curParentFmea.FailureList.FirstOrDefault(c => c.Description == refePFail.Description && c.FunctionId == func.ParentFunctionId);
                    child.ParentFailureId = pfail?.Id;
                }
                // All three lists of the element are saved after each referenced failure is
                // processed. A function with no referenced failures causes no save here and is
                // stored by the final save in ImportExperiences.
                _fmeaBaseElementService.SaveList(curFmea.FeatureList);
                _fmeaBaseElementService.SaveList(curFmea.FunctionList);
                _fmeaBaseElementService.SaveList(curFmea.FailureList);
            });
        }

        /// <summary>
        /// 保存风险评估
        /// </summary>
        protected virtual void SyncRiskModel(ProcessFmeaElement curFmea, ProcessFmeaElement curParentFmea,
            ProcessFmeaFailure failure, EntityList<ProcessFmeaElement> childFmeas,
            ProcessFmeaElement refeFmea)
        {
            //影响
            ProcessFmeaRiskSeverity curServer =
                curFmea.SeverityList.FirstOrDefault(c => c.FailureId == failure.Id);
            // The parent failure is looked up in the parent element by the failure's parent id, so
            // the severity match below pairs on the parent failure's description.
            ProcessFmeaFailure curParentFauil = curParentFmea?.FailureList.FirstOrDefault(c => c.Id == failure.ParentFailureId);

            // The referenced severity is chosen by failure description and parent-failure
            // description. When there is no parent failure, the comparison is against null.
            ProcessFmeaRiskSeverity refeServer =
                refeFmea.SeverityList.FirstOrDefault(c => c.Description == failure.Description && c.ParentFailure == curParentFauil?.Description);

            // Without a referenced severity nothing is copied and no risk actions are added.
            if (refeServer == null) return;
            if (curServer != null)
            {
                // An existing severity value is kept; the referenced value only fills it when it
                // is empty.
                if (curServer.Severity == null) curServer.Severity = refeServer?.Severity;
            }
            else
            {
                curServer = new ProcessFmeaRiskSeverity();
                curServer.GenerateId();
                curServer.FailureId = failure.Id;
                curServer.FmeaElementId = curFmea.Id;
                curServer.Severity = refeServer?.Severity;
                curFmea.SeverityList.Add(curServer);
            }

            //风险预估
            refeServer.ActionList.ForEach(refeAction =>
            {
                ProcessFmeaElement childFmea = childFmeas.FirstOrDefault(c => c.FailureList.Any(p =>
                    p.Description == refeAction.Description));
                if (childFmea != null)
                {
                    // The current action is found by description under the current severity, or
                    // created with a new id and linked to that severity.
                    ProcessFmeaRiskAction curRiskPrediction =
                        curServer.ActionList.FirstOrDefault(c => c.Description == refeAction.Description);
                    if (curRiskPrediction == null)
                    {
                        curRiskPrediction = new ProcessFmeaRiskAction();
                        curRiskPrediction.GenerateId();
                        curRiskPrediction.SeverityId = curServer.Id;
                        curServer.ActionList.Add(curRiskPrediction);
                    }
                    // The action is pointed at the child failure with the matching description
                    // each time, replacing any earlier failure id.
                    curRiskPrediction.FailureId = childFmea.FailureList
                        .FirstOrDefault(c => c.Description == refeAction.Description).Id;
                    // Ratings and controls are filled from the reference only when empty, so
                    // values already entered stay. For example, Occurrency 4 is kept while a null
                    // Detection takes the referenced value.
                    curRiskPrediction.ApLevel = curRiskPrediction.ApLevel == null
                        ? refeAction.ApLevel
                        : curRiskPrediction.ApLevel;
                    curRiskPrediction.Occurrency = curRiskPrediction.Occurrency == null
                        ? refeAction.Occurrency
                        : curRiskPrediction.Occurrency;
                    curRiskPrediction.Detection = curRiskPrediction.Detection == null
                        ? refeAction.Detection
                        : curRiskPrediction.Detection;
                    if (string.IsNullOrEmpty(curRiskPrediction.DetectionControl))
                        curRiskPrediction.DetectionControl = refeAction.DetectionControl;
                    if (string.IsNullOrEmpty(curRiskPrediction.PreventControl))
                        curRiskPrediction.PreventControl = refeAction.PreventControl;
                }
            });
        }

        /// <summary>
        /// 保存过程明细
        /// </summary>
        /// <param name="pFmeas"></param>
        /// <param name="mainFmeaElement"></param>
        private void SaveProcessDetails(List<ProcessFmeaElement> pFmeas, ProcessFmeaElement mainFmeaElement)
        {

            // Only the page elements that are direct children of the focus element become process
            // detail rows.
            List<ProcessFmeaElement> childFmeas = pFmeas.Where(m => m.TreePId == mainFmeaElement.Id).ToList();
            mainFmeaElement.DetailList.ForEach(item =>
            {
                // A detail row is marked Deleted when no editable child with the same process name
                // remains.
                ProcessFmeaElement fmea = childFmeas.FirstOrDefault(c => c.Name == item.ProcessName && !c.DisableEdit);
                if (fmea == null)
                {
                    item.PersistenceStatus = PersistenceStatus.Deleted;
                }
            });

            // Each child then adds a new row or refreshes the code of the row with its name. A row
            // whose only match is a DisableEdit child is first marked Deleted and then set to
            // Changed here.
            childFmeas.ForEach(item =>
            {
                //查询涉及的过程明细里面是否已存在
                ProcessFmeaDetail existItem =
                    mainFmeaElement.DetailList.FirstOrDefault(c => c.ProcessName == item.Name);
                if (existItem == null)
                {
                    existItem = new ProcessFmeaDetail();
                    existItem.GenerateId();
                    existItem.ProcessName = item.Name;
                    existItem.ProcessCode = item.Code;
                    existItem.ProcessFmeaElementId = item.Id;
                    mainFmeaElement.DetailList.Add(existItem);
                }
                else
                {
                    //更新菜标
                    existItem.ProcessCode = item.Code;
                    existItem.PersistenceStatus = PersistenceStatus.Changed;
                }
            });

            // The focus element is saved with its detail list right away, apart from the deferred
            // save used by Save.
            _processFmeaElementDao.Save(mainFmeaElement);
        }

        /// <summary> 树状获取特性个数 </summary>
        public virtual List<TreeModel> GetPropTreeStore(double id)
        {
            // Each feature of the element becomes one leaf node whose text is the feature
            // description and whose model is the feature type's full name.
            var list = _processFmeaFeatureDao.GetListByElementId(id).ToList();
            string model = typeof(ProcessFmeaFeature).FullName;
            List<TreeModel> treeModels = new List<TreeModel>();
            foreach (var item in list)
            {
                TreeModel treeModel = new TreeModel();
                treeModel.id = item.Id;
                treeModel.text = item.Description;
                treeModel.model = model;
                treeModel.leaf = true;
                treeModels.Add(treeModel);
            }
            return treeModels;
        }

        /// <summary> 保存过程明细</summary>
        public virtual void SaveProcessFmeaDetail(ProcessFmeaDetail detail, double fmeaElementId)
        {
            // Renaming the element and saving the detail share one transaction, so the element
            // name and the process name stay in step.
            using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var focusElement = _processFmeaElementDao.GetById(fmeaElementId);
                // A detail cannot be edited before its element has been stored.
                if (focusElement == null) throw new ValidationException("节点还未保存，不允许编辑！".L10N());
                focusElement.Name = detail.ProcessName;
                _processFmeaElementDao.Save(focusElement);
                _processFmeaDetailDao.Save(detail);

                ts.Complete();
            }
        }

        /// <summary>
        /// 删除过程明细
        /// </summary>
        public virtual void DeleteProcessFmeaDetail(List<FmeaElementAnalyseBase> nodes, double forcusElementId)
        {
            // Detail rows of the focus element are matched to nodes by process name; unmatched
            // nodes are ignored.
            using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var details = _processFmeaElementDao.GetById(forcusElementId).DetailList;
                nodes.ForEach((node) =>
                {
                    ProcessFmeaDetail existItem =
                        details.FirstOrDefault(c => c.ProcessName == node.Name);
                    if (existItem != null)
                    {
                        existItem.PersistenceStatus = PersistenceStatus.Deleted;

                    }
                });
                // The whole detail list is saved, so only the rows marked Deleted are removed.
                _processFmeaDetailDao.Save(details);
                ts.Complete();
            }
        }

        /// <summary>
        /// Process FMEAs keep their details by process name, so the FMEA type is not needed and the
        /// call goes straight to DeleteProcessFmeaDetail.
        /// </summary>
        public override void DeleteFmeaDetail(List<FmeaElementAnalyseBase> nodes, double forcusElementId, FmeaType fmeaType)
        {
            DeleteProcessFmeaDetail(nodes, forcusElementId);
        }
    }
}
