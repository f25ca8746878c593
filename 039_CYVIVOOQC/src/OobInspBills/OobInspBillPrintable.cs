/*
 * Builds the print layout for outbound inspection bills. GetPropertys lists the column names for a
 * bill or a detail, and ConverterData writes one row of values for the given object. The two
 * methods must stay in step: each name added for a type has to match a value appended in the same
 * position for that type. Detail rows hold the result, the sampling plan code, five single
 * test-value columns and one joined column for all further values.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.QMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// 出货检验打印定义
    /// </summary>
    [DisplayName("出货检验")]
    class OobInspBillPrintable : BillPrintable<OobInspBill>
    {
        /// <summary>
        /// 获取类型属性.
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>属性名称列表</returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base names; the extra names below are appended after them, in the
            // same order as ConverterData appends the values.
            var propertys = base.GetPropertys(type).ToList();

            // Six bill columns follow, and ConverterData appends six matching bill values; the raw
            // result name is swapped for its display form.
            if (type == typeof(OobInspBill))
            {
                propertys.Add("ItemCode");
                propertys.Add("ItemName");
                propertys.Add("CustomerName");
                propertys.Add("InspModeName");
                propertys.Add("InspectorName");
                propertys.Remove(nameof(BillBase.InspectionResult));
                propertys.Add(nameof(BillBase.InspectionResultDisplay));
            }

            // Eight detail columns: result display, sampling plan, Value1 to Value5, and Valuen
            // for every value after the fifth.
            if (type == typeof(OobInspBillDetail))
            {
                propertys.Remove(nameof(BillDetailBase.InspectionResult));
                propertys.Add(nameof(BillDetailBase.InspectionResultDisplay));
                propertys.Add("SamplingPlan");
                propertys.Add("Value1");
                propertys.Add("Value2");
                propertys.Add("Value3");
                propertys.Add("Value4");
                propertys.Add("Value5");
                propertys.Add("Valuen");
            }

            return propertys;
        }

        /// <inheritdoc />
        public override string ConverterData(object data)
        {
            // The base content comes first, and each extra value is appended after it with
            // Separator at its end.
            var content = base.ConverterData(data);
            StringBuilder builder = new StringBuilder(content);

            var bill = data as OobInspBill;
            if (bill != null)
            {
                // Any non-null result other than Pass prints as the failed text.
                string temp = bill.InspectionResult == InspectionResult.Pass ? "合格".L10N() : "不合格".L10N();
                builder.Append(bill.Item?.Code + Separator);
                builder.Append(bill.Item?.Name + Separator);
                builder.Append(bill.Customer?.Name + Separator);
                builder.Append(bill.InspectionMode?.Name + Separator + bill.Inspector?.Name + Separator);
                // A null result gives null + Separator, so the column is left empty but still
                // takes its place.
                builder.Append((bill.InspectionResult == null ? null : temp) + Separator);
            }

            var detail = data as OobInspBillDetail;
            if (detail != null)
            {
                ConverterDataFromOobInspBillDetail(builder, detail);
            }

            if (data is OobInspVal)
            {
                var val = data as OobInspVal;
                if (val == null)
                {
                    return null;
                }

            }
            return builder.ToString();
        }

        private void ConverterDataFromOobInspBillDetail(StringBuilder content, OobInspBillDetail detail)
        {
            // Same result mapping as for the bill: Pass prints the pass text, any other non-null
            // value prints the fail text, and null leaves the column empty.
            string temp = detail.InspectionResult == InspectionResult.Pass ? "合格".L10N() : "不合格".L10N();
            content.Append((detail.InspectionResult == null ? null : temp) + Separator);

            // Every item puts a separator after the sampling plan code, so the plan code keeps
            // its own column before the first test value.
            if (detail.CheckTag == CheckTag.Quantitative)
                content.Append(detail.SamplingStep?.SamplingPlan?.Code + Separator);
            else
                content.Append(detail.SamplingStep?.SamplingPlan?.Code + Separator);

            // Collects values from the sixth onward into the single Valuen column.
            StringBuilder defectValByquan = new StringBuilder();
            // With no test values the loop does not run, so neither value columns nor Valuen are
            // appended; with fewer than five values, fewer columns are written.
            for (int i = 0; i < detail.ValueList.Count; i++)
            {
                if (i < 5)
                {
                    content.Append(detail.ValueList[i].CheckValue + Separator.ToString());
                }
                else
                {
                    if (detail.ValueList[i].CheckValue != null)
                    {
                        // For example, with seven values the first five each take their own column
                        // and values six and seven become "v6;v7;".
                        defectValByquan.Append(detail.ValueList[i].CheckValue + ";");
                    }
                    else
                    {
                        // Only reached when the value is null, so this appends nothing.
                        defectValByquan.Append(detail.ValueList[i].CheckValue);
                    }
                }

                // The joined text is appended once, after the last value, with no separator after
                // it.
                if (i == detail.ValueList.Count - 1)
                {
                    content.Append(defectValByquan);
                }
            }
        }
    }
}
