/*
 * Imports spreadsheet rows into product lot records: each row names a work order, a silk
 * production note, a product, a stock lot, a production lot and a year, plus an optional sequence
 * number, host direction, colour master, inspection type and inspection number. CreaetColumnValid
 * registers per-column checks; three of them look up the work order, the note and the product and
 * store what they find in per-instance dictionaries. ProcessBusinessDataHandle then reads every
 * row by column position and reuses those dictionaries before querying again. It updates or
 * creates one ProductLot per row, and any exception on a row is appended to that row's message
 * column before the next row starts. ValidEnum and GetZennotiaEnumLabel build label-to-enum tables
 * for InspectionType and HostDirection the first time each is needed, and keep them in this
 * instance's fields.
 */
using CSRedis;
using CYVIVO;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.WorkOrders;
using WorkOrderController = CYVIVO.MES.WorkOrders.WorkOrderController;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Reflection;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace CYVIVO.MES.ProductionNotes.ProductLots
{
	/// <summary>
	/// Registered with a transient lifestyle, so the lookup caches below belong to the instance
	/// that was resolved and are not kept in static state.
	/// </summary>
	[Service(FallbackType = typeof(ImportProductLotHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
	public class ImportProductLotHandle : IDisposable, IBusinessImport
	{
		public static readonly string ImportSuccess = "_importSuccess";

		/// <summary>
		/// The order of this list is the column order that ColIndex relies on: "工单号" is index 0 and
		/// "检验单号" is index 10, so the imported table's columns must come in this same order.
		/// </summary>
		private List<string> columnNameList = new List<string>() { "工单号", "通知单号", "产品编码", "库存批次", "生产批次", "年度", "流水号", "主机方向", "色母号", "检验类型", "检验单号" };

		/// <summary>
		/// 表头对应列名
		/// </summary>
		public List<string> ColumnNameList
		{
			get { return this.columnNameList; }
			// Replacing the list changes every index ColIndex returns, so a new list must still
			// contain all eleven names that ProcessBusinessDataHandle reads.
			set { this.columnNameList = value; }
		}

		// 缓存查询过的工单、通知单
		private readonly Dictionary<string, CYVIVO.Core.WorkOrders.WorkOrder> _workOrderNoDict = new Dictionary<string, WorkOrder>();

		/// <summary>
		/// These caches are filled by the Validate* methods during column validation and read again
		/// in ProcessBusinessDataHandle, so a number checked once is not queried a second time for
		/// later rows. Only non-null records are ever added.
		/// </summary>
		private readonly Dictionary<string, ProductionNote> _noteNoDict = new Dictionary<string, ProductionNote>();
		private readonly Dictionary<string, CYVIVO.Items.Item> _productCodeDict = new Dictionary<string, CYVIVO.Items.Item>();

		/// <summary>
		/// Starts empty and is filled by ValidEnum the first time an inspection type cell is read;
		/// later rows reuse the same table.
		/// </summary>
		private Dictionary<string, System.Enum> dicInspectionType { get; set; } = new Dictionary<string, System.Enum>();

		private Dictionary<string, System.Enum> dicHostDirection { get; set; } = new Dictionary<string, System.Enum>();

		public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
		/// <summary>
		/// The first three columns get a validator delegate that queries the database and fills the
		/// matching cache. The remaining columns are only type-checked as strings.
		/// </summary>
		public IBusinessImport CreaetColumnValid()
		{
			this.ColumnValidList = new Dictionary<string, ValidColumn>
			{

				{ "工单号", new ValidColumn(ImportDataType.String, true, new Validation(this.ValidateWorkOrderNo),true) },
				{ "通知单号", new ValidColumn(ImportDataType.String,true, new Validation(this.ValidateNoteNo),true) },
				{ "产品编码", new ValidColumn(ImportDataType.String,true,new Validation(this.ValidateProductCode),true) },
				{ "库存批次", new ValidColumn(ImportDataType.String,true,true) },
				{ "生产批次", new ValidColumn(ImportDataType.String,true,true) },
				{ "年度", new ValidColumn(ImportDataType.String,true,true) },
				{ "流水号", new ValidColumn(ImportDataType.String,true,true) },
				{ "主机方向", new ValidColumn(ImportDataType.String,false,true) },
				{ "色母号", new ValidColumn(ImportDataType.String,false,true) },
				{ "检验类型", new ValidColumn(ImportDataType.String,false,true) },
				{ "检验单号", new ValidColumn(ImportDataType.String,false,true) },
			};
			return this;
		}

		/// <summary>
		/// Clears the product cache only; the work order and note caches are left as they are.
		/// </summary>
		public void Dispose()
		{
			this._productCodeDict.Clear();
		}

		/// <summary>
		/// Only drs[0] is used, to reach its table, and every row of that table is processed, not
		/// just the rows passed in.
		/// </summary>
		public void ProcessBusinessDataHandle(DataRow[] drs)
		{
			if (drs == null || !drs.Any())
				return;
			// Each iteration has its own try, so a bad row records its message through SetRowError
			// and the loop carries on with the next row.
			DataRow[] dataRows = drs[0].Table.AsEnumerable().ToArray();
			for (int i = 0; i < dataRows.Length; i++)
			{
				try
				{
					var row = dataRows[i];

					// 工单
					CYVIVO.Core.WorkOrders.WorkOrder wo = null;
					var workOrderNo = row.Field<string>(this.ColIndex("工单号"))?.Trim();
					if (workOrderNo.IsNullOrEmpty())
						throw new ValidationException(System.StringExtension.L10N("工单号为空"));
					// A hit here is usually a record the column validator already fetched, so no
					// second query is made for it.
					if (this._workOrderNoDict.ContainsKey(workOrderNo))
					{
						wo = this._workOrderNoDict[workOrderNo];
						if (wo == null)
							throw new ValidationException(System.StringExtension.L10nFormat("系统中不存在工单号[{0}]", workOrderNo));
					}
					else
					{
						wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(workOrderNo);
						if (wo == null)
							throw new ValidationException(System.StringExtension.L10nFormat("系统中不存在工单号[{0}]", workOrderNo));

						this._workOrderNoDict.Add(workOrderNo, wo);
					}

					// 草丝生产通知单
					ProductionNote productionNote = null;
					var noteNo = row.Field<string>(this.ColIndex("通知单号"))?.Trim();
					if (noteNo.IsNullOrEmpty())
						throw new ValidationException(System.StringExtension.L10N("通知单号为空"));

					if (this._noteNoDict.ContainsKey(noteNo))
					{
						productionNote = this._noteNoDict[noteNo];
						if (productionNote == null)
							throw new ValidationException(System.StringExtension.L10nFormat("系统中不存在草丝通知单号[{0}]", noteNo));
					}
					else
					{
						// The note is looked up as a silk note only, so a number that belongs to
						// another note type is reported as missing.
						productionNote = AppRuntime.Service.Resolve<ProductionNoteController>()
							.GetProductionNoteByNo(noteNo, ProdNoteType.Silk);
						if (productionNote == null)
						{
							throw new ValidationException(
								System.StringExtension.L10nFormat("系统中不存在草丝生产通知单号[{0}]", noteNo));
						}

						this._noteNoDict.Add(noteNo, productionNote);
					}

					// 产品
					CYVIVO.Items.Item product = null;
					var productCode = row.Field<string>(this.ColIndex("产品编码"))?.Trim();
					if (productCode.IsNullOrEmpty())
						throw new ValidationException(System.StringExtension.L10N("产品编码为空"));
					if (this._productCodeDict.ContainsKey(productCode))
					{
						product = this._productCodeDict[productCode];
						if (product == null)
							throw new ValidationException(System.StringExtension.L10nFormat("系统中不存在产品编码[{0}]", productCode));
					}
					else
					{
						product = AppRuntime.Service.Resolve<ItemController>().GetItem(productCode);
						if (product == null)
						{
							throw new ValidationException(
								System.StringExtension.L10nFormat("系统中不存在产品编码[{0}]", productCode));
						}

						this._productCodeDict.Add(productCode, product);
					}

					var onhandLotName = row.Field<string>(this.ColIndex("库存批次"))?.Trim();
					var lot = row.Field<string>(this.ColIndex("生产批次"))?.Trim();
					var year = row.Field<string>(this.ColIndex("年度"))?.Trim();
					var seqNo = row.Field<string>(this.ColIndex("流水号"))?.Trim();
					var hostDirection = row.Field<string>(this.ColIndex("主机方向"))?.Trim();
					var colorMother = row.Field<string>(this.ColIndex("色母号"))?.Trim();
					var inspectionTypeField = row.Field<string>(this.ColIndex("检验类型"))?.Trim();
					var sourceNo = row.Field<string>(this.ColIndex("检验单号"))?.Trim();

					// The year must parse as an int; "2025" gives 2025, while a non-numeric text
					// fails the row. The initial value is always overwritten by TryParse.
					if (year.IsNullOrEmpty())
						throw new ValidationException(System.StringExtension.L10N("【年度】不能为空"));

					int yearValue = 2024;
					if (!int.TryParse(year, out yearValue))
						throw new ValidationException(System.StringExtension.L10N("【年度】年度应该为正整数"));

					if(wo==null)
						throw new ValidationException(System.StringExtension.L10N("找不到工单"));

					if (onhandLotName.IsNullOrEmpty())
						throw new ValidationException(System.StringExtension.L10N("库存批次不能为空"));
					if (lot.IsNullOrEmpty())
						throw new ValidationException(System.StringExtension.L10N("生产批次不能为空"));
					// The note is loaded again by Id to get IsSampleOrderNew and PrimaryName for
					// the sample-order rule below.
					var productionNoteInfo = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNote(productionNote.Id);
					// For a sample note whose primary process is CIGARETTE_ROD_PREPARATION or
					// HOT_WIRE_CUTTER, the production lot must start with "Y". For example, "Y001"
					// passes and "B001" fails the row, and the message names the process by its
					// label.
					if(productionNoteInfo?.IsSampleOrderNew==YesNo.YES && !lot.StartsWith("Y") && (productionNoteInfo.PrimaryName==ProcessNameEnum.CIGARETTE_ROD_PREPARATION || productionNoteInfo.PrimaryName == ProcessNameEnum.HOT_WIRE_CUTTER))
					{
						throw new ValidationException(System.StringExtension.L10nFormat("{0}工序且为样品订单，生产批次必须是Y开头",productionNoteInfo.PrimaryName.ToLabel()));
					}
					// A lot is matched by work order, stock lot, production lot and year together.
					// If it is found, the existing record is updated in place; otherwise a new one
					// is created with the same fields.
					var productLot = AppRuntime.Service.Resolve<ProductLotController>().GetProductLot(wo.Id, onhandLotName, lot, yearValue);
					if (productLot == null)
						productLot = new ProductLot();
					// These fields are overwritten on every import, so an empty colour master or
					// inspection number cell clears the stored value.
					productLot.WorkOrderId = wo.Id;
					productLot.ProductionNoteId = productionNote.Id;
					productLot.ProductId = product.Id;
					productLot.ColorMother = colorMother;
					productLot.FirstCode = null;//不是所有物料都有箱码，清空，防止赋值影响正确性
					productLot.Lot = lot;
					productLot.OnhandLot = onhandLotName;
					productLot.Year = yearValue;
					productLot.SourceNo = sourceNo;
					// Inspection type is only changed when the cell has text; a blank cell keeps
					// the value the existing lot already had.
					if (!inspectionTypeField.IsNullOrEmpty())
					{
						// An unknown inspection type fails the row with the list of accepted labels.
						if (!ValidEnum<InspectionType>(this.dicInspectionType, inspectionTypeField, out string tip))
							throw new ValidationException(tip);

						// After ValidEnum returns true, the label is known to be in the table, so
						// this lookup succeeds.
						if (dicInspectionType != null && dicInspectionType.ContainsKey(inspectionTypeField))
						{
							productLot.InspectionType = (InspectionType)this.dicInspectionType[inspectionTypeField];
						}
					}
					if (!hostDirection.IsNullOrEmpty())
					{
						// As with inspection type, an unrecognised direction fails the row.
						if (!ValidEnum<HostDirection>(this.dicHostDirection, hostDirection, out string tip))
							throw new ValidationException(tip);

						if (dicHostDirection != null && dicHostDirection.ContainsKey(hostDirection))
						{
							productLot.HostDirection = (HostDirection)this.dicHostDirection[hostDirection];
						}
					}

					// SeqNo is set only when the cell parses as an int, for example "12" gives 12.
					// A blank or non-numeric cell leaves the existing sequence number unchanged.
					int seq = 1;
					if (!seqNo.IsNullOrEmpty() && int.TryParse(seqNo, out seq))
					{
						productLot.SeqNo = seq;
					}

					// Each row is saved on its own, so rows saved earlier stay saved even when a
					// later row fails.
					RepositoryFactory.Save(productLot);
				}
				catch (Exception exc)
				{
					this.SetRowError(dataRows, i, exc);
				}
			}
		}

		 /// <summary>
        /// 获取Enum的Label标签中文名
        /// </summary>
        /// <param name="enumObj">枚举类型对象</param>
        /// <param name="category">用于分类</param>
        /// <returns>key是Label的Name中文名</returns>
        public static Dictionary<string, System.Enum> GetZennotiaEnumLabel(Type enumObj, string category)
        {
            // Builds a map from each enum member's Label text to the member. For example, with
            // members A and B both labelled "甲" and member C with no label, the result is {"甲":
            // A}.
            Dictionary<string, System.Enum> checkTagRange = new Dictionary<string, System.Enum>();
            foreach (System.Enum item in System.Enum.GetValues(enumObj))
            {
                // Members with no field of their own name are skipped.
                var fi = item.GetType().GetField(item.ToString());
                if (fi == null)
                {
                    continue;
                }
                else
                {
                    // A non-empty category keeps only fields whose CategoryAttribute matches it
                    // exactly; fields with no CategoryAttribute are dropped. An empty category
                    // keeps every field.
                    if (!string.IsNullOrEmpty(category))
                    {
                        var res = false;
                        var attribute = fi.GetSingleAttribute<System.ComponentModel.CategoryAttribute>();
                        if (attribute != null)
                        {
                            res = attribute.Category == category;
                        }

                        if (!res)
                        {
                            continue;
                        }
                    }

                    //通过反射取值
                    var attr = fi.GetSingleAttribute<CYVIVO.ObjectModel.LabelAttribute>();
                    // Members without a LabelAttribute are left out, so their values can never be
                    // chosen on import.
                    if (attr != null)
                    {
                        //存在中文说明 有些时候会存在重复的key 这里暂时只能选第一那个 建议尽量规避这种情况出现
                        if (!checkTagRange.ContainsKey(attr.Label))
                        {
                            checkTagRange.Add(attr.Label, item);
                        }
                    }   
                }
            }
            return checkTagRange;
        }

        /// <summary>
        /// 基于枚举的数据验证
        /// </summary>
        /// <typeparam name="T">枚举类型</typeparam>
        /// <param name="checkTagRange"></param>
        /// <param name="context">上下文数据，需要检查的数据</param>
        /// <param name="messageTip">可以传出错误信息提示语</param>
        /// <returns></returns>
        public static bool ValidEnum<T>(Dictionary<string, System.Enum> checkTagRange, string context, out string messageTip)
        {
            bool isValid = true;
            // The dictionary passed in is filled in place, which is how the instance fields
            // dicInspectionType and dicHostDirection keep the table between rows. A table that is
            // already filled is used as it is and never rebuilt.
            if (!checkTagRange.Any())//这个方法中传入了外部变量如果不为空的话 会对外部变量造成影响
            {
                //未赋值则赋值默认值
                var defalutCheckTagRange = GetZennotiaEnumLabel(typeof(T), string.Empty);
                if (defalutCheckTagRange.Any())
                {
                    defalutCheckTagRange.ForEach(item =>
                    {
                        checkTagRange.Add(item.Key, item.Value);
                    });
                }

            }
            // messageTip is empty on success and holds the list of allowed labels on failure.
            messageTip = string.Empty;
            // This is reached only if T has no labelled members. It throws instead of returning
            // false, so the calling row records this message instead of a list of choices.
            if (checkTagRange.Count == 0)
            {
                throw new ValidationException(System.StringExtension.L10nFormat("验证枚举是否有效时，{0}为空", nameof(checkTagRange)));
            }
            // The lookup is exact and uses the dictionary's default comparer. With labels 甲 and 乙,
            // the cell "丙" fails with the localized "只能选择" followed by "甲、乙".
            if (!checkTagRange.ContainsKey(context))
            {
                messageTip = System.StringExtension.L10N("只能选择") +  string.Join("、", checkTagRange.Keys);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// GetBaseException unwraps nested exceptions, so a ValidationException raised deep inside
        /// a call still shows its own message. Messages are appended, so text already in the row's
        /// message column is kept.
        /// </summary>
        private void SetRowError(DataRow[] rows, int rowNum, Exception exc)
        {
            Exception inner = exc.GetBaseException();
            if (inner is ValidationException)
                rows[rowNum][ImportDataHandle.MessageColumnName] += (inner as CYVIVO.Domain.Validation.ValidationException).Message;
            else
                rows[rowNum][ImportDataHandle.MessageColumnName] += (exc.Message);
        }

        /// <summary>
        /// Returns -1 for a name that is not in the list; the row read that uses it then throws,
        /// and that error is recorded on the row.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return this.columnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// The row argument is unused. A cached number passes without a query, and a new number is
        /// cached only when it is found.
        /// </summary>
        private bool ValidateWorkOrderNo(object obj, out string messageTip, DataRow row)
        {
            bool isValid = true;
            messageTip = string.Empty;
            var workOrderNo = obj?.ToString()?.Trim();
            if (workOrderNo.IsNullOrEmpty())
            {
                messageTip = System.StringExtension.L10N("工单号为空");
                return false;
            }

            if (!this._workOrderNoDict.ContainsKey(workOrderNo))
            {
                var wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(workOrderNo);
                if (wo == null)
                {
                    messageTip = System.StringExtension.L10nFormat("系统中不存在工单号[{0}]", workOrderNo);
                    return false;
                }

                this._workOrderNoDict.Add(workOrderNo, wo);
            }

            return isValid;
        }

        /// <summary>
        /// Works like ValidateWorkOrderNo, but only silk production notes are accepted.
        /// </summary>
        private bool ValidateNoteNo(object obj, out string messageTip, DataRow row)
        {
            bool isValid = true;
            messageTip = string.Empty;
            var noteNo = obj?.ToString()?.Trim();
            if (noteNo.IsNullOrEmpty())
            {
                messageTip = System.StringExtension.L10N("通知单号为空");
                return false;
            }

            if (!this._noteNoDict.ContainsKey(noteNo))
            {
                var productionNote = AppRuntime.Service.Resolve<ProductionNoteController>()
                    .GetProductionNoteByNo(noteNo, ProdNoteType.Silk);
                if (productionNote == null)
                {
                    messageTip = System.StringExtension.L10nFormat("系统中不存在草丝生产通知单号[{0}]", noteNo);
                    return false;
                }

                this._noteNoDict.Add(noteNo, productionNote);
            }
            return isValid;
        }

        /// <summary>
        /// Works like ValidateWorkOrderNo, but for item codes. Its cache is the one Dispose clears.
        /// </summary>
        private bool ValidateProductCode(object obj, out string messageTip, DataRow row)
        {
            bool isValid = true;
            messageTip = string.Empty;
            var productCode = obj?.ToString()?.Trim();
            if (productCode.IsNullOrEmpty())
            {
                messageTip = System.StringExtension.L10N("产品编码为空");
                return false;
            }

            if (!this._productCodeDict.ContainsKey(productCode))
            {
                var product = AppRuntime.Service.Resolve<ItemController>().GetItem(productCode);
                if (product == null)
                {
                    messageTip = System.StringExtension.L10nFormat("系统中不存在产品编码[{0}]", productCode);
                    return false;
                }

                this._productCodeDict.Add(productCode,product);
            }
            return isValid;
        }
	}
}
