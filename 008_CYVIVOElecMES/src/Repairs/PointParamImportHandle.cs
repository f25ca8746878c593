/*
 * Imports point repair parameters from spreadsheet rows whose four columns are product code,
 * customer code, point and maximum repair count. A caller first builds the header checks with
 * CreaetColumnValid, then passes the rows to ProcessBusinessDataHandle. For each row it looks up
 * the product and customer ids by code, asks ProductRepairController for the matching product
 * repair parameter id, and saves a new PointRepairParam. A failed save appends its error to that
 * row's message column, and the loop goes on to the next row.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.Elec.MES.Repairs
{

	/// <summary>
	/// 点位维修参数导入
	/// </summary>
	[Service(FallbackType = typeof(PointParamImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
	public class PointParamImportHandle : IBusinessImport
	{

		/// <summary>
		/// 定义表头名称的属性
		/// </summary>
		private List<string> columnNameList = new List<string>() { "产品编码", "客户编码", "点位", "最大维修次数" };

		/// <summary>
		/// 获取或设置表头名称
		/// </summary>
		public List<string> ColumnNameList
		{
			get { return columnNameList; }
			set { columnNameList = value; }
		}
		/// <summary>
		/// 表头格式
		/// </summary>
		public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

		/// <summary>
		/// 创建表头验证列表
		/// </summary>
		/// <returns></returns>
		public IBusinessImport CreaetColumnValid()
		{
			// Keys are taken from columnNameList by position, so a ColumnNameList with fewer than
			// four entries makes this throw. The first three columns are strings, and the fourth
			// is an integer whose second ValidColumn flag is false.
			this.ColumnValidList = new Dictionary<string, ValidColumn>();
			this.ColumnValidList.Add(this.columnNameList[0], new ValidColumn(ImportDataType.String, true, true));
			this.ColumnValidList.Add(this.columnNameList[1], new ValidColumn(ImportDataType.String, true, true));
			this.ColumnValidList.Add(this.columnNameList[2], new ValidColumn(ImportDataType.String, true, true));
			this.ColumnValidList.Add(this.columnNameList[3], new ValidColumn(ImportDataType.Int, false, true));
			return this;
		}

		/// <summary>
		/// 释放资源
		/// </summary>
		public void Dispose()
		{
		}
		/// <summary>
		/// 对行数据处理
		/// </summary>
		/// <param name="drs"></param>
		/// <returns></returns>
		public void ProcessBusinessDataHandle(DataRow[] drs)
		{
			if (drs == null || !drs.Any())
			{
				return;
			}
			// If any row already has text in the message column, the whole batch returns without
			// saving any row.
			if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
			{
				return;
			}
			if (drs.Length == 0) return;
			// Fields are read by column index 0 to 3, not by header name, and the repair count is
			// read as a string and converted below.
			var mainDatas = drs.Select(g => new { ProductCode = g.Field<string>(0), CustomerCode = g.Field<string>(1), Point = g.Field<string>(2), MaxRepairQty = g.Field<string>(3), DetailInfo = g });
			var productCodes = mainDatas.Select(p => p.ProductCode).ToList();
			var items = AppRuntime.Service.Resolve<ItemController>().GetItems(productCodes, null);
			var customerCodes = mainDatas.Select(p => p.CustomerCode).Distinct().ToList();
			var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(customerCodes, null);
			foreach (var mainDataItem in mainDatas)
			{
				var model = new PointRepairParam();
				model.Point = mainDataItem.Point;
				// This runs outside the try block, so an exception from the conversion leaves the
				// method instead of being written to the row.
				model.MaxRepairQty = Convert.ToInt32(mainDataItem.MaxRepairQty);
				var productId = items.FirstOrDefault(p => p.Code == mainDataItem.ProductCode)?.Id;
				var customerId = customers.FirstOrDefault(p => p.Code == mainDataItem.CustomerCode)?.Id;
				// productId or customerId stays null when no item or customer has that code, and
				// that null is passed on to GetParamId.
				var parmaId = AppRuntime.Service.Resolve<ProductRepairController>().GetParamId(productId, customerId);
				try
				{
					// When no parameter matches, parmaId is null and .Value throws inside the try,
					// so the error text lands in this row's message column.
					model.RepairParamId = parmaId.Value;
					RepositoryFactory.Save(model);
				}
				catch (Exception ex)
				{
					var message = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException?.Message ?? ex.Message);
					mainDataItem.DetailInfo[ImportDataHandle.MessageColumnName] += message;
					continue;
				}
			}
		}

	}
}
