/*
 * Loads the previous day's per-machine OEE figures from a stored procedure on the MES database and
 * upserts them as OeeRecord rows. SaveOeeRecords works out the organization and shift date, then
 * calls GetOeeRecords to turn each result row into an unsaved OeeRecord. For each one it updates
 * the stored row with the same ShiftDate and MachineId or creates a new one. Read failures abort
 * the run with a ValidationException, while save failures are collected per record and returned as
 * messages.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.Oees
{
	/// <summary>
	/// 每日OEE控制器
	/// </summary>
	public class OeeRecordController : DomainController
	{
		/// <summary>
		/// 保存每日OEE
		/// </summary>
		/// <param name="storedProcedureName"></param>
		/// <returns></returns>
		public virtual List<string> SaveOeeRecords(string storedProcedureName)
		{
			List<string> errors = new List<string>();
			//默认一厂
			int invOrgId = AppRuntime.InvOrg ?? 1610;
			var dbTime = RepositoryFactory.Find<OeeRecord>().GetDbTime();
			// Uses the database clock, not the local one, and strips the time: a DB time of 08:30
			// on any day yields midnight of the day before.
			DateTime shiftDate = dbTime.Date.AddDays(-1);//默认昨天
			var oeeRecords = GetOeeRecords(storedProcedureName, invOrgId, shiftDate);//调用存储过程
			foreach (var item in oeeRecords)
			{
				try
				{
					//检查是否已经存在该机台班次日期，存在就取出来
					var oee = Query<OeeRecord>().Where(p => p.ShiftDate == item.ShiftDate && p.MachineId == item.MachineId).FirstOrDefault();
					if (oee == null)
					{
						//不存在
						oee = new OeeRecord();
					}
					//重新赋值
					oee.ShiftDate = item.ShiftDate;
					oee.MachineId = item.MachineId;
					oee.ProcessId = item.ProcessId;
					oee.LoadingTimes = item.LoadingTimes;
					oee.WorkingTimes = item.WorkingTimes;
					oee.ActualQty = item.ActualQty;
					oee.TheoryQty = item.TheoryQty;
					oee.OkQty = item.OkQty;
					oee.NgQty = item.NgQty;
					oee.Oee = item.Oee;
					// Each record is saved by its own call inside the try, so a failure is
					// recorded and the loop moves on to the next record.
					RepositoryFactory.Save(oee);
				}
				catch (Exception exp)
				{
					// Only the message is kept, and the list comes back empty when every record
					// saves.
					errors.Add(exp.Message);
				}
			}
			return errors;
		}
		/// <summary>
		/// 获取存储过程中的值
		/// </summary>
		/// <param name="storedProcedureName">存储过程名</param>
		/// <param name="invOrg">工厂默认1610</param>
		/// <param name="shiftDate">班次日期</param>
		/// <returns></returns>
		public virtual List<OeeRecord> GetOeeRecords(string storedProcedureName, int invOrg, DateTime shiftDate)
		{
			List<OeeRecord> data = new List<OeeRecord>();
			try
			{
				using (var db = DbAccesserFactory.Create("MES"))
				{
					try
					{
						// INV_ORG_CODE and QUREE_DATE must match the procedure's declared
						// parameter names exactly.
						using (var dataReader = db.ExecuteReader(storedProcedureName, CommandType.StoredProcedure, pCommondStoreNotification: true, pParameters: new IDbDataParameter[]
							{
								db.ParameterFactory.CreateParameter("INV_ORG_CODE",invOrg,DbType.Int32,ParameterDirection.Input),
								db.ParameterFactory.CreateParameter("QUREE_DATE",shiftDate,DbType.DateTime,ParameterDirection.Input)
							}))
						{
							while (dataReader.Read())
							{
								OeeRecord oeeRecord = new OeeRecord();
								// The date comes from the argument, not the reader, so every row
								// carries the queried shift date.
								oeeRecord.ShiftDate = shiftDate;
								// Each column is parsed from its ToString text with the current
								// culture; a DBNull or unparsable value fails TryParse and leaves
								// the property at its default, so a zero can mean missing data.
								if (Double.TryParse(dataReader["MACHINEID"]?.ToString(), out Double machineId))
								{
									oeeRecord.MachineId = machineId;
								}
								if (double.TryParse(dataReader["PROCESSNID"]?.ToString(), out Double processId))
								{
									oeeRecord.ProcessId = processId;
								}
								if (decimal.TryParse(dataReader["ATIME"]?.ToString(), out decimal atime))
								{
									oeeRecord.LoadingTimes = atime;
								}
								if (decimal.TryParse(dataReader["WORKINGTIME"]?.ToString(), out decimal workingTime))
								{
									oeeRecord.WorkingTimes = workingTime;
								}
								if (decimal.TryParse(dataReader["REPORTQTY"]?.ToString(), out decimal reportQty))
								{
									oeeRecord.ActualQty = reportQty;
								}
								if (decimal.TryParse(dataReader["THERYQTY"]?.ToString(), out decimal therQty))
								{
									oeeRecord.TheoryQty = therQty;
								}
								if (decimal.TryParse(dataReader["OKQTY"]?.ToString(), out decimal okQty))
								{
									oeeRecord.OkQty = okQty;
								}
								if (decimal.TryParse(dataReader["NGQTY"]?.ToString(), out decimal ngQty))
								{
									oeeRecord.NgQty = ngQty;
								}
								if (decimal.TryParse(dataReader["OEE"]?.ToString(), out decimal oee))
								{
									oeeRecord.Oee = oee;
								}
								data.Add(oeeRecord);
							}
						}
					}
					catch (Exception exp)
					{
						throw new ValidationException("获取数据失败:{0}".L10nFormat(exp.Message));
					}
				}
			}
			catch (Exception exp)
			{
				// Also catches the ValidationException thrown by the inner handler, so a read
				// error's message is wrapped a second time.
				throw new ValidationException("获取数据失败:{0}".L10nFormat(exp.Message));
			}
			return data;
		}
	}
}
