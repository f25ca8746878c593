/*
 * Imports rows of manual SPC samples from a DataTable into ManuallyInputTime records under one
 * ManuallyInputData. ProcessBusinessDataHandle reads the parent id from the first row, loads that
 * entry with its control chart rule, and chooses the continuous or the count path from the rule
 * type. Each path builds one time record per row, parses the cells with the Transfer methods,
 * checks the record with CheckInputTimeEntity and saves it. It then adds the record to the entry's
 * InputTimeList, so that later rows are checked against it. A failing row does not stop the
 * import: its exception message goes into the row's "_MessageTip" column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Common.ImportHelper;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.ControlChart.Common;
using CYVIVO.SPC.Common;
using CYVIVO.Data;

namespace CYVIVO.SPC.InputDatas.Import
{
	[Service(FallbackType = typeof(ImportInputDataHandler), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
	public class ImportInputDataHandler : IDisposable, IBusinessImport
	{
		public Dictionary<string, ValidColumn> ColumnValidList
		{
			get;
			set;
		}
		public List<string> ColumnNameList
		{
			get;
			set;
		} = new List<string> { "抽样时间" };

		/// <summary>
		/// The count of this list (1, for the time column) is added to SubGroupSize when the
		/// continuous path chooses which columns hold sample values.
		/// </summary>
		private readonly IList<string> continuousColumnNameList = new List<string>() { ManualInputConstant.InputTime };
		/// <summary>
		/// Replaces ColumnValidList with an empty dictionary and returns this handler, so the call
		/// can be chained.
		/// </summary>
		public IBusinessImport CreaetColumnValid()
		{
			ColumnValidList = new Dictionary<string, ValidColumn>();
			return this;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{ }

		public void ProcessBusinessDataHandle(DataRow[] drs)
		{
			if (drs.Length == 0)
			{
				return;
			}
			DataRow dr = drs[0];
			DataTable dataTable = dr.Table;
			// Only the first row's ParentId is read, and every row is saved under that one entry.
			double manuallyInputDataId = Convert.ToDouble(dr[ImportDataHandle.ParentId]);
			CYVIVO.SPC.InputDatas.ManuallyInputData manuallyInputData = RF.GetById<CYVIVO.SPC.InputDatas.ManuallyInputData>(manuallyInputDataId
				, new EagerLoadOptions()
				.LoadWith(ManuallyInputData.ControlChartRuleProperty)
				.LoadWith(ManuallyInputData.InputTimeListProperty));
			if (manuallyInputData == null)
				throw new ValidationException("手工录入数据不存在。");
			var rule = manuallyInputData.ControlChartRule;
			bool isMeasureType = SpcChartType.IsContinuousCharType(rule.Type);
			SaveManuallyInputTimeList(dataTable, isMeasureType, manuallyInputDataId, rule);
		}

		public virtual void SaveManuallyInputTimeList(DataTable dataTable, bool isMeasureType, double manuallyInputDataId, ControlChartRule rule)
		{
			if (dataTable == null)
				throw new ArgumentNullException(nameof(dataTable));

			var dataRows = dataTable.Rows;
			// The entry is loaded again here, and saved rows are added to the InputTimeList of
			// this instance.
			var manuallyInputData = RF.GetById<ManuallyInputData>(manuallyInputDataId, null);
			if (isMeasureType)
			{
				//连续型
				//保存到数据库
				SaveManuallyInputTimeListForMeasure(dataRows, "_MessageTip", manuallyInputDataId, rule, manuallyInputData);
			}
			else
			{
				//计数型
				//保存到数据库
				SaveManuallyInputTimeListForCount(dataRows, "_MessageTip", manuallyInputDataId, manuallyInputData);
			}
		}

		private void SaveManuallyInputTimeListForCount(DataRowCollection dataRows, string failFieldName, double manuallyInputDataId, ManuallyInputData inputData)
		{
			// Column 0 is always the sampling time. Other columns are matched by name to the three
			// quantity fields, and any other column is ignored. Each row gets exactly one
			// SampleValue.
			for (int i = 0; i < dataRows.Count; i++)
			{
				var timeList = new ManuallyInputTime();
				timeList.GenerateId();
				timeList.ManuallyInputDataId = manuallyInputDataId;
				var sampleValue = new SampleValue();
				sampleValue.GenerateId();
				sampleValue.ManuallyInputTimeId = timeList.Id;

				sampleValue.State = SubmitState.ToSubmit;
				// Parsing goes on after a bad cell, so rowError keeps only the message of the last
				// failing cell, and the failed fields hold 0 or DateTime.MinValue.
				string rowError = null;

				for (int j = 0; j < dataRows[0].Table.Columns.Count; j++)
				{
					if (j == 0)
					{
						if (!TransferDate(dataRows[i].Field<string>(j), out DateTime dt))
							rowError = "抽样时间格式不正确。";
						timeList.InputTime = dt;
					}
					else
					{
						if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.SamplQty)
						{
							// A conversion that fails marks the row as failed.
							if (!TransferPositiveInteger(dataRows[i].Field<string>(j), out int num))
								rowError = "数量必须为非负整数。";
							sampleValue.SamplQty = num;
						}
						else if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.FailQty)
						{
							if (!TransferPositiveInteger(dataRows[i].Field<string>(j), out int num))
								rowError = "数量必须为非负整数。";
							sampleValue.FailQty = num;
						}
						else if (dataRows[i].Table.Columns[j].ColumnName == ManualInputConstant.DefectQty)
						{
							if (!TransferPositiveInteger(dataRows[i].Field<string>(j), out int num))
								rowError = "数量必须为非负整数。";
							sampleValue.DefectQty = num;
						}
					}
				}
				timeList.SampleValueList.Add(sampleValue);
				// A row with a parse error throws here, so it is neither saved nor added to the
				// list. Any exception, including those from the checks or from Save, is written
				// into the row's fail column.
				try
				{
					if (rowError != null)
						throw new ValidationException(rowError);
					CheckInputTimeEntity(timeList, inputData);
					RepositoryFactory.Save(timeList);
					// Adding the saved row to InputTimeList lets the duplicate-time and
					// sample-quantity checks for later rows in the same table see it.
					inputData.InputTimeList.Add(timeList);
				}
				catch (Exception ex)
				{
					dataRows[i].SetField<string>(failFieldName, ex.Message);
				}
			}
		}
		private void SaveManuallyInputTimeListForMeasure(DataRowCollection dataRows, string failFieldName, double manuallyInputDataId, ControlChartRule rule, ManuallyInputData inputData)
		{
			for (int i = 0; i < dataRows.Count; i++)
			{
				// Unlike the count path, the continuous path skips rows that already carry a
				// message.
				if (dataRows[i][failFieldName] != null && dataRows[i][failFieldName].ToString() != "")
				{
					continue;
				}

				var timeList = new ManuallyInputTime();
				timeList.GenerateId();
				timeList.ManuallyInputDataId = manuallyInputDataId;
				string rowError = null;

				for (int j = 0; j < dataRows[0].Table.Columns.Count; j++)
				{
					if (j == 0)
					{
						if (!TransferDate(dataRows[i].Field<string>(j), out DateTime dt))
							rowError = "抽样时间格式不正确。";
						timeList.InputTime = dt;
					}
					else if (j + 1 <= continuousColumnNameList.Count() + rule.SubGroupSize.Value)
					{
						var sampleValue = new SampleValue();
						sampleValue.GenerateId();
						// A cell that does not parse marks the row as failed.
						if (!TransferDecimal(dataRows[i].Field<string>(j), out decimal dec))
							rowError = "样本值必须为数字。";
						sampleValue.State = SubmitState.ToSubmit;
						sampleValue.SamplVal = dec;
						sampleValue.ManuallyInputTimeId = timeList.Id;
						timeList.SampleValueList.Add(sampleValue);
					}
				}
				try
				{
					if (rowError != null)
						throw new ValidationException(rowError);
					CheckInputTimeEntity(timeList, inputData);
					RepositoryFactory.Save(timeList);
					inputData.InputTimeList.Add(timeList);
				}
				catch (Exception ex)
				{
					dataRows[i].SetField<string>(failFieldName, ex.Message);
				}
			}
		}

		public void CheckInputTimeEntity(ManuallyInputTime inputTime, ManuallyInputData inputData)
		{
			CheckInputTime(inputTime, inputData);
			CheckSamplingQty(inputTime, inputData);
		}

		private void CheckSamplingQty(ManuallyInputTime inputTime, ManuallyInputData entity)
		{
			var data = entity;
			var item = inputTime;
			// Only "np" and "C" charts require every time record of one entry to have the same
			// sample quantity.
			if (data.ControlChartRule.Type != "np" && data.ControlChartRule.Type != "C")
				return;
			// The item is compared against the entry's existing active times.
			var checkTimeList = new EntityList<ManuallyInputTime>();
			var activeTimeList = data.InputTimeList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).ToList();
			var firstTime = activeTimeList.FirstOrDefault();
			var samplQty = firstTime?.SampleValueList?.FirstOrDefault()?.SamplQty;
			// Only the first SampleValue of each record is compared. For example, if the active
			// times have 50 and the new item has 40, the call throws, and the message reports 50,
			// the quantity of the first active time.
			var hasDifferentQty = activeTimeList.Any(p => p.SampleValueList.Select(a => a.SamplQty).FirstOrDefault() != item.SampleValueList.Select(b => b.SamplQty).FirstOrDefault());
			if (!checkTimeList.Contains(item) && !hasDifferentQty)
				checkTimeList.Add(item);
			else
				throw new ValidationException("同一笔手工录入数据，{0}图的样本数必须一致, 此笔手工录入数据的样本数为{1}".L10nFormat(data.ControlChartRule.Type, samplQty));
		}

		private void CheckInputTime(ManuallyInputTime inputTime, ManuallyInputData entity)
		{
			var item = inputTime;
			// Times are compared as formatted strings, to the second, so 08:00:00.3 and 08:00:00.7
			// count as duplicates. Unlike the quantity check, records marked Deleted are not
			// filtered out here.
			var isExist = entity.InputTimeList.Any(p => p.InputTime.ToString("yyyy-MM-dd HH:mm:ss") == item.InputTime.ToString("yyyy-MM-dd HH:mm:ss"));
			if (isExist)
				throw new ValidationException("已存在{0}的抽样时间，抽样时间不能重复".L10nFormat(item.InputTime.ToString("yyyy-MM-dd HH:mm:ss")));
		}

		public virtual bool TransferDate(string content, out DateTime dt)
		{
			dt = DateTime.MinValue;
			// Text that DateTime.TryParse rejects is then read as an OLE Automation serial day
			// number, the form spreadsheet cells use for dates. For example, a fraction of .5
			// gives noon of that day.
			bool result = DateTime.TryParse(content, out dt);

			if (!result)
			{
				try
				{
					dt = DateTime.FromOADate(Convert.ToDouble(content));
					result = true;
				}
				catch
				{
					result = false;
				}
			}
			return result;
		}

		public virtual bool TransferDecimal(string content, out decimal num)
		{
			num = 0;
			// Null, empty or whitespace text fails, and num stays 0.
			if (content.IsNullOrWhiteSpace() || !decimal.TryParse(content, out num))
				return false;
			return true;
		}
		public virtual bool TransferPositiveInteger(string content, out int num)
		{
			num = 0;
			// Blank text returns true with num 0, so an empty quantity cell is accepted as zero.
			// "-2" and "3.5" return false.
			if (!content.IsNullOrWhiteSpace() && (!int.TryParse(content, out num) || num < 0))
				return false;
			return true;
		}
	}
}
