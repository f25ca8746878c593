/*
 * Imports capacity SAM rows from a table whose columns follow ColumnNameList. CreaetColumnValid
 * attaches per-column validators, and the name validators fill the four dictionaries through
 * ValidCapacitySamDataHelper, keyed by cell text. Those validators must run before
 * ProcessBusinessDataHandle, because the Get methods only read the dictionaries and never query.
 * Each row is then turned into a CapacitySam and saved in its own transaction, with any error
 * written to the row's message column; Dispose clears the caches.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Data.Transaction;
using CYVIVO.Common.ImportHelper;
using CYVIVO.APS;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.AdvancePlan.CapacitySams.ImportCapacitySam
{
	/// <summary>
	/// The transient life style gives each resolution a new handler, so the caches below belong to
	/// a single import.
	/// </summary>
	[Service(FallbackType =typeof(ImportCapacitySamHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
	public class ImportCapacitySamHandle : IDisposable,IBusinessImport
	{
		/// <summary>
		/// Order matters: ColIndex returns a name's position in this list and rows are read by that
		/// index, so for example "制程" is column 2.
		/// </summary>
		List<string> columnNameList = new List<string> { "工厂","资源组", "制程","产品机型","工艺定额(单位/秒)","优先级" };
		/// <summary>
		/// Caches filled by the validators and keyed by cell text; the factory and product model
		/// caches hold ids, the other two hold whole entities.
		/// </summary>
		Dictionary<string, double> factoryDic;
		Dictionary<string, ResourceGroup> resourceGroupDic;
		Dictionary<string, ProcessTech> processTechDic;
		Dictionary<string, double> productModelDic;

		public List<string> ColumnNameList
		{
			get
			{
				return columnNameList;
			}
			set
			{
				columnNameList = value;
			}
		}

		public Dictionary<string, ValidColumn> ColumnValidList
		{
			get;
			set;
		}

		public IBusinessImport CreaetColumnValid()
		{
			// Priority has no validator, so only its Int type setting applies; every other column
			// passes its cell through one of the methods below.
			ColumnValidList = new Dictionary<string, ValidColumn>
			{
				{"工厂", new ValidColumn(ImportDataType.Text,true, new Validation(ValidFactory))},
				{"资源组", new ValidColumn(ImportDataType.Text,false, new Validation(ValidResourceGroup))},
				{"制程", new ValidColumn(ImportDataType.Text,true, new Validation(ValidProcessTech))},
				{"产品机型", new ValidColumn(ImportDataType.Text,false, new Validation(ValidProductModel))},
				{"工艺定额(单位/秒)", new ValidColumn(ImportDataType.Double,true, new Validation(ValidSam))},
				{"优先级", new ValidColumn(ImportDataType.Int, false)}
			};
			return this;
		}

		private bool ValidFactory(object obj, out string MessageTip, DataRow dr)
		{
			// The field is passed by ref so the helper can create the dictionary on first use.
			return ValidCapacitySamDataHelper.ValidFactory(ref factoryDic, obj.ToString(), out MessageTip);
		}

		private bool ValidResourceGroup(object obj, out string MessageTip, DataRow dr)
		{
			return ValidCapacitySamDataHelper.ValidResourceGroup(ref resourceGroupDic, obj.ToString(), out MessageTip);
		}
		private bool ValidProcessTech(object obj, out string MessageTip, DataRow dr)
		{
			return ValidCapacitySamDataHelper.ValidProcessTech(ref processTechDic, obj.ToString(), out MessageTip);
		}
		private bool ValidProductModel(object obj, out string MessageTip, DataRow dr)
		{
			return ValidCapacitySamDataHelper.ValidProductModel(ref productModelDic, obj.ToString(), out MessageTip);
		}

		private bool ValidSam(object obj, out string MessageTip, DataRow dr)
		{
			var context = obj.ToString();
			var validResult = true;
			MessageTip = string.Empty;
			// For example "1.5" passes, while "0", "-2" or "abc" fail with the same message.
			if (!decimal.TryParse(context, out decimal result) || result <= 0)
			{
				MessageTip = "必须大于0".L10N();
				validResult = false;
			}
			return validResult;
		}

		/// <summary>
		/// 资源释放
		/// </summary>
		public void Dispose()
		{

			if (factoryDic != null)
			{
				factoryDic.Clear();
				factoryDic = null;
			}
			if (resourceGroupDic != null)
			{
				resourceGroupDic.Clear();
				resourceGroupDic = null;
			}
			if (processTechDic != null)
			{
				processTechDic.Clear();
				processTechDic = null;
			}
			if (productModelDic != null)
			{
				productModelDic.Clear();
				productModelDic = null;
			}
		}

		#region Import Data
		/// <summary>
		/// 处理导入的业务数据
		/// </summary>
		/// <param name="drs"></param>
		public void ProcessBusinessDataHandle(DataRow[] drs)
		{
			foreach (var dataRow in drs)
			{
				// Each row gets its own autonomous transaction, so a failing row does not undo
				// rows already saved.
				using (var ts = DbAccesserFactory.AutonomousTransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
				{
					try
					{
						var item = InitCapacitySam(dataRow);
						RepositoryFactory.Save(item);
					}
					catch (Exception ex)
					{
						// With a direct data connection the outer exception message is used;
						// otherwise the inner exception's message is used when there is one.
						var context = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
						dataRow[ImportDataHandle.MessageColumnName] = dataRow[ImportDataHandle.MessageColumnName]?.ToString() + context;
						// Skipping ts.Complete lets the scope end uncommitted; the error text is
						// appended after any message already on the row.
						continue;
					}
					ts.Complete();
				}
			}
		}

		/// <summary>
		/// 设置数据
		/// </summary>
		/// <param name="dataItem"></param>
		private CapacitySam InitCapacitySam(DataRow dataItem)
		{
			var factoryName = dataItem.Field<string>(ColIndex("工厂"));
			var resourceName = dataItem.Field<string>(ColIndex("资源组"));
			var processTechName = dataItem.Field<string>(ColIndex("制程"));
			var modelName = dataItem.Field<string>(ColIndex("产品机型"));
			var samValue = dataItem.Field<string>(ColIndex("工艺定额(单位/秒)"));
			var priorityValue = dataItem.Field<string>(ColIndex("优先级"));

			// A blank or uncached name comes back as null, so an optional factory, model or
			// resource group is simply left empty.
			var factoryId = GetFactory(factoryName);

			var processTech = GetProcessTech(processTechName);
			var modelId = GetProductModel(modelName);

			var resourceGroup = GetResourceGroup(resourceName);
			// The consistency checks run only when a resource group is given: its process tech
			// type must equal the process tech's, and a given factory must be the group's
			// enterprise.
			if (resourceGroup != null)
			{
				// If the process tech was never cached, processTech is null here; the resulting
				// exception is caught and reported for the row by the caller.
				if (resourceGroup.ProcessTechTypeId != processTech.ProcessTechTypeId)
					throw new ValidationException("资源组和制程工艺数据不匹配".L10N());
				if (factoryId != null && factoryId != resourceGroup.EnterpriseId)
					throw new ValidationException("工厂和资源组数据不匹配".L10N());
			}

			// SAM is set with decimal.Parse on text that ValidSam has already accepted.
			var capacitySam = new CapacitySam()
			{
				FactoryId = factoryId,
				ResourceGroupId = resourceGroup?.Id,
				ProcessTechId = processTech.Id,
				ProductModelId = modelId,
				SAM = decimal.Parse(samValue),
			};
			// Priority is optional: a blank cell leaves the entity's default, while non-integer
			// text throws and is reported for the row.
			if (!string.IsNullOrWhiteSpace(priorityValue))
			{
				capacitySam.Priority = int.Parse(priorityValue);
			}
			return capacitySam;
		}
		#endregion
		#region 为语言包提取
		/// <summary>
		/// 工厂
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private double? GetFactory(string key)
		{
			// Returns null when the cache was never created or the name never passed validation.
			if (factoryDic != null && factoryDic.ContainsKey(key))
				return factoryDic[key];

			return null;
		}
		/// <summary>
		/// 资源组
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private ResourceGroup GetResourceGroup(string key)
		{
			if (resourceGroupDic != null && resourceGroupDic.ContainsKey(key))
				return resourceGroupDic[key];
			return null;
		}
		/// <summary>
		/// 制程
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private ProcessTech GetProcessTech(string key)
		{
			if (processTechDic != null && processTechDic.ContainsKey(key))
				return processTechDic[key];
			return null;
		}
		/// <summary>
		/// 产品机型
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private double? GetProductModel(string key)
		{
			if (productModelDic != null && productModelDic.ContainsKey(key))
				return productModelDic[key];
			return null;
		}

		#endregion

		/// <summary>
		/// Returns -1 for a name that is not in the list.
		/// </summary>
		private int ColIndex(string columnName)
		{
			return columnNameList.IndexOf(columnName);
		}
	}
}
