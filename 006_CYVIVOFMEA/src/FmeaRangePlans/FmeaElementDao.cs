/*
 * Reads and updates FMEA focus elements through the entity query builder, filtering by product,
 * range plan, standard type, stage plan and text criteria. It also looks up product BOMs for an
 * element tree node. Most list queries load view properties eagerly and take paging and ordering
 * from the caller. The BOM lookup tries an exact match on the extended property string before it
 * falls back to a set-based match.
 */
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.Standards;
using CYVIVO.Items;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    public class FmeaElementDao : BaseDao<FmeaElement>
    {
        /// <summary>
        /// 获取fmea元素列表
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="sortInfo"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaElement> GetFmeaElementList(double? itemId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            IEntityQueryer<FmeaElement> d = this.Query();
            // Without an item id no join is added, so every element is returned, paged and ordered
            // as requested.
            if (itemId.HasValue)
            {
                // The item filter sits in the join condition itself, so only elements whose range
                // plan belongs to that item are kept.
                d.Join<FmeaRangePlan>((fe, frp) => fe.FmeaRangePlanId == frp.Id && frp.ItemId == itemId);
            }

            return d.OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions { }.LoadWithViewProperty());
          
        }


        /// <summary>
        /// 按条件获取Fmea元素列表
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <param name="pagingInfo">物理分页参数</param>
        /// <param name="orderInfoList">排序参数</param>
        /// <returns></returns>
        public virtual EntityList<FmeaElement> GetFmeaElementList(FmeaElementCriteria criteria, PagingInfo pagingInfo, IList<OrderInfo> orderInfoList)
        {
            IEntityQueryer<FmeaElement> q = this.Query();
            // The plan and the standard are always joined so that the FMEA type, item and
            // responsible person filters below can test their columns.
            q.Join<FmeaRangePlan>((fe, frp) => fe.FmeaRangePlanId == frp.Id).Join<FmeaRangePlan, FmeaStandard>((frp, fsd) => frp.FmeaStandardId == fsd.Id);
            if (criteria.Code.IsNotEmpty()) q.Where(c => c.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty()) q.Where(c => c.Name.Contains(criteria.Name));
            if (criteria.ElementStatus.HasValue) q.Where(c => c.ElementStatus == criteria.ElementStatus);
            // The FMEA type is read from the standard attached to the element's range plan.
            if (criteria.FmeaType.HasValue) q.Where<FmeaRangePlan, FmeaStandard>((fe, frp,fsd) => fsd.FmeaType == criteria.FmeaType);
            if (criteria.ItemId.HasValue) q.Where<FmeaRangePlan>((fe, frp) => frp.ItemId == criteria.ItemId);
            if (criteria.ResponsiblePersonId.HasValue) q.Where<FmeaRangePlan>((fe, frp) => frp.ResponsiblePersonId == criteria.ResponsiblePersonId);

            // Each bound that is set filters the stage update date; a missing bound leaves that
            // side of the range open.
            if (criteria.UpdateTime.BeginValue.HasValue || criteria.UpdateTime.EndValue.HasValue)
            {
                q.Join<FmeaElementStagePlan>((fe, fesp) => fe.Id == fesp.FmeaElementId && fesp.Stage == criteria.Stage && fesp.FmeaStageStatus!=null);
                if (criteria.UpdateTime.BeginValue.HasValue) q.Where<FmeaElementStagePlan>((fe, fesp) => fesp.UpdateDate >= criteria.UpdateTime.BeginValue);
                if (criteria.UpdateTime.EndValue.HasValue) q.Where<FmeaElementStagePlan>((fe, fesp) => fesp.UpdateDate <= criteria.UpdateTime.EndValue);
            }
            else
            {
                // This is the same join as above, so the stage plan for criteria.Stage with a
                // non-null stage status is required whether or not a date range is given.
                q.Join<FmeaElementStagePlan>((fe, fesp) => fe.Id == fesp.FmeaElementId && fesp.Stage == criteria.Stage && fesp.FmeaStageStatus != null);
            }
           

            return q.OrderBy(orderInfoList).ToList(pagingInfo, new EagerLoadOptions { }.LoadWithViewProperty());
        }

        /// <summary>
        /// 获取Fmea范围及计划聚焦元素的列表分页
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaElement> GetFmeaPlanElementList(FmeaPlanElementCriteria criteria, EagerLoadOptions eagerLoadOptions = null)
        {
            IEntityQueryer<FmeaElement> q = this.Query();
            // Code and name are substring matches, and empty values add no filter. Paging and
            // ordering come from the criteria object.
            if (criteria.Code.IsNotEmpty()) q.Where(c => c.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty()) q.Where(c => c.Name.Contains(criteria.Name));
            if (criteria.FmeaRangePlanId.HasValue) q.Where(c => c.FmeaRangePlanId == criteria.FmeaRangePlanId);

            return q.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 获取设计FMEA的系统和子系统
        /// </summary>
        /// <param name="planId"></param>
        /// <param name="feId"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaElement> GetDesignElementsByPlanId(double planId, double feId)
        {
            // Returns every element of the plan except feId, with no paging.
            return this.Query().Where(fe => fe.FmeaRangePlanId == planId && fe.Id!=feId)
                .ToList(null, new EagerLoadOptions { }.LoadWithViewProperty());
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        public void UpdateStatus(double id, FmeaElementStatus status)
        {
            // Sets only the status column of the element with this id, without loading the entity
            // first.
            this.Update().Set(p => p.ElementStatus, status).Where(p => p.Id == id).Execute();
        }

        /// <summary>
        /// 按产品id和FmeaType获取FmeaElement列表
        /// </summary>
        /// <param name="currentFmeaElementId"></param>
        /// <param name="productId"></param>
        /// <param name="fmeaType"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public EntityList<FmeaElement> GetFmeaElementsByProduct(double currentFmeaElementId, double productId, FmeaType fmeaType, PagingInfo pagingInfo, string keyword)
        {
            // Keeps elements whose range plan is for the product and whose standard has the
            // requested FMEA type.
            var q = this.Query().Join<FmeaRangePlan>((e, p) => e.FmeaRangePlanId == p.Id)
                .Join<FmeaRangePlan, FmeaStandard>((p, s) => p.FmeaStandardId == s.Id)
                .Where<FmeaRangePlan, FmeaStandard>((e, p, s) => p.ItemId == productId && s.FmeaType == fmeaType);
            // Excludes the current element, and an optional keyword narrows the results by code
            // substring. No ordering is applied.
            q.Where(p => p.Id != currentFmeaElementId);
            if (keyword.IsNotEmpty())
                q.Where(p => p.Code.Contains(keyword));
            return q.ToList(pagingInfo,new EagerLoadOptions { }.LoadWithViewProperty());
        }

        /// <summary>
        /// 根据产品code和extPropName属性字符集合获取物料BOM
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ProductBom GetProductBom(ElementTreeNode item)
        {
            ProductBom productBom = null;
            // The candidates are the default BOMs of items whose code equals the node's code.
            var productBomList = DB.Query<ProductBom>().Where(c => c.IsDefault)
                .Join<Items.Item>((pb, i) => pb.ProductId == i.Id && i.Code == item.code).ToList(null, new EagerLoadOptions { }.LoadWithViewProperty());
            // An exact match on the whole extended property string is tried first.
            productBom = productBomList!=null? productBomList.FirstOrDefault(c => c.ItemExtPropName == item.extPropName):null;
            // The fallback runs only when there is no exact match and at least one candidate
            // exists.
            if (productBom == null && productBomList?.Count > 0)
                productBomList.ForEach(bom => {
                    var itemExtProGroup = bom.ItemExtPropName.Split(';');
                    var extPropGroup = item.extPropName.Split(';');
                    var eqGroup = itemExtProGroup.Intersect(extPropGroup);
                    // A BOM matches when its semicolon-separated parts contain every distinct part
                    // of the node's string. A later match overwrites an earlier one, so the last
                    // match wins. For example, node "A;B" against BOM "A;B;C" intersects to {A,B},
                    // and the count of 2 equals 2, so it matches. Intersect yields distinct
                    // values, so a node string such as "A;A" gives 1 against 2 and never matches.
                    if (eqGroup.Count() == extPropGroup.Count()) productBom = bom;
                });
            
            return productBom;
        }

        /// <summary>
        /// 根据bomId获取物料BOM
        /// </summary>
        /// <param name="bomId"></param>
        /// <returns></returns>
        public ProductBom GetBomById(double bomId)
        {
            // Returns the BOM with this id, or null when there is none, with view properties
            // loaded.
            return DB.Query<ProductBom>().Where(c => c.Id == bomId).FirstOrDefault(new EagerLoadOptions { }.LoadWithViewProperty());
        }

        /// <summary>
        /// 验证计划中是否存在处于指定集合中状态的聚焦元素
        /// </summary>
        /// <param name="planId">计划Id</param>
        /// <param name="statusList">状态集合</param>
        /// <returns></returns>
        public bool IsAnyElementInStatus(double planId, List<FmeaElementStatus> statusList)
        {
            // One status uses plain equality and several use Contains against the list. An empty
            // list throws ArgumentNullException with a localized message.
            if (statusList.Count == 1)
            {
                return this.Query().Where(p => p.FmeaRangePlanId == planId && statusList[0] == p.ElementStatus).Count() > 0;
            }
            else if(statusList.Count > 1)
            {
                return this.Query().Where(p => p.FmeaRangePlanId == planId && statusList.Contains(p.ElementStatus)).Count() > 0;
            }else
                throw new ArgumentNullException(StringExtension.L10N("状态集合不能为空"));
        }
    }
}
