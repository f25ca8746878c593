/*
 * Records and reads history rows for packing labels. Reads are passed straight to
 * PackingLabelLogDao. Label ids, label numbers and parent package numbers are written through one
 * of two routes. On Oracle the service builds a WHERE fragment of IN lists of at most 1000 values
 * each, and the DAO inserts from that fragment; on other databases PackingLabelExController
 * creates the rows. Already loaded PackingLabelEx entities are copied field by field into new log
 * entities and saved in one batch through CommonController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Labels;

namespace CYVIVO.WMS.Labels
{
	/// <summary>
	/// 包装标签日志服务
	/// </summary>
	public class PackingLabelLogService:DomainService
	{
		#region define dao
		/// <summary>
		/// Only data access object held by the service; reads and the Oracle insert path use it,
		/// while the other paths resolve controllers from AppRuntime.Service at call time.
		/// </summary>
		private readonly PackingLabelLogDao _packingLabelLogDao;
		#endregion

		#region constructor
		public PackingLabelLogService(PackingLabelLogDao packingLabelLogDao) {
			this._packingLabelLogDao=packingLabelLogDao;
		}
		#endregion

		#region implemented methods
		public virtual EntityList<PackingLabelLog> GetPackingLabelLogs(PackingLabelLogCriteria criteria){
			return _packingLabelLogDao.GetPackingLabelLogs(criteria);
		}

		public virtual EntityList<PackingLabelLog> GetPackingLabelLogs(double packingLabelId, string keyword, PagingInfo pagingInfo)
		{
			return _packingLabelLogDao.GetPackingLabelLogs(packingLabelId, keyword, pagingInfo);
		}

		/// <summary>
		/// 分批单切分，查询原包装标签日志单
		/// </summary>
		public virtual EntityList<PackingLabelLog> GetPackingLabelLogsForSplit(string no)
		{
			return _packingLabelLogDao.GetPackingLabelLogsForSplit(no);
		}

		/// <summary>
		/// 根据条件创建
		/// 如果为Oracle，使用SQL
		/// </summary>
		/// <param name="labelIds">标签Id集合</param>
		/// <param name="operateType">操作方式</param>
		/// <param name="changeDesc">备注</param>
		public virtual void InsertPackingLabelLogs(List<double> labelIds, OperateType operateType, string changeDesc = null) {
			// An empty list returns before any database lookup, so no log rows are written and no
			// empty IN clause is built.
			if (!labelIds.Any()) return;
			// The provider is found through the PackingLabelLog repository, so the database kind
			// checked next is the one that stores the log rows.
			RdbDataProvider rdbDataProvider = RdbDataProvider.Get(RepositoryFactory.Find<PackingLabelLog>());
			var dbSetting=rdbDataProvider.DbSetting;
			if (dbSetting.IsOracleDbServer())
			{
				#region 如果为Oracle，使用SQL
				var sqlWhere = new StringBuilder();
				var labelCount = labelIds.Count;
				// Oracle rejects IN lists longer than 1000 values, so the ids are split into
				// chunks of 1000 joined by OR. For 2500 ids, 2500 / 1000.0 = 2.5 rounds up to 3
				// chunks of 1000, 1000 and 500, which gives ID IN (...) OR ID IN (...) OR ID IN
				// (...).
				var sqlCount = Math.Ceiling(labelCount / 1000.0);
				for (var i = 0; i < sqlCount; i++)
				{
					var thoudLabelIds = labelIds.Skip(i * 1000).Take(1000).ToList();
					var idStr = string.Join(",", thoudLabelIds);
					// The OR separator goes before every chunk except the first, which is detected
					// by checking whether anything has been written yet.
					if (sqlWhere.Length > 0)
					{
						sqlWhere.Append(" OR ");
					}
					sqlWhere.Append($"ID IN ({idStr})");
				}
				// The whole condition goes to the DAO in a single call, together with the operate
				// type and the remark.
				_packingLabelLogDao.InsertPackingLabelLogs(sqlWhere.ToString(), operateType, changeDesc);
				#endregion
			}
			else
			{
				// Other databases create the logs through PackingLabelExController, which receives
				// only the ids and the operate type.
				AppRuntime.Service.Resolve<PackingLabelExController>().CreatePackingLabelLogDatas(labelIds, operateType);
			}
		}

		/// <summary>
		/// 根据条件创建
		/// 如果为Oracle，使用SQL
		/// </summary>
		/// <param name="labelNos">标签条码集合</param>
		/// <param name="operateType">操作方式</param>
		/// <param name="changeDesc">备注</param>
		public virtual void InsertPackingLabelLogs(List<string> labelNos, OperateType operateType, string changeDesc = null) {
			if (!labelNos.Any()) return;
			RdbDataProvider rdbDataProvider = RdbDataProvider.Get(RepositoryFactory.Find<PackingLabelLog>());
			var dbSetting=rdbDataProvider.DbSetting;
			if (dbSetting.IsOracleDbServer())
			{
				#region 如果为Oracle，使用SQL
				var sqlWhere = new StringBuilder();
				var labelCount = labelNos.Count;
				var sqlCount = Math.Ceiling(labelCount / 1000.0);
				for (var i = 0; i < sqlCount; i++)
				{
					// Each number has its single quotes doubled so it can sit inside a quoted SQL
					// literal. Joining with ',' and wrapping the result in quotes turns A and O'B
					// into No IN ('A','O''B').
					var thoudLabelIds = labelNos.Skip(i * 1000).Take(1000).Select(n => n?.Replace("'", "''")).ToList();
					var idStr = string.Join("','", thoudLabelIds);
					if (sqlWhere.Length > 0)
					{
						sqlWhere.Append(" OR ");
					}
					sqlWhere.Append($"No IN ('{idStr}')");
				}
				_packingLabelLogDao.InsertPackingLabelLogs(sqlWhere.ToString(), operateType, changeDesc);
				#endregion
			}
			else
			{
				// The non-Oracle path calls the controller overload that takes label numbers
				// instead of ids.
				AppRuntime.Service.Resolve<PackingLabelExController>().CreatePackingLabelLogDatas(labelNos, operateType);
			}
		}

		/// <summary>
		/// 插入包装日志集合
		/// </summary>
		/// <param name="datas"></param>
		/// <param name="operateType"></param>
		/// <param name="changeDesc"></param>
		public virtual void InsertPackingLabelLogs(EntityList<PackingLabelEx> datas, OperateType operateType, string changeDesc = null)
		{
			// This overload needs no database lookup. Each PackingLabelEx is copied into a new log
			// entity in memory, and all the logs are then saved together in one batch.
			EntityList<PackingLabelLog> logs = new EntityList<PackingLabelLog>();
			datas.ForEach(data => {
				var log = new PackingLabelLog();
				log.PackingLabelId = data.Id;
				log.AsnNo = data.AsnNo;
				// LineNo is filled from SourceData and LotCode from Lot, so these log columns do
				// not share names with the label fields.
				log.LineNo = data.SourceData;
				log.No = data.No;
				log.WorkOrderId = data.WorkOrderId;
				log.LabelStatus = data.LabelStatus;
				log.IsPrinted = data.IsPrinted;
				log.PrintTimes = data.PrintTimes;
				log.GenerateLotFlag = data.GenerateLotFlag;
				log.InitProjectNo = data.InitProjectNo;
				log.InitTaskNo = data.InitTaskNo;
				log.EnterpriseId = data.EnterpriseId;
				log.PackageNo = data.PackageNo;
				log.LotCode = data.Lot;
				log.ItemId = data.ItemId;
				log.ItemPackageRuleId = data.ItemPackageRuleId;
				log.OperateType = operateType;
				log.PackingLabelId = data.Id;
				log.PackingTypeId = data.PackingTypeId;
				log.Qty = data.Qty;
				// A log is marked scrapped when the operation is a scrap or the label is already
				// scrapped; for example, a Scrapped operation on an unscrapped label still gives
				// true.
				log.IsScrapped = operateType == OperateType.Scrapped || data.IsScrapped;
				log.IsSequence = data.IsSequence;
				//是否混批
				log.IsMixPacking = data.IsMixPacking;
				log.ItemExtPropName = data.ItemExtPropName;
				//备注
				log.ChangeDesc = changeDesc;
				log.OrderNo = data.OrderNo;

				logs.Add(log);
			});
			//插入包装日志
			AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(logs, true);
		}

		/// <summary>
		/// 根据父级标签条码获取所有子标签数据
		/// </summary>
		/// <param name="parNos"></param>
		/// <param name="operateType"></param>
		public virtual void InsertPackingLabelLogByParents(List<string> parNos, OperateType operateType)
		{
			// In the Oracle path the parent numbers are matched against the PACKAGE_NO column, so
			// the rows selected are those whose package number equals one of the given parents.
			if (!parNos.Any()) return;
			RdbDataProvider rdbDataProvider = RdbDataProvider.Get(RepositoryFactory.Find<PackingLabelLog>());
			var dbSetting = rdbDataProvider.DbSetting;
			if (dbSetting.IsOracleDbServer())
			{
				#region 如果为Oracle，使用SQL
				var sqlWhere = new StringBuilder();
				var labelCount = parNos.Count;
				var sqlCount = Math.Ceiling(labelCount / 1000.0);
				for (var i = 0; i < sqlCount; i++)
				{
					// Uses the same chunking and quote doubling as the label-number overload, with
					// up to 1000 parent numbers per IN list.
					var thoudLabelIds = parNos.Skip(i * 1000).Take(1000).Select(n => n?.Replace("'", "''")).ToList();
					var idStr = string.Join("','", thoudLabelIds);
					if (sqlWhere.Length > 0)
					{
						sqlWhere.Append(" OR ");
					}
					sqlWhere.Append($"PACKAGE_NO IN ('{idStr}')");
				}
				// The remark is passed as an empty string, because this overload takes no remark.
				_packingLabelLogDao.InsertPackingLabelLogs(sqlWhere.ToString(), operateType, "");
				#endregion
			}
			else
			{
				// Non-Oracle databases go through the controller's by-parents method, which
				// receives the parent numbers and the operate type.
				AppRuntime.Service.Resolve<PackingLabelExController>().CreatePackingLabelLogDatasByParents(parNos, operateType);
			}
		}
		#endregion
	}
}
