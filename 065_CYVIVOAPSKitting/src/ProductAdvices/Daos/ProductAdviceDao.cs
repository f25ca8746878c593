/*
 * Queries and updates ProductAdvice records for the service layer. It supports a filtered, ordered
 * and paged list, lookups by project type, id list or report ids, and a projection into DemandInfo
 * rows that joins the customer for demand assignment. It also bulk-updates RawMaterialDate by
 * advice code. Large id and code lists are processed in chunks through SplitContains and
 * DataProcessEx.SplitDataExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.ProductAdvices.Daos
{
	/// <summary>
	/// 生产建议Dao
	/// </summary>
	public class ProductAdviceDao : BaseDao<ProductAdvice>
	{
        /// <summary>
        /// 分页获取生产建议列表
        /// </summary>
        public virtual EntityList<ProductAdvice> GetProductAdviceList(ProductAdviceCriteria criteria)
        {
            // Every filter below is added only when its criterion is set, and added filters
            // combine with AND, so an empty criteria object returns all advices, one page at a
            // time.
            var queryer = Query();
            // A ReportId of zero or below means no report filter.
            if (criteria.ReportId > 0)
            {
                queryer.Where(p => p.ReportId == criteria.ReportId);
            }
            if (criteria.SaleOrderCode.IsNotEmpty())
            {
                // The text filters match substrings. For example, SaleOrderCode "SO1" matches sale
                // orders "SO1" and "XSO12".
                queryer.Where(p => p.SaleOrder.Contains(criteria.SaleOrderCode));
            }
            if (criteria.Code.IsNotEmpty())
            {
                queryer.Where(p => p.Code.Contains(criteria.Code));
            }
            if (criteria.ItemCode.IsNotEmpty())
            {
                queryer.Where(p => p.Item.Code.Contains(criteria.ItemCode));
            }
            if (criteria.ItemName.IsNotEmpty())
            {
                queryer.Where(p => p.Item.Name.Contains(criteria.ItemName));
            }
            if (criteria.ItemType.HasValue)
            {
                queryer.Where(p => p.Item.Type == criteria.ItemType);
            }
            if (criteria.DemandType.HasValue)
            {
                queryer.Where(p => p.DemandType == criteria.DemandType.Value);
            }
            // Both ends of the delivery range are inclusive, and either end may be left open by
            // leaving it null.
            if (criteria.RequireDelivery != null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                    queryer.Where(s => s.RequireDelivery >= criteria.RequireDelivery.BeginValue.Value);
                if (criteria.RequireDelivery.EndValue.HasValue)
                    queryer.Where(s => s.RequireDelivery <= criteria.RequireDelivery.EndValue.Value);
            }
            // Sorting follows the criteria's order list before paging, and view properties are
            // eager-loaded with the page.
            var list = queryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return list;
        }

		/// <summary>
        /// 根据项目类型获取生产建议
        /// </summary>
        /// <param name="projectType">项目类型</param>
        public virtual EntityList<ProductAdvice> GetProductAdviceByProjectType(ProjectType projectType)
        {
            var list = Query().Where(p => p.ProjectType == projectType).ToList();

            return list;
        }

        /// <summary>
        /// 获取归档项目的生产建议
        /// </summary>
        public virtual List<DemandInfo> GetAssignDemandProductAdviceList(DateTime deadline, ProjectType projectType)
        {
            // The deadline is inclusive. The left join keeps advices that have no matching
            // customer, leaving CustomerName empty for them.
            var list =  Query().Where(p => p.ProjectType == projectType && p.RequireDelivery <= deadline)
                .LeftJoin<Customer>((p, c) => p.CustomerId == c.Id)
                .Select<Customer, DemandInfo>((p, c) => new DemandInfo
                {
                    Id = p.Id,
                    ProductId = p.ItemId,
                    ProductExtProp = p.ItemExtProp,
                    ProductExtPropName = p.ItemExtPropName,
                    ItemId = p.ItemId,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    CustomerId = p.CustomerId,
                    SaleCode = p.SaleOrder,
                    AboveOrderCode = p.UpperOrderCode,
                    TopOrderCode = p.TopOrderCode,
                    OrderID = p.Id,
                    OrderCode = p.Code,
                    PlanAmount = p.DemandQty,
                    ProductAdvance = p.ProduceLeadTime ?? 0,
                    RequireStartDate = p.RequireDelivery,
                    RequireEndDate = p.RequireDelivery,
                    Delivery = p.RequireDelivery,
                    ReleaseStatus = ReleaseStatus.UnRelease,
                    CustomerName = c.Name,
                    ProductBomId = p.ProductBomId
                }).ToList<DemandInfo>();
            // This runs on the materialized rows, once per DemandInfo, after the query has
            // completed.
            list.ForEach(p => p.SetSaleCodeLineNo());

            return list;
        }

        /// <summary>
        /// 根据生产建议集合查询所有符合条件的生产建议
        /// </summary>
        /// <param name="advicesIds">生产建议集合</param>
        public virtual EntityList<ProductAdvice> GetAdvicesByIds(List<double> advicesIds)
        {
            // The id list is handed to SplitContains in chunks, and each chunk becomes its own
            // Contains query, so a long list never turns into one oversized IN clause.
            return advicesIds.SplitContains(tempAdvicesIds => Query().Where(p => tempAdvicesIds.Contains(p.Id)).ToList());
        }
        
         /// <summary>
        /// 更新原材料到货日期（往来跟进用）
        /// </summary>
        /// <param name="codeList">生产订单集合</param>
        /// <param name="rawMaterialDate">原材料到货日期</param>
        public virtual void UpdateRawMaterialDate(List<string> codeList, DateTime? rawMaterialDate)
        {
            // Each chunk of codes issues one UPDATE that sets the same date, and that date may be
            // null, on every advice whose Code is in the chunk.
            DataProcessEx.SplitDataExecute(codeList, tmpPoCodes =>
            {
                DB.Update<ProductAdvice>()
                .Set(p => p.RawMaterialDate, rawMaterialDate)
                .Where(p => tmpPoCodes.Contains(p.Code))
                .Execute();
            });
        }

        /// <summary>
        /// 返回在周期内有新发布的生产建议
        /// </summary>
        /// <param name="reportIds">发布报表id集合</param>
        public virtual EntityList<ProductAdvice> GetProductAdvices(List<double> reportIds)
        {
            // Advices with ReportId 0 or below are excluded even if reportIds contains such a
            // value.
            return Query().Where(p => p.ReportId > 0 && reportIds.Contains(p.ReportId)).ToList();
        }
    }
}
