using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Common;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaElementService : CYVIVO.Core.Common.Service.DomainService
    {
        private readonly MsrFmeaElementDao _msrFmeaElementDao;
        private readonly FmeaElementStagePlanService _fmeaElementStagePlanService;
        private readonly MsrFmeaFeatureDao _msrFmeaFeatureDao;
        private readonly MsrFmeaFunctionDao _msrFmeaFunctionDao;
        private readonly MsrFmeaElementDetailDao _msrFmeaElementDetailDao;
        /// <summary>
        /// FmeaElement rows are the counterparts that SycFmeaElement renames or creates for focused
        /// MSR elements during Save.
        /// </summary>
        private readonly FmeaElementDao _fmeaElementDao;
        #region ctor

        public MsrFmeaElementService(MsrFmeaElementDao msrFmeaElementDao, FmeaElementDao fmeaElementDao,
            MsrFmeaFeatureDao msrFmeaFeatureDao, FmeaElementStagePlanService fmeaElementStagePlanService,
            MsrFmeaFunctionDao msrFmeaFunctionDao, MsrFmeaElementDetailDao msrFmeaElementDetailDao)
        {
            _fmeaElementDao = fmeaElementDao;
            _msrFmeaElementDao = msrFmeaElementDao;
            _msrFmeaFeatureDao = msrFmeaFeatureDao;
            this._msrFmeaFunctionDao = msrFmeaFunctionDao;
            this._msrFmeaElementDetailDao = msrFmeaElementDetailDao;
            _fmeaElementStagePlanService = fmeaElementStagePlanService;
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Looks up by the id of the linked FmeaElement. StartFMEA passes an FmeaElement's Id here
        /// to test whether an MSR element already exists.
        /// </summary>
        public virtual MsrFmeaElement GetMsrFmeaElement(double fmeaElementId)
        {
            return _msrFmeaElementDao.GetMsrFmeaElement(fmeaElementId);
        }
        public virtual EntityList<MsrFmeaElement> GetByElementIds(List<double> elementIds)
        {
            return _msrFmeaElementDao.GetByElementIds(elementIds);
        }

        /// <summary>
        /// 通过Ids获取集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaElement> GetList(List<double> ids)
        {
            return _msrFmeaElementDao.GetListByIds(ids);
        }

        /// <summary>
        /// 根据阶段计划Id获取集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaElement> GetListByPlanId(double planId)
        {
            // Filters on the range plan id and eager-loads view properties, so view-backed values
            // are filled on the returned elements.
            return _msrFmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId,
                null,
                new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据Id获取FMEA元素
        /// </summary>
        /// <returns></returns>
        public virtual MsrFmeaElement GetById(double id)
        {
            return _msrFmeaElementDao.GetById(id);
        }

        /// <summary>
        /// 根据元素Id获取特性集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaFeature> GetFmeaFeature(double elementId, PagingInfo pagingInfo = null,
            string keyword = null)
        {
            return _msrFmeaFeatureDao.GetListByElementId(elementId, pagingInfo, keyword);
        }

        /// <summary>
        /// 根据远元素Id获取 特性以及元素的集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaElement> GetRelationElements(double TreePId, double fmeaElementId)
        {
            return _msrFmeaElementDao.GetList(TreePId, fmeaElementId, inSelf: false);
        }

        /// <summary>
        /// 根据元素Id获取上级元素的特性集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaFeature> GetParentFmeaFeature(double elementId, PagingInfo pagingInfo = null,
            string keyword = null)
        {
            var element = _msrFmeaElementDao.GetById(elementId);
            // A missing element, a null TreePId and a TreePId of 0 are all treated as having no
            // parent, and each yields an empty list rather than null.
            if (element != null && element.TreePId != null && element.TreePId != 0)
            {
                return _msrFmeaFeatureDao.GetListByElementId(element.TreePId.Value, pagingInfo, keyword);
            }
            return new EntityList<MsrFmeaFeature>();
        }


        /// <summary>
        /// 添加失效  分析表添加
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaElementDetail> AddMsrFmeaDetail(EntityList<MsrFmeaElementDetail> details)
        {

            // All details are assumed to belong to one element, because only the first item's
            // MsrFmeaElementId selects the existing list; an empty input fails at this index.
            var fmeaeElementId = details[0].MsrFmeaElementId;
            var orgList = _msrFmeaElementDetailDao.GetListByElementId(fmeaeElementId);
            details.ForEach(item =>
            {
                //判断当前元素下，是否有重复的  且ElementId可能相同  
                var msrFmeaElementDetail = orgList.FirstOrDefault(c => c.Name == item.Name);
                if (msrFmeaElementDetail == null)
                {
                    item.PersistenceStatus = PersistenceStatus.Added;
                    orgList.Add(item);
                }
            });
            // Saves the whole merged list, including unchanged stored rows. The returned list
            // holds the stored details plus the newly added ones.
            _msrFmeaElementDetailDao.Save(orgList);
            return orgList;
        }

        public virtual void StartFMEA(FmeaElement element)
        {

            // Creation is skipped when an MSR element already exists for this FmeaElement, so
            // repeated calls do not duplicate it. The stage update below runs in both cases.
            MsrFmeaElement msrElement = _msrFmeaElementDao.GetMsrFmeaElement(element.Id);
            if (msrElement == null)
            {
                MsrFmeaElement msr = new MsrFmeaElement()
                {
                    FmeaElementId = element.Id,
                    FmeaRangePlanId = element.FmeaRangePlanId,
                    Name = element.Name,
                    IsFocus = true
                };
                _msrFmeaElementDao.Save(msr);
            }
            // The stage plan is used without a null check, so a structure-analysis plan must exist
            // for the element.
            var planStages =
                _fmeaElementStagePlanService.GetFmeaElementStagePlan(element.Id, FMEAStage.StructureAnalysis);
            _fmeaElementStagePlanService.UpdateFmeaStageStatus(planStages.Id, FmeaStageStatus.ToDo);

        }

        /// <summary>
        /// 根据msrfmeaId功能
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaFunction> GetFunctionListByMsrFmeaElementId(double MsrFmeaElementId)
        {
            var rst = _msrFmeaFunctionDao.GetListByElementId(MsrFmeaElementId);

            // Converts a null DAO result to an empty list so callers can iterate without checking.
            return rst == null ? new EntityList<MsrFmeaFunction>() : rst;
        }

        /// <summary>
        /// 根据featureId获取下面的功能
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<MsrFmeaFunction> GetFunctionList(double featureId, PagingInfo pagingInfo = null,
            string keyword = null)
        {
            var rst = _msrFmeaFunctionDao.GetListByFeatureId(featureId, pagingInfo, keyword);
            return rst == null ? new EntityList<MsrFmeaFunction>() : rst;
        }

        public virtual void Save(List<MsrFmeaElement> webInputElements)
        {
            //相同的有重复
            var groupedElements = webInputElements.GroupBy(c => new { c.TreePId, c.Name });
            var condition = groupedElements.FirstOrDefault(c => c.Count() > 1);
            if (condition != null)
            {
                throw new Domain.Validation.ValidationException("保存失败，同级节点[{0}]重复，".L10nFormat(condition.Key.Name));
            }
            // The range plan comes from the first input element, and the rest are assumed to share
            // it. An empty list fails at this index.
            var planId = webInputElements[0]?.FmeaRangePlanId;
            var elements = _fmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId, null, null);
            var ids = webInputElements.Select(c => c.Id).ToList();
            var allElementsInDb = this._msrFmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId, null, null);
            // Stored elements whose Id appears in the input; only these can be updated in place.
            var fmeaElementsInDataBase = allElementsInDb.Where(c => ids.Contains(c.Id)).AsEntityList();
            // Any stored element of the plan missing from the input is marked Deleted, so callers
            // must submit the complete element set of the plan.
            var elementsNeedDelete = allElementsInDb.Except(fmeaElementsInDataBase).AsEntityList();
            elementsNeedDelete.ForEach(item =>
            {
                item.PersistenceStatus = PersistenceStatus.Deleted;
            });
            // Position in the input list becomes Index, so the submitted order is the persisted
            // order.
            var index = 0;
            webInputElements.ForEach(item =>
            {
                // Only Index, Name, Code, TreePId and IsFocus are copied onto a matched row; other
                // stored fields keep their database values.
                var orgElement = fmeaElementsInDataBase.FirstOrDefault(c => c.Id == item.Id);
                if (orgElement != null)
                {
                    orgElement.PersistenceStatus = PersistenceStatus.Modified;


                    orgElement.Index = index;
                    orgElement.Name = item.Name;
                    orgElement.Code = item.Code;
                    orgElement.TreePId = item.TreePId;
                    orgElement.IsFocus = item.IsFocus;
                    SycFmeaElement(orgElement, elements);
                }
                else
                {
                    // An input whose Id matches no stored row of this plan is treated as new and
                    // joins fmeaElementsInDataBase, so the same Save call writes it.
                    item.PersistenceStatus = PersistenceStatus.Added;
                    item.Index = index;
                    fmeaElementsInDataBase.Add(item);
                    SycFmeaElement(item, elements);
                }

                index++;
            });
            // All three saves share one transaction, and Complete is reached only if none of them
            // throws.
            using (var transction = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {
                // FmeaElement rows, including any created by SycFmeaElement, are written before
                // the MSR elements that reference them through FmeaElementId.
                this._fmeaElementDao.Save(elements);
                this._msrFmeaElementDao.Save(fmeaElementsInDataBase);
                this._msrFmeaElementDao.Save(elementsNeedDelete);
                transction.Complete();
            }
        }

        /// <summary>
        /// Acts only on focused items. An existing FmeaElement with the linked id is marked
        /// modified and renamed; otherwise a new one is created in the same plan. Unfocused items
        /// leave FmeaElement rows untouched.
        /// </summary>
        private void SycFmeaElement(MsrFmeaElement item, EntityList<FmeaElement> elements)
        {
            if (item.IsFocus)
            {
                var orglement = elements.FirstOrDefault(c => c.Id == item.FmeaElementId);
                if (orglement != null)
                {
                    orglement.PersistenceStatus = PersistenceStatus.Modified;
                    orglement.Name = item.Name;
                }
                else
                {
                    orglement = new FmeaElement();
                    // The id is generated up front so item.FmeaElementId can be set before either
                    // record is saved.
                    orglement.GenerateId();
                    orglement.Code = _fmeaElementStagePlanService.GetNoConfig();
                    orglement.Name = item.Name;
                    orglement.FmeaRangePlanId = item.FmeaRangePlanId;
                    item.FmeaElementId = orglement.Id;
                    elements.Add(orglement);
                }
            }

        }

        /// <summary>
        /// 取消关注
        /// 当被关注的FmeaElement取消关注之后
        /// 所有关注它的FmeaElement的关注状态会取消掉
        /// </summary>
        /// <param name="elementId"></param>
        public virtual void CancelForcusElement(double elementId)
        {
            // Resolved by FmeaElement id, the same lookup StartFMEA uses.
            var fema = this._msrFmeaElementDao.GetMsrFmeaElement(elementId);
            if (fema != null)
            {
                // Finds elements whose UpdateByFocusElementId is this MSR element's Id, which are
                // the ones following it.
                var items =
                    _msrFmeaElementDao.FindMany(c => c.UpdateByFocusElementId == fema.Id).AsEntityList();
                if (items.Count > 0)
                {
                    // Clears the link, blanks the cached name and resets the update status to
                    // None. Nothing is saved when no element follows it.
                    items.ForEach((c) => {
                        c.UpdateByFocusElementId = null;
                        c.UpdateByFocusElementName = "";
                        c.ElementUpdateStatus = FmeaElementCore.ElementUpdateStatus.None;
                    });
                    this._msrFmeaElementDao.Save(items);
                }
            }
        }

        #endregion
    }
}
