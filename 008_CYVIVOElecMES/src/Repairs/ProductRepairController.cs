/*
 * Serves repair lookups: defect repair solutions by defect id, product repair parameters filtered
 * by optional product and customer, and single parameter lookups. GetParamId is the call the point
 * import uses to turn resolved product and customer ids into a parameter id. GetProductRepairParam
 * falls back from the exact product and customer pair, to product only, then customer only, then
 * the record with neither set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO.Core.Common.Controllers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;


namespace CYVIVO.Elec.MES.Repairs
{
	/// <summary>
	/// 产品维修控制器
	/// </summary>
	public class ProductRepairController : DomainController
    {
        #region 缺陷维修方案

        /// <summary>
        /// 获取缺陷维修方案
        /// </summary>
        /// <param name="defectId"></param>
        /// <returns></returns>
        public virtual EntityList<DefectRepairSolution> GetDefectRepairSolutions(double defectId)
        {
            // The unpaged form always sorts by RecommendQty descending, so the highest counts come
            // first; the paged overload below uses the caller's sort and eager-loads view
            // properties instead.
            return Query<DefectRepairSolution>().
                Where(p => p.DefectId == defectId).
                OrderByDescending(p => p.RecommendQty).ToList();
        }

        /// <summary>
        /// 获取缺陷维修方案
        /// </summary>
        /// <param name="defectId"></param>
        /// <returns></returns>
        public virtual EntityList<DefectRepairSolution> GetDefectRepairSolutions(double defectId, PagingInfo pagingInfo, IList<OrderInfo> sortInfo)
        {
            return Query<DefectRepairSolution>().
                Where(p => p.DefectId == defectId).
                OrderBy(sortInfo).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region 产品维修参数
        /// <summary>
        /// 获取产品维修参数
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProductRepairParam> GetProductRepairParams(ProductRepairParamCriteria criteria)
		{
			var query = Query<ProductRepairParam>();
			// A product or customer condition is added only when that id has a value, and paging
			// and sorting come from the criteria.
			if (criteria.ProductId.HasValue)
				query.Where(p => p.ProductId == criteria.ProductId);
			if(criteria.CustomerId.HasValue)
				query.Where(p => p.CustomerId == criteria.CustomerId);
			return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

		}
		/// <summary>
		/// 是否存在通用参数
		/// </summary>
		/// <returns></returns>
		public virtual bool ExistGeneralParam(double? productId,double? customerId)
		{
			// Returns true when at least one parameter has exactly this product and customer pair.
			return Query<ProductRepairParam>().Where(p => p.ProductId == productId && p.CustomerId == customerId).Count() > 0;
		}
		/// <summary>
		/// 获取产品维修参数标识
		/// </summary>
		/// <returns></returns>
		public virtual double? GetParamId(double? productId, double? customerId)
		{
			// Projects only the Id and takes the first match. The result is null when nothing
			// matches, which the point import turns into a row error.
			return Query<ProductRepairParam>().Where(p => p.ProductId == productId && p.CustomerId == customerId).Select(p=>p.Id).FirstOrDefault()?.Id;
		}
		/// <summary>
		/// 获取产品维修参数
		/// 产品+客户>产品>客户>空
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="customerId"></param>
		/// <returns></returns>
		public virtual ProductRepairParam GetProductRepairParam(double productId,double? customerId)
		{
			// The tiers are tried in order and the first hit wins. For product 5 and customer 7, a
			// row (5,7) beats (5,null), which beats (null,7), which beats (null,null).
			Expression<Func<ProductRepairParam, bool>> predicate = p => p.ProductId == productId && p.CustomerId == customerId;
			var model = Resolve<CommonController>().GetData(predicate);
			if (model != null)
			{
				return model;
			}
			Expression<Func<ProductRepairParam, bool>> predicate1 = p => p.ProductId == productId && p.CustomerId == null;
			model = Resolve<CommonController>().GetData(predicate1);
			if (model != null)
			{
				return model;
			}
			Expression<Func<ProductRepairParam, bool>> predicate2 = p =>p.ProductId == null && p.CustomerId == customerId;
			model = Resolve<CommonController>().GetData(predicate2);
			if (model != null)
			{
				return model;
			}
			// The last tier queries directly with view properties eager-loaded, unlike the
			// CommonController.GetData tiers above, and returns null when no default row exists.
			return Query<ProductRepairParam>().Where(p => p.ProductId == null && p.CustomerId == null).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
		}

        #endregion
    }
}
