/*
 * Builds a filtered, paged list of mixed-batch records from a criteria object. Each criteria field
 * that is set adds one Where condition and unset fields add none, so empty criteria page through
 * all records. Ids match exactly and text matches by substring.
 */
using CYVIVO.Domain;
using System;
using System.Linq;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;


namespace CYVIVO.MES.SilkMixedBatchRecords
{
	/// <summary>
	/// 草丝混批记录控制器
	/// </summary>
	public class SilkMixedBatchRecordController : DomainController
	{
		/// <summary>
		/// 获取集合
		/// </summary>
		/// <param name="criteria">条件查询实体</param>
		/// <returns></returns>
		public virtual EntityList<SilkMixedBatchRecord> GetList(SilkMixedBatchRecordCriteria criteria)
		{
			var query = this.Query<SilkMixedBatchRecord>();

			// An ItemId of 0 or less is treated as "not given".
			if (criteria.ItemId > 0) 
			{
				query.Where(p => p.ItemId == criteria.ItemId);
			}

			if (criteria.MachineId != null) 
			{
				query.Where(p => p.MachineId == criteria.MachineId);
			}

			if (!String.IsNullOrEmpty(criteria.ItemSpecificationModel))
			{
				// This filter reaches the specification model through the Item link, not through a
				// column on the record.
				query.Where(p => p.Item.SpecificationModel.Contains(criteria.ItemSpecificationModel));
			}

			if (!String.IsNullOrEmpty(criteria.ProductionBatchNo))
			{
				query.Where(p => p.ProductionBatchNo.Contains(criteria.ProductionBatchNo));
			}

			if (!String.IsNullOrEmpty(criteria.LotCode))
			{
				query.Where(p => p.LotCode.Contains(criteria.LotCode));
			}

			if (!String.IsNullOrEmpty(criteria.ColorMasterBatch))
			{
				query.Where(p => p.ColorMasterBatch.Contains(criteria.ColorMasterBatch));
			}

			// Each bound is optional and inclusive and is compared with CreateDate. For example, a
			// begin value alone keeps records created on or after it, with no upper limit.
			if (criteria.ProductDate.BeginValue.HasValue) query.Where(p=>p.CreateDate>= criteria.ProductDate.BeginValue.Value);   //生产日期 查询开始
			if (criteria.ProductDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.ProductDate.EndValue.Value);   //生产日期 查询结束

			if (criteria.InspectorId != null) query.Where(p => p.InspectorId == criteria.InspectorId.Value);//质检人



			var LoadOptions = new EagerLoadOptions();
            // This loads the view properties, so ItemCode, ItemName and ItemSpecificationModel are
            // filled on the returned records.
            LoadOptions.LoadWithViewProperty(); 

			// PagingInfo picks which page of the filtered result is loaded.
			return query.ToList(criteria.PagingInfo,LoadOptions);
		}
	}
}
