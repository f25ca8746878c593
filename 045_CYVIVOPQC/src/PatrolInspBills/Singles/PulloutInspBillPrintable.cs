/*
 * Label print definition for PatrolInspBill that extends LabelPrintable with fifteen
 * pullout-related columns. GetPropertys appends the column names only when asked for the
 * PatrolInspBill type. ConverterData appends the matching values in the same order, each followed
 * by Separator, so names and values line up by position. GetSimpleDatas supplies one blank bill
 * when the base returns nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Items;
using CYVIVO.Warehouses.Warehouses;

namespace CYVIVO.PQC.PatrolInspBills.Singles
{
    [Serializable]
    [DisplayName("巡检单拔脱力标签打印")]
    public class PulloutInspBillPrintable : LabelPrintable<PatrolInspBill>
    {
        public override char Separator
        {
            get
            {
                // ConverterData ends every appended value with this character, so a value that
                // contains it would shift all later fields when the text is split.
                return '▒';
            }
        }

        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var properties = base.GetPropertys(type).ToList();

            if (type == typeof(PatrolInspBill))
            {
                properties.Add("合同号");
                properties.Add("产品名称");
                properties.Add("客户名称");
                properties.Add("卷号/箱号");
                properties.Add("背胶线");
                properties.Add("班次");
                properties.Add("行距");
                properties.Add("织距");
                properties.Add("底背组合");
                properties.Add("取样位置");
                properties.Add("干胶量");
                properties.Add("通知单号");
                properties.Add("平均值");
                properties.Add("判定");
                properties.Add("检验员");
            }

            return properties;
        }

        public override string ConverterData(object data)
        {
            string result = base.ConverterData(data);

            if (data is PatrolInspBill)
            {
                var bill = data as PatrolInspBill;

                if (bill != null)
                {
                    // A null anywhere in these ?. chains yields null, and concatenating null adds
                    // an empty string. A missing production note, item or line therefore leaves an
                    // empty field while its separator is still written.
                    result += bill.ProductionNote?.ContractNo + Separator;
                    result += ((Item)bill.Item)?.Name + Separator;
                    result += bill.ProductionNote?.CustShortName + Separator;
                    result += bill.VolumeNoSortie + Separator.ToString();
                    result += bill.Line?.Name + Separator;
                    result += bill.Shift.ToLabel() + Separator;
                    result += bill.Item?.Gauge + Separator.ToString();
                    result += bill.Item?.StitchRate + Separator.ToString();
                    result += bill.Item?.BaseCloth + Separator.ToString();
                    result += bill.SampleLocation + Separator;
                    // Calling ToString on the separator keeps this line a string concatenation; a
                    // nullable decimal plus a char would otherwise be numeric addition.
                    result += bill.DryGlueQty + Separator.ToString();
                    result += bill.ProductionNote?.No + Separator;
                    result += bill.AvgValue + Separator.ToString();
                    result += bill.SampleResult + Separator.ToString();
                    result += bill.SampleInspector + Separator.ToString();
                }
            }

            return result;
        }

        public override IEnumerable<object> GetSimpleDatas()
        {
            IEnumerable<object> entities = base.GetSimpleDatas();
            // When the base sequence is null or empty, a list holding one new PatrolInspBill is
            // returned, so there is still one object to convert.
            if (entities == null || entities.Count() == 0)
                entities = new EntityList<PatrolInspBill>() { new PatrolInspBill() };
            return entities;
        }
    }
}
