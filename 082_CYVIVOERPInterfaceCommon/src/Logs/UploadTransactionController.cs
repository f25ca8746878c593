/*
 * Serves upload transaction records for the warehouses returned by the warehouse controller. It
 * builds a paged, criteria-driven listing, a text summary of failed uploads, and transaction-date
 * lookups by voucher number. Each method starts a fresh query through Query<UploadTransaction>()
 * and shares no state with the others. The date lookups fall back to today when nothing matches.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Text;

using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.EventMessages.Sap;


namespace CYVIVO.ERPInterface.Common.Logs
{

	/// <summary>
	/// 上传事务控制器
	/// </summary>
	public class UploadTransactionController : DomainController,IUploadTransaction
	{
        /// <summary>
        /// 获取上传事务查询
        /// </summary>
        /// <param name="criteria">过滤条件</param>
        /// <returns>上传事务的分页集</returns>
        public virtual EntityList<UploadTransaction> GetUploadTransactions(UploadTransactionCriteria criteria)
        {
            // The warehouse list comes from a WarehouseController resolved from the service
            // container, with only Active warehouses requested.
            var warehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByEmployee("", CYVIVO.Domain.State.Active);
            // Ids are cast to double? so that Contains can compare them with the nullable
            // FromWarehouseId and ToWarehouseId columns.
            var wareHouseIds =warehouses.Select(p=>(double?)p.Id).ToList();
            // A record qualifies when either its source or its destination warehouse is in the
            // list. An empty list therefore matches no records.
            var exp = this.Query<UploadTransaction>().Where(p=>wareHouseIds.Contains(p.FromWarehouseId)||wareHouseIds.Contains(p.ToWarehouseId));

			if (criteria.WoId.IsNotEmpty())
				exp.Where(p=>p.Id == Convert.ToDouble(criteria.WoId));
			if (criteria.OrderType.HasValue)
				exp.Where(r=>r.OrderType == criteria.OrderType);
			// TransactionCode and RfcProcessName are handled as three exclusive cases: code only,
			// process name only, or both together. When both are empty, none of the three branches
			// runs.
			if (criteria.TransactionCode.IsNotEmpty()&&criteria.RfcProcessName.IsNullOrEmpty())
				exp.Where(p => p.Transaction.Code.Contains(criteria.TransactionCode));
            if (criteria.TransactionCode.IsNullOrEmpty() && criteria.RfcProcessName.IsNotEmpty())
                exp.Where(p => p.Transaction.RfcProcessName.Contains(criteria.RfcProcessName));
            if (criteria.TransactionCode.IsNotEmpty() && criteria.RfcProcessName.IsNotEmpty())
                exp.Where(p => p.Transaction.Code.Contains(criteria.TransactionCode)&&p.Transaction.RfcProcessName.Contains(criteria.RfcProcessName));
			if ( criteria.TransactionType.HasValue )
				exp.Where( p => p.TransactionType == criteria.TransactionType);
			if ( criteria.State.HasValue )
				exp.Where(r=>r.State == criteria.State);
			if ( criteria.VoucherNo.IsNotEmpty() )
				exp.Where( p => p.VoucherNo.Contains(criteria.VoucherNo));
			if ( criteria.LotCode.IsNotEmpty() )
				exp.Where( p => p.LotCode.Contains(criteria.LotCode));
			if ( criteria.LotAtt07.IsNotEmpty() )
				exp.Where( p => p.LotAtt07.Contains(criteria.LotAtt07));
			if ( criteria.BillNo.IsNotEmpty() )
				exp.Where( p => p.BillNo.Contains(criteria.BillNo));
			if ( criteria.ItemCode.IsNotEmpty() )
				exp.Where( p => p.ItemCode.Contains(criteria.ItemCode));
            if (criteria.ItemName.IsNotEmpty())
                exp.Where(p => p.ItemName.Contains(criteria.ItemName));
            if ( criteria.PoNo.IsNotEmpty() )
				exp.Where( p => p.PoNo.Contains(criteria.PoNo));
			if ( criteria.WoNo.IsNotEmpty() )
                    exp.Where(p => p.WoNo.Contains(criteria.WoNo));
            //开始交易日期
            if (criteria.TransactionDate.BeginValue.HasValue)
			{
				// The begin and end bounds are both inclusive, and either one may be given alone.
				exp.Where(p=>p.TransactionDate>=criteria.TransactionDate.BeginValue);
			}

			//结束交易日期
			if (criteria.TransactionDate.EndValue.HasValue)
			{
				exp.Where(p=>p.TransactionDate<=criteria.TransactionDate.EndValue);
			}
            
            //开始创建时间
            if (criteria.CreateDate.BeginValue.HasValue)
			{
				exp.Where(p=>p.CreateDate>=criteria.CreateDate.BeginValue);
			}

			//结束创建时间
			if (criteria.CreateDate.EndValue.HasValue)
			{
				exp.Where(p=>p.CreateDate<=criteria.CreateDate.EndValue);
			}
			if ( criteria.OrderNo.IsNotEmpty() )
				exp.Where( p => p.OrderNo.Contains(criteria.OrderNo));
			if ( criteria.FromWarehouseCode.IsNotEmpty() )
				exp.Where( p => p.FromWarehouseCode.Contains(criteria.FromWarehouseCode));
			if ( criteria.FromLocationCode.IsNotEmpty() )
				exp.Where( p => p.FromLocationCode.Contains(criteria.FromLocationCode));
			if ( criteria.ToWarehouseCode.IsNotEmpty() )
				exp.Where( p => p.ToWarehouseCode.Contains(criteria.ToWarehouseCode));
			if ( criteria.ToLocationCode.IsNotEmpty() )
				exp.Where( p => p.ToLocationCode.Contains(criteria.ToLocationCode));
        
			// Paging follows criteria.PagingInfo, and view properties are eager-loaded with the
			// rows.
			return exp.ToList(criteria.PagingInfo,new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取上传事务失败查询
        /// </summary>
        /// <returns>按单据类型和事务汇总的失败条数</returns>
        public virtual string GetUploadTransactionAlter()
        {
            StringBuilder sb = new StringBuilder();
            // Failed rows are loaded first and then grouped in memory. Reading Transaction.Name
            // for the key happens per row after loading.
            var uts = this.Query<UploadTransaction>().Where(p => p.State == ProcessState.Failed).ToList().
                GroupBy(p=>new {p.OrderType,TransactionName = p.Transaction.Name});
            foreach (var item in uts)
            {
                // Each group adds one line: the order type label, a dash, the transaction name,
                // the count and "条". For example, five failures of one transaction add a line
                // ending in "5条".
                sb.Append(item.Key.OrderType.ToLabel()+"—"+item.Key.TransactionName + item.Count().ToString() + "条" + "\n");
            }
            // An empty string is returned when there are no failed rows.
            return sb.ToString();
        }

        /// <summary>
        /// 获取上传事务交易日期
        /// </summary>
        /// <param name="sapVoucher">凭证号</param>
        /// <returns>交易日期</returns>
        public virtual DateTime GetUploadTranDate(string sapVoucher)
        {
            // Today is the fallback when no record carries this voucher number.
            var tranDate = DateTime.Today;
            // When several records share the voucher, only the first row returned is used.
            var upTran = this.Query<UploadTransaction>().Where(p => p.VoucherNo == sapVoucher).FirstOrDefault();
            if (upTran != null)
            {
                // Only the date part is kept; the time of day is dropped.
                tranDate = upTran.TransactionDate.Date;
            }
            return tranDate;
        }

        /// <summary>
        ///  获取同一单子包含的多个行项目事务日期最大的事务日期
        /// </summary>
        /// <param name="sapVouchers">凭证号集合</param>
        /// <returns>交易日期</returns>
        public virtual DateTime GetMaxUploadTranDate(List<string> sapVouchers)
        {
            var maxDate = DateTime.Today;
            // Each voucher is mapped to its single latest record, ordered by TransactionDate
            // descending. Vouchers with no records do not appear in the dictionary.
            var upTrac = this.Query<UploadTransaction>().Where(p => sapVouchers.Contains(p.VoucherNo)).
                ToList().GroupBy(p => p.VoucherNo).ToDictionary(p=>p.Key,p=>p.OrderByDescending(f=>f.TransactionDate).FirstOrDefault());
            // If the list is empty or nothing matches, the dictionary is empty and today is
            // returned.
            if (upTrac.Count > 0)
            {
                maxDate  = upTrac.Values.FirstOrDefault().TransactionDate.Date;
                // The latest dates of all vouchers must fall on one day. For example, if voucher
                // A's latest is day 3 and voucher B's latest is day 4, a ValidationException is
                // thrown.
                if (upTrac.Values.Any(p => p.TransactionDate.Date != maxDate))
                    throw new CYVIVO.Domain.Validation.ValidationException("存在多行事务交易日期不一致的数据");
            }
            return maxDate;
        }

	}
}
