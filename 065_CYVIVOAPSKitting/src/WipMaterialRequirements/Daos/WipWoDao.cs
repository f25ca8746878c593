/*
 * Data access for WipWo work orders, built on BaseDao. QueryDatas applies optional
 * work-order-number and product-code filters with paging. GetDemandWipWoInfos projects orders
 * planned from one year ago up to a deadline into DemandInfo rows that carry customer names.
 * GetSupplyWipWos returns the orders that start before the deadline, and
 * GetWipMaterialReqsByWipWoIds loads the material requirements for given order ids.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements.Daos
{
    public class WipWoDao : CYVIVO.Core.Common.Dao.BaseDao<WipWo>
    {

        public virtual EntityList QueryDatas(WipWoCriteria criteria)
        {
            var q = Query();

            // A filter is added only when its criterion is non-empty, so empty criteria return
            // every row, page by page.
            if (!criteria.WoNo.IsNullOrEmpty())
                q.Where(p => p.WoNo.Contains(criteria.WoNo));

            if (!criteria.ItemCode.IsNullOrEmpty())
            {
                // The join to Item is made only for the product code filter; ProductId links to
                // Item.Id.
                q.Join<Item>((x, y) => x.ProductId == y.Id);
                q.Where<Item>((x, y) => y.Code.Contains(criteria.ItemCode));
            }

            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual List<DemandInfo> GetDemandWipWoInfos(DateTime deadline)
        {
            // The window starts one year before the current time, so an order whose PlanStart is
            // thirteen months back is excluded even if still open.
            var tmpStart = DateTime.Now.AddYears(-1);//计划开始时间
            return Query()
                .Where(p => p.PlanStart >= tmpStart && p.PlanStart <= deadline)
                .LeftJoin<CYVIVO.CSM.Customers.Customer>((p, c) => p.CustomerId == c.Id)
                .Select<Customer>((p, c) => new
                {
                    Id = p.Id,
                    ProductId = p.ProductId,
                    FactoryId = p.FactoryId,
                    CustomerId = p.CustomerId,
                    WoNo = p.WoNo,
                    PlanAmount = p.Quantity,
                    RequireStartDate = p.PlanStart,
                    RequireEndDate = p.PlanEnd,
                    Delivery = p.PlanEnd,
                    AssignMarking = true,
                    CustomerName = c.Name
                })
                .ToList<DemandInfo>(null)
                .ToList();
        }

        public virtual EntityList<WipWo> GetSupplyWipWos(DateTime deadline)
        {
            // Only an upper bound, and a strict one, unlike the demand query with its one-year
            // lower bound and inclusive deadline.
            var supplyWipWos = DB.Query<WipWo>()
                .Where(p => p.PlanStart < deadline)
                .ToList();

            return supplyWipWos;
        }

        public virtual EntityList<WipMaterialRequirement> GetWipMaterialReqsByWipWoIds(List<double> WipWoIds)
        {
            var WipMaterialReqs = DB.Query<WipMaterialRequirement>()
                .Where(p => WipWoIds.Contains(p.WipWoId))
                .ToList();
            return WipMaterialReqs;
        }

    }
}
