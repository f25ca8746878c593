/*
 * Reconciles the structure-analysis tree edited on the web with the nodes loaded from the
 * database, and builds the list of nodes to save. HandleData runs the steps in a fixed order:
 * HandleUpdateNodes queues new and changed nodes and reindexes the rest, HandleDeleteNodes queues
 * nodes missing from the web input, DeleteFmeaDetail receives those removed nodes, and on submit
 * SubmitHandleData adds pending updates. All steps append to one shared saveElementNodeList, which
 * HandleData returns; no saving happens here. The main (focus) node, identified by
 * mainFmeaElementId, is never queued by the update or delete passes.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.Services;

namespace CYVIVO.FMEA.StructAnalysis
{

    public class StructElementService : DomainService
    {
        /// <summary>
        /// 结构分析使用
        /// </summary>
        protected readonly FmeaBaseElementService _fmeaBaseElementService;
        
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="fmeaBaseElementService"></param>
        public StructElementService(FmeaBaseElementService fmeaBaseElementService)
        {
            this._fmeaBaseElementService = fmeaBaseElementService;
        }

        /// <summary>
        /// 处理FMEA层级结构数据(包含数据校验、保存提交)
        /// </summary>
        /// <param name="mainFmeaElementId">当前FMEA节点Id</param>
        /// <param name="webInputElements">web端输入的FMEA节点数据</param>
        /// <param name="fmeaElementsInDataBase">数据库中FMEA节点数据</param>
        /// <param name="updateFeatureElementIds">有更新的三级(特征)节点Ids</param>
        /// <param name="isSubmit">是否是提交按钮触发</param>
        /// <param name="mainFmeaElement">返回当前FMEA节点-更新后的数据</param>
        /// <param name="isUpdateMainFmeaElement">当前FMEA节点是否执行第二次保存</param>
        /// <returns></returns>
        public virtual EntityList<FmeaElementAnalyseBase> HandleData(double mainFmeaElementId,
                                                EntityList<FmeaElementAnalyseBase> webInputElements,
                                                EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase,
                                                List<double> updateFeatureElementIds,
                                                bool isSubmit,
                                                out FmeaElementAnalyseBase mainFmeaElement,
                                                out bool isUpdateMainFmeaElement
                                               )
        {
            // This is the shared output list: the passes append to it in order, and the submit
            // pass skips ids already in it. The update pass also sets mainFmeaElement from the web
            // input, and its FmeaType is read for DeleteFmeaDetail, so the web input must include
            // the main node.
            var saveElementNodeList = new EntityList<FmeaElementAnalyseBase>();

            //处理更新节点(包含新增Id不存在的节点)
            HandleUpdateNodes(mainFmeaElementId, webInputElements, fmeaElementsInDataBase,
                updateFeatureElementIds, saveElementNodeList, out mainFmeaElement, out isUpdateMainFmeaElement);

            //处理删除节点(DataBase中有的节点，web端没有传)
            var deleteNodes = HandleDeleteNodes(mainFmeaElementId, webInputElements, fmeaElementsInDataBase, saveElementNodeList);

            //删除其他节点的详细信息
            DeleteFmeaDetail(deleteNodes, mainFmeaElementId, mainFmeaElement.FmeaType);

            //提交时，将正在更新的节点加入保存列表
            if (isSubmit)
            {
                // Only on submit are pending database updates queued, and they come after the
                // web-driven changes, so a node already queued by the earlier passes keeps its
                // state.
                SubmitHandleData(mainFmeaElementId, fmeaElementsInDataBase, saveElementNodeList);
            }

            return saveElementNodeList;
        }
        /// <summary>
        /// 处理更新节点
        /// </summary>
        /// <param name="mainFmeaElementId">当前FMEA节点Id</param>
        /// <param name="webInputElements">web端输入的FMEA节点数据</param>
        /// <param name="fmeaElementsInDataBase">数据库中FMEA节点数据</param>
        /// <param name="updateFeatureElementIds">有更新的三级(特征)节点Ids</param>
        /// <param name="saveElementNodeList">需要保存的Node数据</param>
        /// <param name="mainFmeaElement">返回当前FMEA节点-更新后的数据</param>
        /// <param name="isUpdateMainFmeaElement">当前FMEA节点是否执行第二次保存</param>
        public virtual EntityList<FmeaElementAnalyseBase> HandleUpdateNodes(double mainFmeaElementId,
                                                                            EntityList<FmeaElementAnalyseBase> webInputElements,
                                                                            EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase,
                                                                            List<double> updateFeatureElementIds,
                                                                            EntityList<FmeaElementAnalyseBase> saveElementNodeList,
                                                                            out FmeaElementAnalyseBase mainFmeaElement,
                                                                            out bool isUpdateMainFmeaElement)
        {

            // Taken from the web input rather than the database, so the returned main element
            // carries the user's edits; it is null if the web input lacks that id.
            mainFmeaElement = webInputElements.FirstOrDefault(c => c.Id == mainFmeaElementId);
            isUpdateMainFmeaElement = false;
            // True only when the main node's own id is among the updated feature ids; it is
            // reported to the caller and not used to queue the main node.
            if (updateFeatureElementIds.IsNotEmpty() && updateFeatureElementIds.Exists(c => c == mainFmeaElementId))
            {
                isUpdateMainFmeaElement = true;
            }
            // Every other node, in web order; index counts only these, so their Index values start
            // at 0 wherever the main node sits.
            var dyelementNodes = webInputElements.Where(c => c.Id != mainFmeaElementId);//只处理动态表格部分节点数据
            var index = 0;//用户排序
            dyelementNodes.ToList().ForEach(item =>
            {
                // Example: with web order [main, A, B, C], A and B in the database, and only A in
                // updateFeatureElementIds, A is queued as Modified with Index 0, B's database copy
                // gets Index 1 without being queued, and C is queued as New with Index 2 and
                // IsFocus false.
                var findModel = fmeaElementsInDataBase.FirstOrDefault(c => c.Id == item.Id);
                if (findModel != null)
                {
                    if (updateFeatureElementIds.IsNotEmpty() && updateFeatureElementIds.Exists(c => c == item.Id))
                    {
                        // The web item, which carries the user's edits, is what gets queued, not
                        // the database copy.
                        item.PersistenceStatus = PersistenceStatus.Modified;
                        item.Index = index;
                        saveElementNodeList.Add(item);
                    }
                    else
                    {
                        //更新顺序
                        findModel.Index = index;
                    }
                }
                else
                {
                    // Any node whose id is not found in the database is treated as new, and new
                    // nodes start as non-focus elements.
                    item.IsFocus = false;//非聚焦元素状态
                    item.PersistenceStatus = PersistenceStatus.New;//新增节点
                    item.Index = index;
                    saveElementNodeList.Add(item);
                }
                index++;
            });

            // Returns the same list it was given, now extended.
            return saveElementNodeList;
        }
        /// <summary>
        /// 处理删除节点
        /// </summary>
        /// <param name="mainFmeaElementId">当前FMEA节点Id</param>
        /// <param name="webInputElementNodes">web端输入的FMEA节点数据</param>
        /// <param name="fmeaElementsInDataBase">数据库中FMEA节点数据</param>
        /// <param name="saveElementNodeList">需要保存的Node数据</param>
        public virtual List<FmeaElementAnalyseBase> HandleDeleteNodes(double mainFmeaElementId,
                                                                  EntityList<FmeaElementAnalyseBase> webInputElementNodes,
                                                                  EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase,
                                                                  EntityList<FmeaElementAnalyseBase> saveElementNodeList)
        {
            var webInputElementNodeIds = webInputElementNodes.Select(c => c.Id).ToList();
            // These are the database nodes that also appear in the web input; every other database
            // node except the main one becomes a removal candidate.
            var oldExists = fmeaElementsInDataBase.Where(c => webInputElementNodeIds.Contains(c.Id)).ToList();//两者交集
            //当前FMEA节点下所有的删除节点
            var deleteNodes = fmeaElementsInDataBase.Where(c => c.Id != mainFmeaElementId).Except(oldExists).ToList();
            // Ordinary nodes are queued as Deleted, while focus nodes are kept and only detached
            // from this tree by clearing TreePId, then queued so the cleared parent is saved.
            deleteNodes.ForEach(item =>
            {
                //如果删除的是聚焦元素，则不需要删除，仅做解绑操作
                if (!item.IsFocus)
                {
                    item.PersistenceStatus = PersistenceStatus.Deleted;
                    saveElementNodeList.Add(item);
                }
                else
                {
                    //节点不删除,paentId设置为空
                    item.TreePId = null;
                    saveElementNodeList.Add(item);
                }
            });

            // Returns both kinds, deleted and detached, which HandleData passes on to
            // DeleteFmeaDetail.
            return deleteNodes;
        }
        /// <summary>
        /// 提交时的处理
        /// </summary>
        /// <param name="mainFmeaElementId">当前FMEA节点Id</param>
        /// <param name="fmeaElementsInDataBase">数据库中FMEA节点数据</param>
        /// <param name="saveElementNodeList">需要保存的Node数据</param>
        public virtual void SubmitHandleData(double mainFmeaElementId, EntityList<FmeaElementAnalyseBase> fmeaElementsInDataBase, EntityList<FmeaElementAnalyseBase> saveElementNodeList)
        {
            //有更新的节点
            fmeaElementsInDataBase.Where(c => c.ElementUpdateStatus == ElementUpdateStatus.Updating && c.UpdateByFocusElementId == mainFmeaElementId
                                       && (c.UpdateStage == FMEAStage.StructureAnalysis || !c.UpdateStage.HasValue)).ForEach(item =>
                                       {
                                           // Selects database nodes marked Updating by this focus
                                           // node, for the structure stage or with no stage set.
                                           // The id check stops a node that is already queued,
                                           // such as one marked Deleted, from being re-queued as
                                           // Modified.
                                           if (!saveElementNodeList.Any(c => c.Id == item.Id))
                                           {
                                               item.PersistenceStatus = PersistenceStatus.Modified;
                                               saveElementNodeList.Add(item);
                                           }
                                       });
        }


        /// <summary>
        /// 删除节点的详细信息，默认不做处理
        /// </summary>
        public virtual void DeleteFmeaDetail(List<FmeaElementAnalyseBase> nodes, double forcusElementId, FmeaType fmeaType)
        {
        }
    }
}
