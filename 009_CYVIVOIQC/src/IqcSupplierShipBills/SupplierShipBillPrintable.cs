/*
 * Defines the print data for supplier ship bills, one class for the supplier view and one for the
 * receiver view. GetPropertys lists the column names for a header or detail type, and
 * ConverterData appends the matching values to the base string, joined by Separator. The two
 * methods have to add columns in the same order, or names and values will not line up. For detail
 * lines, the first five test values each get their own column, and any further values are joined
 * into one last column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcSupplierShipBills
{


	/// <summary>
	/// 供应商出货检验单
	/// </summary>
	[DisplayName("供应商出货检验单（供应商）")]
	class SupplierShipBillPrintable : BillPrintable<SupplierShipBill>
	{
		//重写方法
		public override IEnumerable<string> GetPropertys(Type type = null)
		{
			// Starts from the base columns and then changes them by type. A type that matches
			// neither branch gets the base list unchanged.
			var list = base.GetPropertys(type).ToList();
			if (type == typeof(SupplierShipBill))
			{
				list.Add("SupplierName");
				list.Add("ItemCode");
				list.Add("ItemName");
				list.Add("ItemDescription");
				list.Add("Inspector");
				list.Add("SupplierCode");
				// The raw InspectionResult column is taken out and its localized text is added as
				// the last header column. ConverterData appends it last to match.
				list.Remove("InspectionResult");
				list.Add("InspectionResultDisplay");
			}

			// Detail columns are the result text, the sampling plan code, Value1 to Value5 for the
			// first five values, and Valuen for all values after them.
			if (type == typeof(SupplierShipBillDetail))
			{
				list.Remove("InspectionResult");
				list.Add("InspectionResultDisplay");
				list.Add("SamplingPlan");
				list.Add("Value1");
				list.Add("Value2");
				list.Add("Value3");
				list.Add("Value4");
				list.Add("Value5");
				list.Add("Valuen");
			}
			return list;
		}

		public override string ConverterData(object data)
		{
			// Everything below appends to the base string, so the extra columns always come after
			// the base columns.
			var str = base.ConverterData(data); //获取基类字符串，通常我们应该尽量在通用实体的派生类中用StringBuilder去遍历属性
			StringBuilder sb = new StringBuilder(str);

			var supplierShipBill = data as SupplierShipBill; //开始遍历子代属性
			if (supplierShipBill != null)
			{
				// Pass prints as "合格" and any other result as "不合格". The null check below leaves
				// the field empty when there is no result.
				var InspectionResultDisplay = supplierShipBill.InspectionResult == InspectionResult.Pass ? "合格".L10N() : "不合格".L10N();
				sb.Append(supplierShipBill.Supplier?.Name + Separator);
				sb.Append(supplierShipBill.Item?.Code + Separator);
				sb.Append(supplierShipBill.Item?.Name + Separator);
				sb.Append(supplierShipBill.Item?.Description + Separator);
				sb.Append(supplierShipBill.Inspector?.Name + Separator);
				sb.Append(supplierShipBill.Supplier?.Code + Separator);
				// Null-conditional access means a missing supplier, item or inspector gives an
				// empty field, but the Separator is still added, so the columns stay in place.
				sb.Append((supplierShipBill.InspectionResult == null ? null : InspectionResultDisplay) + Separator); //此处添加为null判断，防止出现空指针问题
			}

			var instockInspectionBillEntry = data as SupplierShipBillDetail;
			if (instockInspectionBillEntry != null)
			{
				//遍历体属性，将属性用Separator隔开，并添加到StringBuilder
				var InspectionResultDisplay = instockInspectionBillEntry.InspectionResult == InspectionResult.Pass ? "合格".L10N() : "不合格".L10N();
				// For detail lines the result text is the first extra field, in the same order as
				// GetPropertys.
				sb.Append((instockInspectionBillEntry.InspectionResult == null ? null : InspectionResultDisplay) + Separator);
				//遍历Value值，将值加入对应values数组
				
				if ( instockInspectionBillEntry.CheckTag== CYVIVO.Defects.InspectionItems.CheckTag.Required)
					sb.Append(instockInspectionBillEntry.SamplingStep?.SamplingPlan?.Code + Separator);
				   else
					sb.Append(instockInspectionBillEntry.SamplingStep?.SamplingPlan?.Code);

				StringBuilder value = new StringBuilder();
				// When ValueList is null the comparison is false, so the loop does not run and no
				// value fields are written.
				for (int i = 0; i < instockInspectionBillEntry.ValueList?.Count; i++)
				{
					// Indexes 0 to 4 fill Value1 to Value5, each followed by Separator.
					if (i < 5)
					{
						sb.Append(instockInspectionBillEntry.ValueList[i].CheckValue.ToString() + Separator);
					}
					else
					{
						// From the sixth value on, non-null values are joined with ";". Null
						// values add nothing. For example, seven values v0 to v6 give v0 to v4 as
						// separate fields and "v5;v6;" as the Valuen field.
						if (instockInspectionBillEntry.ValueList[i].CheckValue != null)
						{
							value.Append(instockInspectionBillEntry.ValueList[i].CheckValue.ToString() + ";");
						}
						else
						{
							value.Append(instockInspectionBillEntry.ValueList[i].CheckValue);
						}
					}
					// The joined tail is appended once, on the last pass. With five or fewer
					// values it is empty, so nothing is added.
					if (i == instockInspectionBillEntry.ValueList.Count - 1) //判断是否为最后，如果为最后，添加数字串末尾进对应数组
					{
						sb.Append(value);
					}
				}
			}

			// After the is check the cast cannot be null, so a SupplierShipValue falls through and
			// returns the base string.
			if(data is SupplierShipValue)
            {
				var supValue = data as SupplierShipValue;
				if (supValue == null) return null;

            }
			
			return sb.ToString(); //将StringBuilder转换为字符串
		}
	}


	/// <summary>
	/// 供应商出货检验单
	/// </summary>
	[DisplayName("供应商出货检验单（接收方）")]
	class ReceiverSupShipBillPrintable : BillPrintable<ReceiverSupShipBill>
    {
		//重写方法
		public override IEnumerable<string> GetPropertys(Type type = null)
		{
			var list = base.GetPropertys(type).ToList();
			// The receiver header has no result-text column, so InspectionResult stays as the base
			// class lists it.
			if (type == typeof(ReceiverSupShipBill))
			{
				list.Add("SupplierName");
				list.Add("ItemCode");
				list.Add("ItemName");
				list.Add("ItemDescription");
				list.Add("Inspector");
				list.Add("SupplierCode");
			}

			// The receiver detail columns match the supplier detail columns except that there is
			// no result text.
			if (type == typeof(ReceiverSupShipBillDetail))
			{
				list.Add("SamplingPlan");
				list.Add("Value1");
				list.Add("Value2");
				list.Add("Value3");
				list.Add("Value4");
				list.Add("Value5");
				list.Add("Valuen");
			}
			return list;
		}

		public override string ConverterData(object data)
		{
			var str = base.ConverterData(data); //获取基类字符串，通常我们应该尽量在通用实体的派生类中用StringBuilder去遍历属性
			StringBuilder sb = new StringBuilder(str);


			// The six header fields are appended in the order that GetPropertys adds them. Missing
			// references give empty fields.
			if (data is ReceiverSupShipBill)
			{
				var supplierShipBill = data as ReceiverSupShipBill;
				if (supplierShipBill != null)
				{
					sb.Append(supplierShipBill.Supplier?.Name + Separator);
					sb.Append(supplierShipBill.Item?.Code + Separator);
					sb.Append(supplierShipBill.Item?.Name + Separator);
					sb.Append(supplierShipBill.Item?.Description + Separator);
					sb.Append(supplierShipBill.Inspector?.Name + Separator);
					sb.Append(supplierShipBill.Supplier?.Code + Separator);
				}
			}

			// The test accepts any SupplierShipBillDetail instance. The body follows the same
			// sampling-plan and value layout as the supplier version.
			if(data is SupplierShipBillDetail)
            {
                var instockInspectionBillEntry = data as SupplierShipBillDetail;
                if (instockInspectionBillEntry != null)
                {  //遍历体属性，将属性用Separator隔开，并添加到StringBuilder
                   
                    //遍历Value值，将值加入对应values数组
                    if (instockInspectionBillEntry.CheckTag == CYVIVO.Defects.InspectionItems.CheckTag.Required)
                        sb.Append(instockInspectionBillEntry.SamplingStep?.SamplingPlan?.Code + Separator);
                    else
                        sb.Append(instockInspectionBillEntry.SamplingStep?.SamplingPlan?.Code);



                    // The joined tail for values after the fifth is built here, as in the supplier
                    // class.
                    StringBuilder value = new StringBuilder();
                    for (int i = 0; i < instockInspectionBillEntry.ValueList?.Count; i++)
                    {
                        if (i < 5)
                        {
                            sb.Append(instockInspectionBillEntry.ValueList[i].CheckValue.ToString() + Separator);
                        }
                        else
                        {
                            if (instockInspectionBillEntry.ValueList[i].CheckValue != null)
                            {
                                value.Append(instockInspectionBillEntry.ValueList[i].CheckValue.ToString() + ";");
                            }
                            else
                            {
                                value.Append(instockInspectionBillEntry.ValueList[i].CheckValue);
                            }
                        }
                        if (i == instockInspectionBillEntry.ValueList.Count - 1) //判断是否为最后，如果为最后，添加数字串末尾进对应数组
                        {
                            sb.Append(value);
                        }
                    }
                }
            }

            if (data is SupplierShipValue)
            {
                var supValue = data as SupplierShipValue;
                if (supValue == null) return null;

            }

            // Returns the base string with the extra fields added, or the base string alone for
            // types that no branch handles.
            return sb.ToString(); //将StringBuilder转换为字符串
		}
	}
}
