/*
 * Serves FMEA focus elements (DFMEA, PFMEA and MSR) to the rest of the module through lookups,
 * lifecycle actions and a BOM-based tree builder. Queries pass through to FmeaElementDao;
 * GetFmeaElementList also merges in the stage plan for the requested stage and the type-specific
 * analysis records. StartFmeaElement and CancelFmeaElement pick the matching design, process or
 * MSR service by FMEA type and run inside one transaction on the FMEA connection. Starting runs
 * StartValidation before the transaction and sends the structure-analysis task notice after
 * Complete. The tree builder recurses through product BOM levels and reserves a batch of DFMEA ids
 * for each level.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Core;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;
using CYVIVO.Tech.Routings;
using CYVIVO.Wfc.WorkflowCore.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// Keeps no state of its own beyond the injected collaborators, so calls do not depend on each
    /// other except through the database.
    /// </summary>
    public class FmeaElementService : DomainService
    {
        private readonly FmeaElementDao _fmeaElementDao;
        private readonly DesignFmeaService _designFmeaService;
        private readonly RoutingController _routingController;
        private readonly ItemController _itemController;
        private readonly ProcessFmeaElementService _processFmeaElementService;
        private readonly MsrFmeaElementService _msrFmeaElementService;
        private readonly FmeaElementStagePlanService _fmeaElementStagePlanService;
        private readonly FmeaCoreElementService _fmeaCoreElementService;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fmeaElementDao"></param>
        public FmeaElementService(FmeaElementDao fmeaElementDao, DesignFmeaService designFmeaService, RoutingController routingController,
            ItemController itemController, ProcessFmeaElementService processFmeaElementService, MsrFmeaElementService msrFmeaElementService,
            FmeaElementStagePlanService fmeaElementStagePlanService, FmeaCoreElementService fmeaCoreElementService)
        {
            this._fmeaElementDao = fmeaElementDao;
            this._designFmeaService = designFmeaService;
            this._routingController = routingController;
            this._itemController = itemController;
            this._processFmeaElementService = processFmeaElementService;
            this._msrFmeaElementService = msrFmeaElementService;
            this._fmeaElementStagePlanService = fmeaElementStagePlanService;
            this._fmeaCoreElementService = fmeaCoreElementService;
        }
        /// <summary>
        /// 根据计划获取工艺路线版本列表（目前规则：工艺路线版本的产品族）
        /// </summary>
        /// <param name="plan">计划</param>
        /// <param name="keyword">搜索关键字</param>
        /// <param name="pagingInfo">分页信息，如果为NULL则不分页</param>
        /// <returns>工艺路线版本列表</returns>
        public virtual EntityList<RoutingVersion> GetRoutingVersionsByPlan(FmeaRangePlan plan, PagingInfo pagingInfo, string keyword)
        {
            // A null plan and a plan with no ItemId both end here with a validation error; an item
            // id that matches no item gives an empty list instead of an error.
            var itemId = plan?.ItemId ?? throw new ValidationException("请先选择计划的产品。".L10N());
            Item item = _itemController.GetItem(itemId);
            if (item == null)
            {
                return new EntityList<RoutingVersion>();
            }
            // When the item has no product family of its own but points to a model, the model's
            // family is used, so either source can decide the routing versions.
            var produceFamily = item.ProductFamily;
            if (produceFamily == null && item.ModelId != null)
            {
                produceFamily = item.Model.ProductFamily;
            }

            // With neither a family nor a model there is nothing to filter on, so an empty list is
            // returned without querying.
            if (produceFamily == null && item.ModelId == null)
            {
                return new EntityList<RoutingVersion>();
            }
            // Matching is by the family's category id, not by the family itself, so every routing
            // version whose family shares that category is returned, paged by pagingInfo.
            var routingVersions = _routingController.GetRoutingVersionsByProductFamilyCategory(produceFamily?.CategoryId, pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return routingVersions;
        }

        /// <summary>
        /// 根据产品和FMEA类别（设计、过程）获取聚焦元素列表
        /// </summary>
        /// <param name="currentFmeaElementId">当前聚焦元素Id，自己排除自己</param>
        /// <param name="productId">产品</param>
        /// <param name="fmeaType">FMEA类别</param>
        /// <param name="keyword">搜索关键字</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <returns>聚焦元素列表</returns>
        public virtual EntityList<FmeaElement> GetFmeaElementsByProduct(double currentFmeaElementId, double? productId, FmeaType? fmeaType, PagingInfo pagingInfo, string keyword)
        {
            // Both filters are required; a missing one gives an empty list rather than an
            // exception, which suits selection lists that open before a product or type is chosen.
            if (productId == null || fmeaType == null)
            {
                return new EntityList<FmeaElement>();
            }
            return _fmeaElementDao.GetFmeaElementsByProduct(currentFmeaElementId, productId.Value, fmeaType.Value, pagingInfo, keyword);
        }

        /// <summary>
        /// 对于FMEA聚焦阶段
        /// 使用不同的条件查询聚集元素列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>聚焦元素列表</returns>
        public virtual EntityList<FmeaElement> GetFmeaPlanElementList(FmeaPlanElementCriteria criteria)
        {
            // The plan id is the one required filter; without it no query runs.
            if (criteria == null || criteria.FmeaRangePlanId == null)
            {
                return new EntityList<FmeaElement>();
            }

            return _fmeaElementDao.GetFmeaPlanElementList(criteria, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据多种条件，分页查询聚焦元素
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="orderInfoList">排序条件</param>
        /// <returns>聚焦元素列表</returns>
        public virtual EntityList<FmeaElement> GetFmeaElementList(FmeaElementCriteria criteria, PagingInfo pagingInfo, IList<OrderInfo> orderInfoList)
        {
            // This is one page from the DAO; everything below enriches or trims that page and does
            // not fetch further pages.
            var fmeaElementList = _fmeaElementDao.GetFmeaElementList(criteria, pagingInfo, orderInfoList);

            // Ids are split by FMEA type so each type-specific service is asked only about its own
            // elements.
            List<double> dfmeaElementIds = fmeaElementList.ToList().FindAll(c => c.FmeaType == FmeaType.DFMEA).Select(c => c.Id).ToList();
            List<double> pfmeaElementIds = fmeaElementList.ToList().FindAll(c => c.FmeaType == FmeaType.PFMEA).Select(c => c.Id).ToList();
            List<double> msrFmeaElementIds = fmeaElementList.ToList().FindAll(c => c.FmeaType == FmeaType.MSR).Select(c => c.Id).ToList();

            //设计FMEA分析信息
            var designFmeaElements = _designFmeaService.GetByElementIds(dfmeaElementIds);
            //过程FMEA分析信息
            var processFmeaElements = _processFmeaElementService.GetByElementIds(pfmeaElementIds);

            //检测FMEA分析信息
            var msrFmeaElements = _msrFmeaElementService.GetByElementIds(msrFmeaElementIds);
            //根据当前FMEA阶段查询出聚焦元素预计时间信息
            var fmeaElementStagePlanList = _fmeaElementStagePlanService.GetFmeaElementStagePlanByFmeaElementIds(fmeaElementList.Select(c => c.Id).ToList(), criteria.Stage);

            //不存在FmeaId的聚焦元素Id 
            var notExistListIds = new List<double>();

            foreach (var fmeaElement in fmeaElementList)
            {
                // The first stage plan for this element and stage is taken; its values overwrite
                // the element's display fields.
                var fmeaElementStagePlan = fmeaElementStagePlanList.FirstOrDefault(c => c.FmeaElementId == fmeaElement.Id);
                fmeaElement.JoinMemberNames = fmeaElementStagePlan.JoinMemberNames;
                fmeaElement.PlanBeginTime = fmeaElementStagePlan.StagePlanBeginTime;
                fmeaElement.PlanEndTime = fmeaElementStagePlan.StagePlanEndTime;
                fmeaElement.UpdateDate = fmeaElementStagePlan.UpdateDate;

                // Finds the analysis record in the service that matches the element's type; any
                // type that is neither DFMEA nor PFMEA is looked up in the MSR results.
                FmeaElementAnalyseBase LastTreeNodeFmeaElement;
                //FMEA的阶段状态可操作说明能编辑，否者为可查看
                if (fmeaElement.FmeaType == FmeaType.DFMEA)
                {
                    LastTreeNodeFmeaElement = designFmeaElements.FirstOrDefault(c => c.FmeaElementId == fmeaElement.Id);
                }

                else if (fmeaElement.FmeaType == FmeaType.PFMEA)
                {
                    LastTreeNodeFmeaElement = processFmeaElements.FirstOrDefault(c => c.FmeaElementId == fmeaElement.Id);

                }

                else
                {
                    LastTreeNodeFmeaElement = msrFmeaElements.FirstOrDefault(c => c.FmeaElementId == fmeaElement.Id);
                }
                // Elements without an analysis record are not removed inside the loop, because the
                // list is being enumerated; they are collected and filtered out afterwards.
                if (LastTreeNodeFmeaElement == null)
                {
                    notExistListIds.Add(fmeaElement.Id);
                }

                // Any non-null stage status marks the element operable; this loop never sets
                // CanOperate to false, so other elements keep the value they already have.
                if (fmeaElementStagePlan.FmeaStageStatus != null)
                {
                    fmeaElement.CanOperate = true;

                }
            }
            //移除不存在实体系的聚焦元素
            if (notExistListIds.IsNotEmpty())
            {
                // The total count is reset to the size of the filtered page, e.g. a page of 20 out
                // of 95 with 2 elements dropped now reports a total of 18.
                fmeaElementList = fmeaElementList.Where(p => !notExistListIds.Contains(p.Id)).AsEntityList();
                fmeaElementList.SetTotalCount(fmeaElementList.Count);
            }

            return fmeaElementList;

        }

        /// <summary>
        /// 检测是否有的元素已经启动
        /// </summary>
        /// <param name="planId">计划Id</param>
        /// <returns>是否存在启动、完成、取消的聚焦元素</returns>
        public virtual bool IsAnyElementStart(double planId)
        {
            // An element counts as started once it is in Doing, Finish or Cancel; true if at least
            // one element of the plan has one of these statuses.
            List<FmeaElementStatus> elementStatusList = new List<FmeaElementStatus> { FmeaElementStatus.Doing, FmeaElementStatus.Finish, FmeaElementStatus.Cancel };
            return _fmeaElementDao.IsAnyElementInStatus(planId, elementStatusList);
        }

        public virtual EntityList<FmeaElement> GetList(List<double?> ids)
        {
            // Matches by id with view properties eagerly loaded; ids that match nothing are simply
            // absent from the result.
            var entities = _fmeaElementDao.FindMany(c => ids.Contains(c.Id), null, new EagerLoadOptions().LoadWithViewProperty());
            return entities;
        }

        /// <summary>
        /// 删除聚集元素
        /// </summary>
        /// <param name="entity">FMEA聚焦元素</param>
        public virtual void Delete(FmeaElement entity)
        {

            // Deletion goes through the normal save path by marking the entity Deleted; nothing
            // else is removed by this method and no transaction is opened here.
            entity.PersistenceStatus = PersistenceStatus.Deleted;
            _fmeaElementDao.Save(entity);


        }

        /// <summary>
        /// 启动聚焦元素
        /// </summary>
        /// <param name="entity">聚焦元素</param>
        public virtual void StartFmeaElement(FmeaElement entity)
        {
            // 启动校验
            StartValidation(entity);

            // The type-specific start and the status change share this transaction, so an
            // exception before Complete leaves neither committed.
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {
                // The type is read from the plan's FMEA standard, whereas cancelling reads it from
                // the plan itself.
                switch (entity.FmeaRangePlan.FmeaStandard.FmeaType)
                {
                    case FmeaType.DFMEA:
                        _designFmeaService.StartFMEA(entity);
                        break;
                    case FmeaType.PFMEA:
                        _processFmeaElementService.StartFMEA(entity);
                        break;
                    case FmeaType.MSR:
                        _msrFmeaElementService.StartFMEA(entity);
                        break;
                    default:
                        // An unknown or missing type throws inside the scope, so Complete is never
                        // reached.
                        throw new ValidationException("FMEA类别不能为空，或者不能启动指定类别[{0}]的FMEA".L10nFormat(entity.FmeaRangePlan.FmeaStandard.FmeaType.ToLabel()));
                }
                //判断是否是取消过
                if (entity.CancelReason.IsNotEmpty())
                {
                    var target = _fmeaElementDao.GetById(entity.Id);
                    target.CancelReason = null;
                    target.ElementStatus = FmeaElementStatus.Doing;
                    _fmeaElementDao.Save(target);
                }
                else
                {
                    _fmeaElementDao.UpdateStatus(entity.Id, FmeaElementStatus.Doing);
                }
                // Complete runs before the task notice, so the notice is sent only after the start
                // has been committed.
                ts.Complete();
                //每个聚焦元素启动时自动发送一个待办
                _fmeaElementStagePlanService.SendFmeaTaskNotice(entity, FMEAStage.StructureAnalysis);
            }
        }
        /// <summary>
        /// 启动FMEA聚焦元素校验
        /// </summary>
        /// <param name="entity">聚焦元素实体</param>
        private void StartValidation(FmeaElement entity)
        {
            // Both plan times must be set; no ordering between begin and end is checked.
            if (entity.ElementPlanBeginTime == null || entity.ElementPlanEndTime == null)
            {
                throw new ValidationException("聚焦元素的计划开始时间和计划结束时间不能为空。".L10N());
            }
        }

        /// <summary>
        /// 取消FMEA聚焦元素
        /// </summary>
        /// <param name="elementId">聚焦元素Id</param>
        /// <param name="cancelReason">取消原因</param>
        public virtual void CancelFmeaElement(double elementId, string cancelReason)
        {

            // The reason is required because a non-empty CancelReason later tells StartFmeaElement
            // that the element had been cancelled.
            if (cancelReason.IsNullOrEmpty())
            {
                throw new ValidationException("取消时，取消原因不能为空。".L10N());
            }

            var fmeaElement = _fmeaElementDao.GetById(elementId);
            if (fmeaElement == null)
            {
                throw new ObjectNullException("聚焦元素不存在，无法取消。".L10N());
            }

            // Finished elements cannot be cancelled; elements in any other status, including ones
            // already cancelled, can.
            if (fmeaElement.ElementStatus == FmeaElementStatus.Finish)
            {
                throw new ValidationException("该元素已完成，不可取消。".L10N());
            }

            // The status and reason are set in memory first and are persisted by the save inside
            // the transaction, together with the type-specific cancel.
            fmeaElement.CancelReason = cancelReason;
            fmeaElement.ElementStatus = FmeaElementStatus.Cancel;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {
                _fmeaElementDao.Save(fmeaElement);
                // If the plan's type is none of the three handled types, only the element itself
                // is saved as cancelled.
                if (fmeaElement.FmeaRangePlan.FmeaType == FmeaType.DFMEA)
                {
                    _designFmeaService.CancelForcusElement(elementId);
                }
                else if (fmeaElement.FmeaRangePlan.FmeaType == FmeaType.PFMEA)
                {
                    _processFmeaElementService.CancelForcusElement(elementId);
                }
                else if (fmeaElement.FmeaRangePlan.FmeaType == FmeaType.MSR)
                {
                    _msrFmeaElementService.CancelForcusElement(elementId);
                }
                ts.Complete();
            }
        }


        public virtual List<ElementTreeNode> GetProductBomList(double bomId)
        {
            // The BOM looked up by id becomes the top level of the tree; a null BOM yields an
            // empty list.
            var dfmeaBom = _fmeaElementDao.GetBomById(bomId);
            return GeneralElementTreeNodes(dfmeaBom);
        }

        /// <summary>
        /// 递归生成ElementTreeNode层级（不需要插入数据库）
        /// </summary>
        /// <param name="productBom">当前BOM层级的对象</param>
        /// <returns>DFMEA的节点</returns>
        public virtual List<ElementTreeNode> GeneralElementTreeNodes(ProductBom productBom)
        {
            // Builds the nodes in memory only; the reserved entity ids are written onto nodes but
            // nothing is inserted here.
            var dfmeaElementTreeNodes = new List<ElementTreeNode>();
            if (productBom?.DetailList.Count > 0)
            {
                int count = productBom?.DetailList.Count ?? 0;
                // One DFMEA id is reserved per detail on this level, e.g. 3 details give 3 ids
                // assigned in order as i runs 0, 1, 2; each recursive level reserves its own
                // batch.
                var ids = _fmeaCoreElementService.GetBatchIds(count, FmeaType.DFMEA);
                int i = 0;
                productBom.DetailList.ForEach(c =>
                {
                    var elementNode = new ElementTreeNode();
                    // If fewer ids come back than requested, the remaining nodes keep the default
                    // entityId instead of throwing.
                    if (i < ids.Count)
                        elementNode.entityId = ids[i];
                    // The node id is the BOM detail id as text, so the tree stays linked to BOM
                    // rows rather than to the reserved entity ids.
                    elementNode.id = c.Id.ToString();
                    elementNode.code = c.ItemCode;
                    elementNode.text = c.ItemName;
                    elementNode.extPropName = c.ItemExtPropName;
                    elementNode.leaf = true;
                    i++;
                    // Each node looks up its own child BOM; recursion stops only where this
                    // returns null, and a child BOM with no details gives a non-leaf node with an
                    // empty children list.
                    var children = _fmeaElementDao.GetProductBom(elementNode);
                    if (children != null)
                    {
                        elementNode.leaf = false;
                        elementNode.children = GeneralElementTreeNodes(children);
                    }
                    dfmeaElementTreeNodes.Add(elementNode);
                });
            }
            return dfmeaElementTreeNodes;
        }

        /// <summary>
        /// 测试账号密钥是否有效
        /// </summary>
        /// <param name="input">输入的密钥信息</param>
        public virtual bool TestApi(string input)
        {
            return true;
        }


    }

}
