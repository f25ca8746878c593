/*
 * Provides lookup, creation, paging and bulk-update operations for periodic inspection detail
 * records and their inspection records. Each get-or-create method looks for a record with the same
 * standard detail Id and inspection type, optionally narrowed by supplier or customer. When none
 * exists, it saves a new record that copies name and interval settings from the standard detail.
 * UpdateRecurDetailPeriod pushes a changed interval onto existing records. The query methods
 * return one page of records for a detail, a page of details for a criteria object, or a single
 * detail.
 */
using System;
using System.Linq;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.Standards;


namespace CYVIVO.QMS.RecurInsp
{
    /// <summary>
    /// Every public method is virtual and reaches data through the inherited Query,
    /// RepositoryFactory and DB members; the class keeps no state of its own between calls.
    /// </summary>
    public class RecurInspController : DomainController
    {
        /// <summary>
        /// 获取或添加定期检验子检验项
        /// 1、获取定期检验子检验项
        /// 2、不存在则添加，生成检验项编号
        /// </summary>
        /// <param name="detail">检验项</param>
        /// <param name="inspType">检验环节</param>
        /// <param name="standardName">检验标准名称</param>
        /// <param name="standardVer">检验标准版本</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="supplierId">供应商ID</param>
        public virtual RecurInspDetail GetOrCreateRecurInsp(InspectionStandardRecurDetailBase detail,  InspectionType inspType, string standardName, string standardVer, double itemId, double? supplierId = null)
        {
            // A null detail fails here with a localized message before any query runs.
            // detail.PeriodType and detail.Period must also hold values, because reading .Value on
            // an empty nullable throws InvalidOperationException.
            Check.AssertNotNull(detail, "项目不能为空".L10N());
            // The match key is the standard detail Id plus the inspection type. When supplierId is
            // null the supplier filter is skipped, so the first record with that key is returned
            // whatever its supplier.
            var exist = this.Query<RecurInspDetail>()
           .Where(p => p.StandardDetailId == detail.Id && p.InspectionType == inspType)
           .WhereIf(supplierId.HasValue, p => p.SupplierId == supplierId)
           .FirstOrDefault();
            if (exist == null)
            {
                // The new record copies Name, PeriodType and Period from the standard detail; for
                // example, a detail with Period 30 gives a record with Period 30 for the given
                // inspection type and supplier.
                var recurDetail = new RecurInspDetail
                {
                    PeriodType = detail.PeriodType.Value,
                    Period = detail.Period.Value,
                    InspectionType = inspType,
                    DetailName = detail.Name,
                    SupplierId = supplierId,
                    StandardDetailId = detail.Id,
                    StandardName = standardName,
                    StandardVer = standardVer,
                    ItemId = itemId
                };
                // The record is saved before it is returned, so a later call with the same
                // arguments finds it and does not create a second one.
                RepositoryFactory.Save(recurDetail);
                return recurDetail;
            }
            else
            {
                return exist;
            }
        }

        /// <summary>
        /// 获取定期检验数据
        /// </summary>
        /// <param name="detailId">定期检验主档ID</param>
        /// <param name="c">分页子数据参数</param>
        /// <returns></returns>
        public virtual EntityList<RecurInspDetailRecord> GetRecurDetailRecords(double detailId, ChildPagingDataArgs c)
        {
            // Paging comes from c.PagingInfo, so a null argument is rejected up front with a
            // ValidationException.
            if (c == null)
            {
                throw new ValidationException("分页子数据参数不能为空".L10N());
            }

            var query = this.Query<RecurInspDetailRecord>().Where(p => p.RecurInspDetailId == detailId);

            // Only the page described by c.PagingInfo is loaded, not every record of the detail.
            var result = query.ToList(c.PagingInfo);

            return result;
        }


        /// <summary>
        /// 获取或添加定期检验子检验项
        /// 1、获取定期检验子检验项
        /// 2、不存在则添加，生成检验项编号
        /// </summary>
        /// <param name="detail">检验项</param>
        /// <param name="inspType">检验环节</param>
        /// <param name="standardName">检验标准名称</param>
        /// <param name="standardVer">检验标准版本</param>
        /// <param name="itemId">物料ID</param>
        /// <param name="customerId">客户ID</param>
        public virtual RecurInspDetail GetOrCreateRecurInspDetail(InspectionStandardRecurDetailBase detail, InspectionType inspType, string standardName, string standardVer, double itemId, double? customerId = null)
        {
            Check.AssertNotNull(detail, "项目不能为空".L10N());
            // This is the same lookup as GetOrCreateRecurInsp but keyed on customer instead of
            // supplier. A null customerId skips that filter and matches any customer.
            var exist = this.Query<RecurInspDetail>()
           .Where(p => p.StandardDetailId == detail.Id && p.InspectionType == inspType)
           .WhereIf(customerId.HasValue, p => p.CustomerId == customerId)
           .FirstOrDefault();
            if (exist == null)
            {
                var recurDetail = new RecurInspDetail();
                // The Id is generated on the entity before its fields are filled and it is saved.
                recurDetail.GenerateId();
                recurDetail.PeriodType = detail.PeriodType.Value;
                recurDetail.Period = detail.Period.Value;
                recurDetail.InspectionType = inspType;
                recurDetail.DetailName = detail.Name;
                recurDetail.CustomerId = customerId;
                recurDetail.StandardDetailId = detail.Id;
                recurDetail.StandardName = standardName;
                recurDetail.StandardVer = standardVer;
                recurDetail.ItemId = itemId;

                RepositoryFactory.Save(recurDetail);
                return recurDetail;
            }
            else
            {
                return exist;
            }
        }


        /// <summary>
        /// 获取定期检验数据
        /// </summary>
        /// <param name="criteria">定期检验主档查询条件</param>
        /// <returns></returns>
        public virtual EntityList GetRecurDetails(RecurInspDetailCriteria criteria)
        {
            // criteria is dereferenced with no null check, so callers must always pass an
            // instance.
            var query = this.Query<RecurInspDetail>();

            query.WhereIf(criteria.InspNo.IsNotEmpty(), p => p.InspNo.Contains(criteria.InspNo));
            query.WhereIf(criteria.InspectionType.HasValue, p => p.InspectionType == criteria.InspectionType);
            query.WhereIf(criteria.DetailName.IsNotEmpty(), p => p.DetailName == criteria.DetailName);
            query.WhereIf(criteria.BatchNo.IsNotEmpty(), p => p.BatchNo == criteria.BatchNo);
            query.WhereIf(criteria.ItemId.HasValue, p => p.ItemId == criteria.ItemId);
            query.WhereIf(criteria.SupplierId.HasValue, p => p.SupplierId == criteria.SupplierId);
            query.WhereIf(criteria.CustomerId.HasValue, p => p.CustomerId == criteria.CustomerId);
            query.WhereIf(criteria.PeriodType.HasValue, p => p.PeriodType == criteria.PeriodType);
            query.WhereIf(criteria.InspectorId.HasValue, p => p.InspectorId == criteria.InspectorId);

            // The time range is optional as a whole and for each bound. Both comparisons are
            // inclusive, so a record whose InspTime equals BeginValue or EndValue passes.
            if (criteria.InspTime != null)
            {
                if (criteria.InspTime.BeginValue.HasValue)
                    query.Where(p => p.InspTime >= criteria.InspTime.BeginValue.Value);

                if (criteria.InspTime.EndValue.HasValue)
                    query.Where(p => p.InspTime <= criteria.InspTime.EndValue.Value);
            }

            query.OrderBy(criteria.OrderInfoList);

            // One page is returned according to criteria.PagingInfo, ordered by
            // criteria.OrderInfoList, with view properties loaded eagerly.
            var result = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            return result;
        }

        /// <summary>
        /// 根据检验标准编辑检验间隔时间修改定期检验档
        /// </summary>
        /// <param name="standardDetailId">检验标准明细ID</param>
        /// <param name="periodType">间隔类型</param>
        /// <param name="period">间隔值</param>
        /// <param name="inspectionType">检验环节</param>
        public virtual void UpdateRecurDetailPeriod(double standardDetailId, PeriodType periodType, Int32 period, InspectionType inspectionType)
        {
            // This runs as a single set-based update without loading entities. Every record with
            // this standard detail and inspection type gets the new interval, whatever its
            // supplier or customer.
            DB.Update<RecurInspDetail>()
                  .Set(p => p.PeriodType, periodType)
                  .Set(p => p.Period, period)
                  .Where(p => p.StandardDetailId == standardDetailId && p.InspectionType == inspectionType)
                  .Execute();
        }

        /// <summary>
        /// 获取定期检验数据
        /// </summary>
        /// <param name="standardDetailId">检验标准明细ID</param>
        /// <param name="inspectionType">检验环节</param>
        /// <param name="supplierId">供应商ID</param>
        /// <returns></returns>
        public virtual RecurInspDetail GetRecurDetail(double standardDetailId, InspectionType inspectionType, double? supplierId=null)
        {
           var query =  this.Query<RecurInspDetail>()
           .Where(p => p.StandardDetailId == standardDetailId && p.InspectionType == inspectionType);
            query.WhereIf(supplierId.HasValue, p => p.SupplierId == supplierId);

            // ToList loads every match before FirstOrDefault picks one; the result is null when
            // nothing matches.
            var result = query.ToList().FirstOrDefault();

            return result;
        }
    }
}
