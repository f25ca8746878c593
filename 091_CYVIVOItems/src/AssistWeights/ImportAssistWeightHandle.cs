/*
 * Validates and imports assist-material weight rows from a spreadsheet import, then creates or
 * updates one AssistWeight per distinct row. CreaetColumnValid maps each of the six column headers
 * to a check. ValidProcess, ValidUnit and ValidAssistType also fill this instance's process list,
 * unit list and type dictionary. ProcessBusinessDataHandle reads those same caches, so it must run
 * on the same instance after validation has seen the rows. Per-row failures during import are
 * written to the message column rather than stopping the loop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.ComponentModel.DataAnnotations;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Services;
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs;
using CYVIVO.Items.AuxWeights;
using CYVIVO.Data;
using CYVIVO.Domain;

namespace CYVIVO.Items.AssistWeights
{

	/// <summary>
	/// Registered as transient, so each resolution starts with empty caches and nothing loaded
	/// during one import carries into the next.
	/// </summary>
	[Service(FallbackType = typeof(ImportAssistWeightHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
	public class ImportAssistWeightHandle : IBusinessImport
	{
		/// <summary>
		/// The placeholder is filled with nameof(obj), so the message reads "obj为空" rather than
		/// naming the column.
		/// </summary>
		private const string EMPTY_FORMAT = "{0}为空";

		/// <summary>
		/// Filled lazily by ValidEnum from AssistType and later indexed by
		/// ProcessBusinessDataHandle to turn the 辅材大类 cell into an AssistType.
		/// </summary>
		Dictionary<string, System.Enum> dicAssistType { get; set; } = new Dictionary<string, Enum>();

		#region 业务数据验证
		/// <summary>
		/// Loads the process list from the controller on first use and caches it in processList;
		/// the import step later resolves ProcessId from that cache.
		/// </summary>
		public bool ValidProcess(object obj, out string messageTip, DataRow dr)
		{
			var flag = true;
			messageTip = string.Empty;

			if (obj == null || obj.ToString().IsNullOrEmpty())
			{
				messageTip = "工序不可为空".L10N();
				flag = false;
			}

			var val = obj.ToString();
			// Reloads only while the list is empty, so an empty result is queried again on each
			// later row.
			if (processList == null || processList.Count == 0)
			{
				processList = AppRuntime.Service.Resolve<AssistWeightController>().Getprocesss_Import();
			}
			// Exact, case-sensitive match on Name; the message set here replaces any earlier one.
			var inst = processList.FirstOrDefault(p => p.Name == val);

			if (inst == null)
			{
				messageTip = "不存在于系统".L10N();
				flag = false;
			}


			return flag;
		}
		/// <summary>
		/// Same pattern as ValidProcess, caching units in UnitList so the import can assign
		/// inst.Unit.
		/// </summary>
		public bool ValidUnit(object obj, out string messageTip, DataRow dr)
		{
			var flag = true;
			messageTip = string.Empty;

			if (obj == null || obj.ToString().IsNullOrEmpty())
			{
				messageTip = "单位不可为空".L10N();
				flag = false;
			}

			var val = obj.ToString();
			if (UnitList == null || UnitList.Count == 0)
			{
				UnitList = AppRuntime.Service.Resolve<AssistWeightController>().Getunit_Import();
			}
			var unitInfo = UnitList.FirstOrDefault(p => p.Name == val);

			if (unitInfo == null)
			{
				messageTip = "不存在于系统".L10N();
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// A null cell throws instead of returning false; any other text must be a key that
		/// GetEnumLabel produced for AssistType.
		/// </summary>
		public bool ValidAssistType(object obj, out string messageTip, DataRow dr)
		{
			if (obj == null)
			{
				throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
			}

			return ValidEnum<AssistType>(dicAssistType, obj.ToString(), out messageTip);
		}

		/// <summary>
		/// Only checks presence, so 标准重量 is not checked as a number until the import parses it.
		/// </summary>
		public bool ValidRequire(object obj, out string messageTip, DataRow dr)
		{
			messageTip = string.Empty;
			if (obj == null || obj.ToString().IsNullOrEmpty())
			{
				throw new ValidationException(EMPTY_FORMAT.L10nFormat(nameof(obj)));
			}

			return true;
		}



		/// <summary>
		/// Static, but it fills the caller's dictionary when empty, so later calls reuse it. It
		/// throws if the dictionary stays empty. A miss returns false with the allowed keys joined
		/// by "、".
		/// </summary>
		public static bool ValidEnum<T>(Dictionary<string, System.Enum> checkTagRange, string context, out string messageTip)
		{
			var isFlag = true;

			if (!checkTagRange.Any())
			{
				var dicUtility = typeof(T).GetEnumLabel(String.Empty);

				if (dicUtility.Any())
				{
					dicUtility.ForEach(item =>
					{
						checkTagRange.Add(item.Key, item.Value);
					});
				}
			}

			messageTip = string.Empty;

			if (checkTagRange.Count == 0)
			{
				throw new ValidationException("验证枚举是否有效时，{0}为空".L10nFormat(nameof(checkTagRange)));
			}

			if (!checkTagRange.ContainsKey(context))
			{
				messageTip = "只能选择".L10N() + string.Join("、", checkTagRange.Keys);
				isFlag = false;
			}

			return isFlag;
		}
		#endregion

		public Dictionary<string, ValidColumn> ColumnValidList { get; set; } = new Dictionary<string, ValidColumn>();

		/// <summary>
		/// The list order is the DataRow column index, e.g. ColIndex("单位") is 3, so sheet columns
		/// must follow this order.
		/// </summary>
		public List<string> ColumnNameList { get; set; } = new List<string>() {
			"工序名称",
			"编码",
			"名称",
			"单位",
			"标准重量",
			"辅材大类"
		};

		private int ColIndex(string columnName)
		{
			return ColumnNameList.IndexOf(columnName);
		}

		// 创建列验证列表，以及列所对应的验证方法
		public IBusinessImport CreaetColumnValid()
		{
			// Rebuilt on every call so that repeated calls do not hit duplicate keys in Add.
			ColumnValidList = new Dictionary<string, ValidColumn>();

			ColumnValidList.Add("工序名称", new ValidColumn(ImportDataType.String, true, ValidProcess, true));
			ColumnValidList.Add("编码", new ValidColumn(ImportDataType.String, true, ValidRequire, true));
			ColumnValidList.Add("名称", new ValidColumn(ImportDataType.String, true, ValidRequire, true));
			ColumnValidList.Add("单位", new ValidColumn(ImportDataType.String, true, ValidUnit, true));
			ColumnValidList.Add("标准重量", new ValidColumn(ImportDataType.String, true, ValidRequire, true));
			ColumnValidList.Add("辅材大类", new ValidColumn(ImportDataType.String, true, ValidAssistType, true));

			return this;
		}

		EntityList<Core.Processs.Process> processList { get; set; } = new EntityList<Core.Processs.Process>();
		private EntityList<Unit> UnitList { get; set; } = new EntityList<Unit>();

		// 导入辅材重量业务数据
		public void ProcessBusinessDataHandle(DataRow[] drs)
		{
			// Rows equal in all six cells collapse into one group. Rows with the same process and
			// code but other differences form separate groups, and each group runs the same lookup
			// below.
			var groupbyItemAffect = drs.GroupBy(g => new
			{
				ProcessName = g.Field<string>(ColIndex("工序名称")),
				Code = g.Field<string>(ColIndex("编码")),
				Name = g.Field<string>(ColIndex("名称")),
				Unit = g.Field<string>(ColIndex("单位")),
				Weight = g.Field<string>(ColIndex("标准重量")),
				AssistType = g.Field<string>(ColIndex("辅材大类"))
			})
			.Select(inst => new
			{
				inst.Key.ProcessName,
				inst.Key.Code,
				inst.Key.Name,
				inst.Key.Unit,
				inst.Key.Weight,
				inst.Key.AssistType,
				DetailInfo = inst
			});
			var controller = AppRuntime.Service.Resolve<AssistWeightController>();

			foreach (var mainDataItem in groupbyItemAffect)
			{
				// Stays 0 when the name is empty or missing from the cached list, and the record
				// is then looked up and created under process 0.
				Double processId = 0;
				if (!mainDataItem.ProcessName.IsNullOrEmpty())
				{
					var process = processList.FirstOrDefault(p => p.Name == mainDataItem.ProcessName);
					if (process != null)
						processId = process.Id;
				}
				// An existing record is updated in place. A new one gets a fresh id, and only then
				// are ProcessId and Code set.
				var inst = controller.GetAssistWeight(processId, mainDataItem.Code);
				if (inst == null)
				{
					inst = new AssistWeight();
					inst.GenerateId();
					inst.ProcessId = processId;
					inst.Code = mainDataItem.Code;
				}
				inst.Name = mainDataItem.Name;
				// An unknown unit leaves the record's current unit unchanged.
				var unit = UnitList.FirstOrDefault(p => p.Name == mainDataItem.Unit);
				if (unit != null)
				{
					inst.Unit = unit;
				}
				// Weight is read as text; decimal.TryParse uses the current culture, so "1.5"
				// parses differently under a culture whose decimal separator is a comma.
				decimal weight;
				if (!decimal.TryParse(mainDataItem.Weight, out weight))
				{
					// The message goes to every row in the group, and nothing is saved for it.
					mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, "标准重量格式不正确".L10N());
					continue;
				}
				inst.Weight = weight;
				// The indexer needs dicAssistType to have been filled by ValidAssistType; a
				// missing key throws KeyNotFoundException.
				inst.AssistType = (AssistType)dicAssistType[mainDataItem.AssistType];

				try
				{
					// Each record commits in its own transaction, so a failure affects only this
					// group and the loop continues.
					using (var transactionScope = DbAccesserFactory.TransactionScope(ItemEntityDataProvider.ConnectionStringName))
					{
						RepositoryFactory.Save(inst);
						transactionScope.Complete();
					}
				}
				catch (Exception ex)
				{
					// Uses the inner message when one exists, otherwise the outer one.
					var msgErr = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
					mainDataItem.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, msgErr);
				}
			}
		}
	}
}
