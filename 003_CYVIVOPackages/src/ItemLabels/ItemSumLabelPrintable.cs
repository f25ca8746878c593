/*
 * Prints summary labels: it adds a column named P_CreateDate to the columns the base class lists,
 * appends the matching timestamp to each converted row, and supplies one sample row for template
 * design.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using CYVIVO.CSM;


namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 针对汇总标签的具体打印输出
    /// </summary>
    [Serializable, DisplayName("汇总标签编号打印")]
    public class ItemSumLabelPrintable : LabelPrintable<ItemSumLabel>
    {
        /// <summary>
        /// The timestamp appended in ConverterData is terminated with this character.
        /// </summary>
        public override Char Separator
        { 
            get { return '▒'; }
        }
        //需要显示的属性列表
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var strs = base.GetPropertys(type).ToList();
            // Appended last so it lines up with the timestamp that ConverterData appends last; the
            // two additions must stay in the same position.
            strs.Add("P_CreateDate");

            return strs;
        }

        public override string ConverterData(object data)
        {
            var value = base.ConverterData(data);

            // DateTime.Now at conversion time, not a value read from the entity, formatted as
            // year-month-day and 24-hour time, then closed with the separator.
            value += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + this.Separator;

            return value;
        }

        //样板数据

        public override IEnumerable<object> GetSimpleDatas()
        {
            var result = new EntityList<ItemSumLabel>{
                new ItemSumLabel{ 
                    MachineCode = "DEMO_Mach_01",
                    MachineName = "DEMO_机台_01",
                    ProcessCode = "DEMO_Proc_01",
                    ProcessName = "DEMO_工序_01",
                    WorkOrderNos = "MO001,MO002,MO003",
                    WorkGroupCode = "A",
                    WorkGroupName = "A班",
                    SumQty = 10086,
                    OperatorCode = "DEMO_E_01",
                    OperatorName = "DEMO_员工_01"
                }
            };
            return result;
        }

    }
}
