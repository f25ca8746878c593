/*
 * Builds the delimited text rows used to print customer inspection bills, their detail lines and
 * their measured values. GetPropertys returns the column names for a type and ConverterData
 * returns one row of values, each starting from the base class output and appending its own part.
 * For a bill, the row has three parts in order: the bill's own fields, six standard columns taken
 * from a packing label record and the diameter standard, then three columns per check item from
 * WriteCheckItemResult. Each value is followed by Separator. The bill's header names and the
 * values appended for it line up position by position, so a column added to one method must also
 * be added at the same place in the other.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.OQC.CustomerBills;
using CYVIVO.QMS.DiameterStandards;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.OQC.CustomerBills
{
    /// <summary>
    /// 客户验货单打印
    /// </summary>
    [DisplayName("客户验货单打印")]
    public class CustomerBillPrintable : BillPrintable<CustomerBill>
    {
        /// <summary>
        /// 打印时字段间隔符号
        /// </summary>
        public override char Separator { get => '▒'; }

        /// <summary>
        /// 获取获取属性List
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Base columns come first, matching ConverterData, which also starts from the base
            // output, so the base fields keep their positions ahead of the ones appended here.
            var code = base.GetPropertys(type).ToList();

            // Only an exact type match adds columns, so a derived type or the default null
            // argument gets just the base list.
            if (type == typeof(CustomerBill))
            {
                // These 38 names, up to 单号, match in order the 38 bill fields concatenated in
                // ConverterData, from SaleOrder?.Code to No.
                code.Add("销售订单号");
                code.Add("产品型号");
                code.Add("草丝型号");
                code.Add("批量");
                code.Add("底布型号");
                code.Add("卷号");
                code.Add("卷数");
                code.Add("生产通知单");
                code.Add("客户区域");
                code.Add("验货要求");
                code.Add("验收分类");
                code.Add("生产区域");
                code.Add("具体要求");
                code.Add("业务");
                code.Add("业务员");
                code.Add("需求时间");
                code.Add("OA创建日期");
                code.Add("OA流程唯一ID");
                code.Add("缺陷描述");
                code.Add("处理方案");
                code.Add("处理人");
                code.Add("异常卷号");
                code.Add("复判人");
                code.Add("复判时间");
                code.Add("复判结果");
                code.Add("工厂");
                code.Add("提交人");
                code.Add("提交时间");
                code.Add("备注");
                code.Add("客户模板");
                code.Add("客户名称");
                code.Add("检验开始时间");
                code.Add("检验完成时间");
                code.Add("检验类型");
                code.Add("检验员");
                code.Add("检验结果");
                code.Add("检验状态");
                code.Add("单号");
                // The next six headers receive the six values written from the packing label
                // record: stitches, gauge, roll diameter range, width, length and the back
                // adhesive text. They stay empty when no label is found.
                code.Add("针距");
                code.Add("行距");
                code.Add("卷径标准");
                code.Add("草坪幅宽");
                code.Add("草坪卷长标准");
                code.Add("胶水名称");
                // Each check item has three columns: joined measured values, qualified mark and
                // unqualified mark. There are 21 triples, in the same order as the
                // WriteCheckItemResult calls, whose item names must match these prefixes.
                code.Add("针距检验结果");
                code.Add("针距合格");
                code.Add("针距不合格");
                code.Add("行距检验结果");
                code.Add("行距合格");
                code.Add("行距不合格");
                code.Add("草丝高度检验结果");
                code.Add("草丝高度合格");
                code.Add("草丝高度不合格");
                code.Add("草坪幅宽检验结果");
                code.Add("草坪幅宽合格");
                code.Add("草坪幅宽不合格");
                code.Add("干胶量检验结果");
                code.Add("干胶量合格");
                code.Add("干胶量不合格");
                code.Add("草卷毛重检验结果");
                code.Add("草卷毛重合格");
                code.Add("草卷毛重不合格");
                code.Add("每平方米重量检验结果");
                code.Add("每平方米重量合格");
                code.Add("每平方米重量不合格");
                code.Add("草丝克重检验结果");
                code.Add("草丝克重合格");
                code.Add("草丝克重不合格");
                code.Add("渗水孔径检验结果");
                code.Add("渗水孔径合格");
                code.Add("渗水孔径不合格");
                code.Add("孔距检验结果");
                code.Add("孔距合格");
                code.Add("孔距不合格");
                code.Add("卷径检验结果");
                code.Add("卷径合格");
                code.Add("卷径不合格");
                code.Add("草坪卷长检验结果");
                code.Add("草坪卷长合格");
                code.Add("草坪卷长不合格");
                code.Add("底背水份测量检验结果");
                code.Add("底背水份测量合格");
                code.Add("底背水份测量不合格");
                code.Add("单簇草丝拔出力检验结果");
                code.Add("单簇草丝拔出力合格");
                code.Add("单簇草丝拔出力不合格");
                code.Add("毯面检验结果");
                code.Add("毯面合格");
                code.Add("毯面不合格");
                code.Add("毯背检验结果");
                code.Add("毯背合格");
                code.Add("毯背不合格");
                code.Add("底布厚度检验结果");
                code.Add("底布厚度合格");
                code.Add("底布厚度不合格");
                code.Add("打卷外观检验结果");
                code.Add("打卷外观合格");
                code.Add("打卷外观不合格");
                code.Add("标签检验结果");
                code.Add("标签合格");
                code.Add("标签不合格");
                code.Add("条码扫描检验结果");
                code.Add("条码扫描合格");
                code.Add("条码扫描不合格");
                code.Add("堵头检验结果");
                code.Add("堵头合格");
                code.Add("堵头不合格");

            }

            // Detail columns are appended after the base columns for a detail row.
            if (type == typeof(CustomerBillDetail))
            {
                code.Add("序号");
                code.Add("是否必检");
                code.Add("检验时间");
                code.Add("判定");
                code.Add("缺陷描述");
                code.Add("缺陷代码");
                code.Add("缺陷代码描述");
                code.Add("检验员");
                code.Add("复检");
                code.Add("复检员");
                code.Add("复检时间");
                code.Add("备注");
                code.Add("检验项目");
                code.Add("检验标识");
                code.Add("单位");
                code.Add("规格上限");
                code.Add("规格下限");
                code.Add("规格值");
                code.Add("技术要求");
            }
            // A measured value row has two columns: its index and the test value.
            if (type == typeof(CustomerCheckVal))
            {
                code.Add("序号");
                code.Add("测量值");
            }

            return code;
        }

        /// <summary>
        /// 转换打印
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // Starting from the base row keeps the base columns ahead of the type-specific values,
            // mirroring GetPropertys.
            var str = base.ConverterData(data);
            // The three type checks are separate ifs and use is, so derived types also match here
            // even though GetPropertys matches types exactly.
            if (data is CustomerBill)
            {
                var entity = data as CustomerBill;
                if (entity != null)
                {
                    // Null navigation properties and null dates become empty text through ?. and
                    // string concatenation, so the column is kept with no value. Dates use the
                    // yyyy-MM-dd HH:mm:ss format, a null CustomertModel prints 否, and every value,
                    // including No, is followed by Separator.
                    str = str + entity.SaleOrder?.Code + Separator +
                        entity.ModelNo + Separator +
                        entity.SilkModel + Separator +
                        entity.Batch + Separator +
                        entity.BaseCloth + Separator +
                        entity.RollNumber + Separator +
                        entity.RollNumberCount.ToString() + Separator +
                        entity.ProductionNote?.No + Separator +
                         entity.CustomerArea + Separator +
                         entity.Requirement.ToLabel() + Separator +
                         entity.Classification.ToLabel() + Separator +
                         entity.ProductionArea.ToLabel() + Separator +
                         entity.Specific + Separator +
                         entity.Business + Separator +
                         entity.SalesMan?.Name + Separator +
                         entity.DemandTime?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                         entity.OACreateTime.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                         entity.OAID + Separator +
                         entity.DefectDescription + Separator +
                         entity.SolutionType?.ToLabel() + Separator +
                         entity.JoinResponsible + Separator +
                         entity.AbnormalRollNumber + Separator +
                         entity.ReInspector?.Name + Separator +
                         entity.ReDate?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                         entity.ReInspectionResult?.ToLabel() + Separator +
                         entity.Enterprise?.Name + Separator +
                         entity.Sumbit?.Name + Separator +
                         entity.SumbitDate?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                         entity.Remark + Separator +
                         (entity.CustomertModel.GetValueOrDefault() ? "是" : "否") + Separator +
                         entity.CustomerName + Separator +
                         entity.InspectDateBegin?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                         entity.InspectDateEnd?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                         entity.InspectionType.ToLabel() + Separator +
                         entity.Inspector?.Name + Separator +
                         entity.InspectionResult?.ToLabel() + Separator +
                         entity.InspectionStatus.ToLabel() + Separator +
                        entity.No + Separator;

                    // The controller is resolved from the service container each time a bill row
                    // is built. The returned label record supplies the six standard columns.
                    var maxQtyRollNo = AppRuntime.Service.Resolve<CustomerBillController>().GetMaxPackingLabelEx(entity.Id);
                    if (maxQtyRollNo != null)
                    {
                        // The tolerance text is fixed and the value goes between full-width
                        // brackets. For example, a Pitch of 16 prints "1. Stitches（16）±2%▒", and a
                        // missing Item leaves the brackets empty.
                        str = str + "1. Stitches（" + maxQtyRollNo?.Item?.Pitch + "）±2%" + Separator;

                        str = str + "2. Gauge（" + maxQtyRollNo?.Item?.StitchRate + "）±1%" + Separator;

                        // The diameter standard is only looked up when the label has an Item.
                        // Otherwise diameter stays null and both limits below print as empty text.
                        var diameter = maxQtyRollNo?.Item == null ? null : AppRuntime.Service.Resolve<DiameterStandardController>().GetDiameterStandard(maxQtyRollNo?.Item?.ProductType);

                        // "0.###" keeps up to three decimals and drops trailing zeros. For
                        // example, limits 1.2000 and 1.25 print as "（1.2 — 1.25）".
                        str = str + "Roll diameter（" + diameter?.MinLimit.ToString("0.###") + " — " + diameter?.MaxLimit.ToString("0.###") + "）" + Separator;

                        str = str + "Roll Width（" + maxQtyRollNo?.DesignWidth?.ToString("0.###") + "）m" + Separator;

                        str = str + "Roll length（" + maxQtyRollNo?.VolumeLongDesign?.ToString("0.###") + "）ｍ" + Separator;

                        // This fills the 胶水名称 column with BackAdheWay as raw text.
                        str = str + maxQtyRollNo?.Item?.BackAdheWay + Separator;
                    }
                    else
                    {
                        // Writing six empty separators keeps the column count the same as the
                        // label branch, so the check-item columns do not shift left.
                        str = str + Separator;

                        str = str + Separator;

                        str = str + Separator;

                        str = str + Separator;

                        str = str + Separator;

                        str = str + Separator;
                    }

                    // The call order must match the header triples in GetPropertys. Each call adds
                    // exactly three columns.
                    str = str + WriteCheckItemResult("针距", entity);

                    str = str + WriteCheckItemResult("行距", entity);

                    str = str + WriteCheckItemResult("草丝高度", entity);

                    str = str + WriteCheckItemResult("草坪幅宽", entity);

                    str = str + WriteCheckItemResult("干胶量", entity);

                    str = str + WriteCheckItemResult("草卷毛重", entity);

                    str = str + WriteCheckItemResult("每平方米重量", entity);

                    str = str + WriteCheckItemResult("草丝克重", entity);

                    str = str + WriteCheckItemResult("渗水孔径", entity);

                    str = str + WriteCheckItemResult("孔距", entity);

                    str = str + WriteCheckItemResult("卷径", entity);

                    str = str + WriteCheckItemResult("草坪卷长", entity);

                    str = str + WriteCheckItemResult("底背水份测量", entity);

                    str = str + WriteCheckItemResult("单簇草丝拔出力", entity);

                    str = str + WriteCheckItemResult("毯面", entity);

                    str = str + WriteCheckItemResult("毯背", entity);

                    str = str + WriteCheckItemResult("底布厚度", entity);

                    str = str + WriteCheckItemResult("打卷外观", entity);

                    str = str + WriteCheckItemResult("标签", entity);

                    str = str + WriteCheckItemResult("条码扫描", entity);

                    str = str + WriteCheckItemResult("堵头", entity);
                }
            }
            // A detail row is appended after the base columns of the row.
            if (data is CustomerBillDetail)
            {
                var entity = data as CustomerBillDetail;
                if (entity != null)
                {
                    // A null MustCheck prints 否. Specification limits and the specification value
                    // use their default ToString, without the "0.###" trimming used for bill
                    // values.
                    str = str +
                        entity.Index.ToString() + Separator +
                        (entity.MustCheck.GetValueOrDefault() ? "是" : "否") + Separator +
                        entity.CheckDate?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                        entity.InspectionResult?.ToLabel() + Separator +
                        entity.DefectDescription + Separator +
                        entity.JoinDefectCodes + Separator +
                        entity.JoinDefectCodeDescriptions + Separator +
                        entity.Inspector?.Name + Separator +
                        entity.ReDate?.ToString("yyyy-MM-dd HH:mm:ss") + Separator +
                        entity.ReInspection?.Name + Separator +
                        entity.Remark + Separator +
                        entity.CheckItem + Separator +
                        entity.CustomerCheckType.ToLabel() + Separator +
                        entity.Unit + Separator +
                        entity.SpecificationMax.ToString() + Separator +
                        entity.SpecificationMin.ToString() + Separator +
                        entity.SpecificationVal.ToString() + Separator +
                        entity.TechnicalRequirements + Separator;
                }
            }
            // A measured value row adds its index and TestVal using the default number format.
            if (data is CustomerCheckVal)
            {
                var entity = data as CustomerCheckVal;
                if (entity != null)
                {
                    str = str +
                        entity.Index.ToString() + Separator +
                        entity.TestVal.ToString() + Separator;
                }
            }
            // For any other type the result is just the base row.
            return str;
        }

        /// <summary>
        /// 写入检验项目的检验结果
        /// </summary>
        /// <param name="checkItemName"></param>
        /// <param name="bill"></param>
        private string WriteCheckItemResult(string checkItemName, CustomerBill bill)
        {
            // Builds exactly three separator-terminated columns for one check item, so every item
            // takes the same width in the row.
            var str = "";
            // Takes the first detail whose CheckItem equals the name exactly. Later details with
            // the same name are not printed.
            var item = bill.CustomerBillDetailList.Where(p => p.CheckItem == checkItemName).FirstOrDefault();
            // When no detail has this item, three empty columns are still written to keep
            // alignment.
            if (item == null)
            {
                str += Separator;
                str += Separator;
                str += Separator;
            }
            else
            {
                // Null test values are skipped and the rest are joined with "/". For example,
                // 12.50, null and 13 give "12.5/13▒".
                str = str + string.Join("/", item?.CustomerCheckValList.Where(p => p.TestVal != null).Select(p => p.TestVal?.ToString("0.###")).ToList()) + Separator;

                // GetValueOrDefault turns a null result into the enum's default value before the
                // comparison. A Qualified result marks √ in the second column.
                if (item.InspectionResult.GetValueOrDefault() == InspectionResult.Qualified)
                {
                    str = str + "√" + Separator;
                    str = str + Separator;
                }
                else if (item.InspectionResult.GetValueOrDefault() == InspectionResult.Unqualified)
                {
                    // An Unqualified result marks √ in the third column.
                    str = str + Separator;
                    str = str + "√" + Separator;
                }
                else
                {
                    // Any other result leaves both mark columns empty.
                    str = str + Separator;
                    str = str + Separator;
                }
            }

            return str;

        }
    }
}
