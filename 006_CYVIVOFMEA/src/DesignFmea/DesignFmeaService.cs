using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.FmeaRangePlans;

namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// 设计FMEA元素基类 增删改查
    /// </summary>
    public class DesignFmeaService : DomainService
    {
        /// <summary>
        /// Used for single lookups and for list saves; the lists passed to Save carry New, Modified
        /// or Deleted status per entry, which decides what each entry does.
        /// </summary>
        private readonly DesignFmeaElementDao _designFmeaElementDao;
        private readonly FmeaElementDao _fmeaElementDao;
        private readonly DesignFmeaFeatureDao _designFmeaFeatureDao;
        private readonly FmeaElementStagePlanService _fmeaElementStagePlanService;
        private readonly DesignFmeaFunctionDao _designFmeaFunctionDao;

        public DesignFmeaService(DesignFmeaElementDao designFmeaElementDao, FmeaElementDao fmeaElementDao,
            DesignFmeaFeatureDao designFmeaFeatureDao, FmeaElementStagePlanService fmeaElementStagePlanService,
            DesignFmeaFunctionDao designFmeaFunctionDao)
        {
            _designFmeaElementDao = designFmeaElementDao;
            _fmeaElementDao = fmeaElementDao;
            _designFmeaFeatureDao = designFmeaFeatureDao;
            _fmeaElementStagePlanService = fmeaElementStagePlanService;
            _designFmeaFunctionDao = designFmeaFunctionDao;
        }

        /// <summary>
        /// 根据Bom加载相应的明细列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<FmeaElement> GetFmeaElementList(double? itemId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            return _fmeaElementDao.GetFmeaElementList(itemId, pagingInfo, sortInfo);
        }

        /// <summary>
        /// 获取FMEA元素详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual DesignFmeaElement GetById(double id)
        {
            return _designFmeaElementDao.GetById(id);
        }

        /// <summary>
        /// 根据FmeaElement的单个Id获取
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<DesignFmeaElement> GetByElementIds(List<double> ids)
        {
            return _designFmeaElementDao.GetByElementIds(ids);
        }

        public virtual EntityList<DesignFmeaElement> GetList(List<double> ids)
        {
            return _designFmeaElementDao.GetListByIds(ids);
        }

        /// <summary>
        /// 根据FmeaElementId获取
        /// </summary>
        /// <param name="fmeaElementId"></param>
        /// <returns></returns>
        public virtual DesignFmeaElement GetByElementId(double fmeaElementId)
        {
            return _designFmeaElementDao.GetByElementId(fmeaElementId);
        }

        /// <summary>
        /// 根据FMEA计划Id加载
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        public virtual EntityList<DesignFmeaElement> GetListByPlanId(double planId)
        {
            // Returns every design element of the plan; the eager-load option asks for view
            // properties with the rows, so callers can read them without another query.
            return _designFmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId, null,
                new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 删除设计FMEA元素
        /// </summary>
        /// <param name="entity"></param>
        public virtual void Delete(DesignFmeaElement entity)
        {
            // Deletion goes through the ordinary Save call, driven by the status set on the entity
            // rather than a separate delete call.
            entity.PersistenceStatus = PersistenceStatus.Deleted;
            _designFmeaElementDao.Save(entity);
        }

        /// <summary>
        /// 获取设计FMEA元素列表
        /// </summary>
        public virtual EntityList<DesignFmeaElement> GetDesignFmeaElementList(DesignFmeaElementCriteria criteria, PagingInfo pagingInfo)
        {
            // Returns one page of design elements, chosen by pagingInfo, with view properties
            // eagerly loaded.
            return _designFmeaElementDao.GetAll(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 开始FMEA
        /// </summary>
        /// <param name="element"></param>
        public virtual void StartFMEA(FmeaElement element)
        {
            // The lookup is keyed by the FmeaElement id, not the design element id. Calling
            // StartFMEA again on a started element skips creation but still resets the stage
            // status below.
            var designFmeaElement = _designFmeaElementDao.GetByElementId(element.Id);
            //如果为空那么生成
            if (designFmeaElement == null)
            {
                // A new design element starts focused and takes its plan id and name from the
                // FmeaElement it links to.
                var entity = new DesignFmeaElement
                {
                    FmeaElementId = element.Id,
                    FmeaRangePlanId = element.FmeaRangePlanId,
                    Name = element.Name,
                    IsFocus = true
                };
                _designFmeaElementDao.Save(entity);
            }

            //更改阶段状态为开始
            var designStagePlan =
                _fmeaElementStagePlanService.GetFmeaElementStagePlan(element.Id, FMEAStage.StructureAnalysis);
            _fmeaElementStagePlanService.UpdateFmeaStageStatus(designStagePlan.Id, FmeaStageStatus.ToDo);
        }

        /// <summary>
        /// 获取Fmea元素模型
        /// </summary>
        /// <param name="fel"></param>
        /// <returns>
        /// </returns>
        /// 
        public virtual Common.FemaBaseElementViewModel GeDesignFmeaElementViewModel(FmeaElement fel)
        {
            var result = new Common.FemaBaseElementViewModel();
            //查询该BOM下的所有同类型数据
            var elements = _fmeaElementDao.GetDesignElementsByPlanId(fel.FmeaRangePlanId, fel.Id);
            result.LComponentTree = elements.Select(c => new Common.ElementTreeNode
            {
                id = c.Id.ToString(),
                text = c.Name,
                leaf = true,
                children = null

            }).ToList();
            // This is null when StartFMEA has not yet created a design element for fel.
            result.FmeaElement = _designFmeaElementDao.GetByElementId(fel.Id);

            return result;
        }

        public virtual List<Common.ElementTreeNode> GetProductBomsByItemCode(Common.ElementTreeNode item)
        {
            List<Common.ElementTreeNode> result = new List<Common.ElementTreeNode>();
            var productBom = _fmeaElementDao.GetProductBom(item);

            // With no BOM found, the empty list is returned rather than null. Each detail line
            // becomes a non-leaf node, so the client can expand it further.
            if (productBom != null)
            {
                result = productBom.DetailList.Select(c => new Common.ElementTreeNode
                {
                    id = c.Id.ToString(),
                    code = c.ItemCode,
                    text = c.ItemName,
                    extPropName = c.ItemExtPropName,
                    leaf = false,
                    children = null

                }).ToList();
            }

            return result;
        }

        public virtual List<Common.ElementTreeNode> GetProductBomsByCode(double bomId)
        {
            List<Common.ElementTreeNode> result = new List<Common.ElementTreeNode>();
            // Uses the same mapping as GetProductBomsByItemCode, but the BOM is found by its id.
            var productBom = _fmeaElementDao.GetBomById(bomId);

            if (productBom != null)
            {
                result = productBom.DetailList.Select(c => new Common.ElementTreeNode
                {
                    id = c.Id.ToString(),
                    code = c.ItemCode,
                    text = c.ItemName,
                    extPropName = c.ItemExtPropName,
                    leaf = false,
                    children = null

                }).ToList();
            }

            return result;
        }

        /// <summary>
        /// 分页查询设计FMEA特性列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<DesignFmeaFeature> GetFmeaFeature(double elementId
            , PagingInfo pagingInfo = null, string keyword = null)
        {
            return _designFmeaFeatureDao.GetListByElementId(elementId, pagingInfo, keyword);
        }

        /// <summary>
        /// 分页查询设计FMEA上级节点的特性列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<DesignFmeaFeature> GetParentFmeaFeature(double elementId, PagingInfo pagingInfo,
            string keyword)
        {
            var element = _designFmeaElementDao.GetById(elementId);
            // The element must exist, as its TreePId is read directly. A TreePId of null or 0
            // marks a root and gives an empty list; for example, an element with TreePId 12
            // returns the features of element 12.
            if (element.TreePId.HasValue && element.TreePId != 0)
            {
                return _designFmeaFeatureDao.GetListByElementId(element.TreePId.Value, pagingInfo, keyword);
            }

            return new EntityList<DesignFmeaFeature>();
        }

        /// <summary>
        /// 分页查询设计FMEA 节点关联父节点
        /// </summary>
        public virtual EntityList<DesignFmeaElement> GetRelationElements(double? TreePId, double fmeaElementId)
        {
            return _designFmeaElementDao.GetList(TreePId, fmeaElementId);
        }

        /// <summary>
        /// 分页查询设计FMEA功能列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<DesignFmeaFunction> GetFunctionList(double featureId
            , PagingInfo pagingInfo = null, string keyword = null)
        {
            var result = _designFmeaFunctionDao.GetListByFeatureId(featureId, pagingInfo, keyword);
            // Callers always get a list, never null, even when the DAO returns nothing.
            return result ?? new EntityList<DesignFmeaFunction>();
        }

        public virtual void Save(EntityList<DesignFmeaElement> webInputElements)
        {
            // Names only need to be unique among siblings: two entries with TreePId 5 and Name
            // "Shaft" throw here, while the same name under parents 5 and 6 passes. The check runs
            // before anything is loaded or changed.
            var repetition = webInputElements
                .GroupBy(c => new { c.TreePId, c.Name })
                .FirstOrDefault(c => c.Count() > 1);
            if (repetition != null)
            {
                throw new ValidationException("保存失败，同级节点[{0}]重复，".L10nFormat(repetition.Key.Name));
            }

            // The plan id comes from the first entry, so the list must be non-empty and all
            // entries are taken to belong to that plan; indexing an empty list throws before the
            // null-conditional applies.
            var planId = webInputElements[0]?.FmeaRangePlanId;
            // All FmeaElements of the plan are loaded so SycFmeaElement can find, rename or add
            // the linked element in memory before the batch save.
            var elements = _fmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId);

            var ids = webInputElements.Select(c => c.Id).ToList();
            var designFmeaElements = _designFmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId);
            // Posted ids split the plan's stored design elements into those still on screen,
            // updated below, and the rest, which are marked deleted; for example, stored ids 1, 2,
            // 3 with posted ids 1, 3 and one new entry delete only 2.
            var fmeaElementsInDataBase = designFmeaElements.Where(c => ids.Contains(c.Id)).AsEntityList();
            var notInScreenElements = designFmeaElements.Except(fmeaElementsInDataBase).AsEntityList();
            notInScreenElements.ForEach(item => item.PersistenceStatus = PersistenceStatus.Deleted);

            // count is each entry's position in the posted list and becomes Index, so the saved
            // order follows the screen order: 0, 1, 2 and so on.
            var count = 0;
            webInputElements.ForEach(item =>
            {
                // Stored entities are updated from the posted copy field by field, so any stored
                // field not copied here keeps its loaded value.
                var entity = fmeaElementsInDataBase.FirstOrDefault(c => c.Id == item.Id);
                if (entity != null)
                {
                    entity.PersistenceStatus = PersistenceStatus.Modified;

                    entity.Index = count;
                    entity.Name = item.Name;
                    entity.Code = item.Code;
                    entity.TreePId = item.TreePId;
                    entity.IsFocus = item.IsFocus;

                    SycFmeaElement(entity, elements);
                }
                else
                {
                    // Posted entries with no stored match are inserted and join the list saved
                    // below, so new and modified elements go out in one call.
                    item.PersistenceStatus = PersistenceStatus.New;
                    item.Index = count;
                    fmeaElementsInDataBase.Add(item);
                    SycFmeaElement(item, elements);
                }
                count++;
            });

            // FmeaElements are saved before design elements because SycFmeaElement may have
            // pointed FmeaElementId at a newly generated FmeaElement. The three saves share one
            // transaction scope, completed only after all of them return.
            using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                _fmeaElementDao.Save(elements);
                _designFmeaElementDao.Save(fmeaElementsInDataBase);
                _designFmeaElementDao.Save(notInScreenElements);
                ts.Complete();
            }
        }

        /// <summary>
        /// Only focused items are synced. An FmeaElement found by FmeaElementId is renamed to
        /// match; otherwise a new one is built in memory, given a generated id and a code from
        /// GetNoConfig, and linked back to the item. Unfocused items leave the list untouched, and
        /// nothing is written until Save persists the list.
        /// </summary>
        private void SycFmeaElement(DesignFmeaElement item, EntityList<FmeaElement> elements)
        {
            if (item.IsFocus)
            {
                var oldElement = elements.FirstOrDefault(c => c.Id == item.FmeaElementId);
                if (oldElement != null)
                {
                    oldElement.PersistenceStatus = PersistenceStatus.Modified;
                    oldElement.Name = item.Name;
                }
                else
                {
                    var element = new FmeaElement();
                    // The id is generated before saving so it can be written to item.FmeaElementId
                    // now and saved with the design element in the same transaction.
                    element.GenerateId();
                    element.Code = _fmeaElementStagePlanService.GetNoConfig();
                    element.Name = item.Name;
                    element.FmeaRangePlanId = item.FmeaRangePlanId;
                    item.FmeaElementId = element.Id;
                    elements.Add(element);
                }
            }
        }

        /// <summary>
        /// 取消聚焦
        /// </summary>
        /// <param name="elementId"></param>
        public virtual void CancelForcusElement(double elementId)
        {
            // Finds the design element by its FmeaElement id, then matches dependents on that
            // design element's own Id.
            var fema = _designFmeaElementDao.GetByElementId(elementId);
            if (fema != null)
            {
                var needCancelElements =
                    _designFmeaElementDao.FindMany(c => c.UpdateByFocusElementId == fema.Id).AsEntityList();
                if (needCancelElements.Count > 0)
                {
                    needCancelElements.ForEach(c =>
                    {
                        // Clears the link and name and resets the update status to None, so these
                        // elements no longer show as changed by this focus element; nothing is
                        // saved when none match.
                        c.UpdateByFocusElementId = null;
                        c.UpdateByFocusElementName = "";
                        c.ElementUpdateStatus = FmeaElementCore.ElementUpdateStatus.None;
                    });
                    _designFmeaElementDao.Save(needCancelElements);
                }
            }
        }
    }
}
