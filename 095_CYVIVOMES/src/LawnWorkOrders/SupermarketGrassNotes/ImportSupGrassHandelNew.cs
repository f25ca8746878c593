/*
 * Imports spreadsheet rows of supermarket grass packing requirements into the notes of existing
 * work orders. ProcessBusinessDataHandle handles each DataRow in its own MES transaction scope. It
 * resolves the work order from the contract and line numbers and checks it. It then either creates
 * a note or clears the requirements of the notes that already exist. For every note, fixed index
 * ranges of ColumnNameList become SupGrassRequirement records for the cutting, rolling/tiling,
 * packing and boxing processes, each checked against the prenatal preparation list. Cells are read
 * by their position in ColumnNameList, so the row's columns must follow that order.
 */
using IronPython.Runtime.Operations;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// Registered as a singleton, so one instance and its ColumnValidList are shared by every
    /// caller that resolves this import.
    /// </summary>
    [ServiceAttribute(FallbackType = typeof(ImportSupGrassHandelNew), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public class ImportSupGrassHandelNew : IDisposable, IBusinessImport
    {
        /// <summary>
        /// Position matters: ColIndex turns a name into a DataRow column index, and the processing
        /// loops read fixed ranges 5–7, 8–21, 22–29 and 30–46. Apart from those, only indexes 0, 1
        /// and 3 are read, so the list needs all 47 entries in this order.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            列名_合同号,
            列名_合同行号,
            列名_草坪型号,
            列名_包装要求版本号,
            列名_具体事项,

            列名_尺寸,
            列名_底布边缘要求,
            列名_放耗,
            列名_纸管型号,
            列名_纸管有无不能掉要求,
            列名_打卷机台,
            列名_打卷方式,
            列名_打卷是否需枪钉固定_枪钉位置要求,
            列名_缠绕膜数量以及规格,
            列名_缠绕膜位置限制,
            列名_标签料号,
            列名_标签数量,
            列名_标签是否需要卡套,
            列名_标签摆放位置,
            列名_有无堵头_堵头是否需枪钉固定_堵头枪钉位置_数量,
            列名_卷径,
            列名_其他特殊要求21,
            列名_塑封_手包,
            列名_包装膜层数以及对应颜色,
            列名_包装膜外是否缠胶带_胶带颜色,
            列名_包装数量_卷_片,
            列名_标签_唛头标签数量,
            列名_标签_唛头位置要求27,
            列名_包装后排气孔需求_数量,
            列名_其他特殊要求29,
            列名_纸箱_木笼,
            列名_纸箱_木笼料号,
            列名_纸箱_木笼尺寸,
            列名_装箱_笼量,
            列名_标签_唛头料号,
            列名_标签_唛头数量,
            列名_标签_唛头位置要求36,
            列名_护角需求,
            列名_盖板需求,
            列名_托盘料号,
            列名_托盘材质,
            列名_托盘尺寸,
            列名_封箱胶带需求,
            列名_打包带数量需求,
            列名_纸箱_木笼上是否需盖章,
            列名_纸箱_木笼上是否需盖章合同号_LOT_NO,
            列名_其他特殊要求46
        };

        /// <summary>
        /// A list assigned through the setter is used by the same fixed-index loops, so it must
        /// keep this order and length.
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        /// <summary>
        /// Throws unless some preparation entry has the same process id and a ConfirmProject equal
        /// to the requirement's Matter. A single unmatched column therefore aborts the whole row.
        /// </summary>
        private void CheckProcessPrepara(CYVIVO.Domain.EntityList<CYVIVO.MES.PrenatalPreparas.PrenatalPrepara> prenataPreparas, SupGrassRequirement requirement, Process process)
        {
            var pre = prenataPreparas.FirstOrDefault(p => p.ProcessId == process.Id && p.ConfirmProject == requirement.Matter);
            if (pre == null)
                throw new ValidationException("产前准备清单不存在{0}工序-【{1}】".L10nFormat(process.Name, requirement.Matter));

        }

        /// <summary>
        /// These strings are both the expected headers and, except where the loops rename them, the
        /// Matter text stored on each requirement and matched against ConfirmProject.
        /// </summary>
        const string 列名_合同号 = "合同号";
        const string 列名_合同行号 = "合同行号";
        const string 列名_草坪型号 = "草坪型号";
        const string 列名_包装要求版本号 = "包装要求版本号";
        const string 列名_具体事项 = "具体事项";

        const string 列名_尺寸 = "尺寸";
        const string 列名_底布边缘要求 = "底布边缘要求";
        const string 列名_放耗 = "放耗";
        const string 列名_纸管型号 = "纸管型号";
        const string 列名_纸管有无不能掉要求 = "纸管有无不能掉要求";
        const string 列名_打卷机台 = "打卷机台";
        const string 列名_打卷方式 = "打卷方式";
        const string 列名_打卷是否需枪钉固定_枪钉位置要求 = "打卷是否需枪钉固定，枪钉位置要求";
        const string 列名_缠绕膜数量以及规格 = "缠绕膜数量以及规格";
        const string 列名_缠绕膜位置限制 = "缠绕膜位置限制";
        const string 列名_标签料号 = "标签料号";
        const string 列名_标签数量 = "标签数量";
        const string 列名_标签是否需要卡套 = "标签是否需要卡套";
        const string 列名_标签摆放位置 = "标签摆放位置";
        const string 列名_有无堵头_堵头是否需枪钉固定_堵头枪钉位置_数量 = "有无堵头，堵头是否需枪钉固定，堵头枪钉位置/数量";
        const string 列名_卷径 = "卷径";
        const string 列名_其他特殊要求21 = "其他特殊要求21";
        const string 列名_塑封_手包 = "塑封/手包";
        const string 列名_包装膜层数以及对应颜色 = "包装膜层数以及对应颜色";
        const string 列名_包装膜外是否缠胶带_胶带颜色 = "包装膜外是否缠胶带(胶带颜色)";
        const string 列名_包装数量_卷_片 = "包装数量（卷/片）";
        const string 列名_标签_唛头标签数量 = "标签/唛头标签数量";
        const string 列名_标签_唛头位置要求27 = "标签/唛头位置要求27";
        const string 列名_包装后排气孔需求_数量 = "包装后排气孔需求(数量)";
        const string 列名_其他特殊要求29 = "其他特殊要求29";
        const string 列名_纸箱_木笼 = "纸箱/木笼";
        const string 列名_纸箱_木笼料号 = "纸箱/木笼料号";
        const string 列名_纸箱_木笼尺寸 = "纸箱/木笼尺寸";
        const string 列名_装箱_笼量 = "装箱/笼量";
        const string 列名_标签_唛头料号 = "标签/唛头料号";
        const string 列名_标签_唛头数量 = "标签/唛头数量";
        const string 列名_标签_唛头位置要求36 = "标签/唛头位置要求36";
        const string 列名_护角需求 = "护角需求";
        const string 列名_盖板需求 = "盖板需求";
        const string 列名_托盘料号 = "托盘料号";
        const string 列名_托盘材质 = "托盘材质";
        const string 列名_托盘尺寸 = "托盘尺寸";
        const string 列名_封箱胶带需求 = "封箱胶带需求";
        const string 列名_打包带数量需求 = "打包带数量需求";
        const string 列名_纸箱_木笼上是否需盖章 = "纸箱/木笼上是否需盖章";
        const string 列名_纸箱_木笼上是否需盖章合同号_LOT_NO = "纸箱/木笼上是否需盖章合同号/LOT NO.";
        const string 列名_其他特殊要求46 = "其他特殊要求46";

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }




        /// <summary>
        /// Filled by CreaetColumnValid; null until that method has been called on the shared
        /// instance.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// Replaces any earlier dictionary and registers a rule only for the contract-number
        /// column. It returns this, so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(列名_合同号, new ValidColumn(ImportDataType.Varchar, true, 2000, true));
            return this;
        }

        /// <summary>
        /// Rows are handled one after another. An exception in one row ends the loop, so later rows
        /// are not processed.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Count() == 0)
                return;

            // Resolved once and reused for every row.
            var supGrassController = ((IServiceResolver)AppRuntime.Service).Resolve<SupermarketGrassController>();
            foreach (DataRow row in drs)
            {
                // Each row gets its own scope. Complete is reached only after both saves, so a row
                // that throws leaves its deletes and saves uncompleted.
                using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("MES"))
                {
                    // ColIndex gives each column's position in ColumnNameList, so index 0 and
                    // index 1 of the row hold the contract number and the line number.
                    var column_sale_order_no = row.Field<string>(ColIndex(列名_合同号));
                    var column_so_line_no = row.Field<string>(ColIndex(列名_合同行号));
                    if (column_sale_order_no.IsNullOrWhiteSpace() || column_so_line_no.IsNullOrWhiteSpace())
                        throw new ValidationException("合同号、工单号/合同行号不能为空".L10N());
                    string workOrderNo = "";
                    // Both lookups always run. The order-number result wins unless it is "", then
                    // the line-number result is used. Example: "" and "WO9" give "WO9".
                    var workOrderNoByOrderNo = supGrassController.GetWorkNoByOrderNo(column_sale_order_no, column_so_line_no);
                    var workOrderNoByLineNo = supGrassController.GetWorkNoByLineNo(column_sale_order_no, column_so_line_no);
                    workOrderNo = workOrderNoByOrderNo == "" ? workOrderNoByLineNo : workOrderNoByOrderNo;
                    // If both lookups return "", the line-number cell itself is treated as the
                    // work order number.
                    if (workOrderNo == "")
                    {
                        workOrderNo = column_so_line_no;
                    }

                    //检查订单
                    //检验订单是否存在
                    var workOrder = ((IServiceResolver)AppRuntime.Service).Resolve<WorkOrderController>().GetWorkOrder(workOrderNo);
                    // Three checks must all pass: the work order exists, its MRP is "A01", and its
                    // sale order number equals the imported contract number exactly.
                    if (workOrder == null)
                        throw new ValidationException("生产订单号[{0}]不存在".L10nFormat(workOrderNo));
                    //订单MRP控制者必须为A01
                    if (workOrder.MRP != "A01")
                        throw new ValidationException("导入生产订单的MRP控制者[{0}]不是A01,请确认导入生产订单号".L10nFormat(workOrder.MRP));

                    if (workOrder.SaleOrderNo != column_sale_order_no)
                        throw new ValidationException("导入的合同号[{0}]与工单的合同号[{1}]不一致，请检查数据".L10nFormat(column_sale_order_no, workOrder.SaleOrderNo));

                    //获取草坪工单备注
                    var supGrassNotes = supGrassController.GetNotesByWoId(workOrder.Id);
                    // A work order without notes gets a new one. Otherwise all requirements of its
                    // existing notes are deleted here, so the import replaces them rather than
                    // adding to them.
                    if (!supGrassNotes.Any())
                    {
                        var supGrassNote = supGrassController.CreateSupGrassNote(workOrder);
                        supGrassNotes.Add(supGrassNote);
                    }
                    else
                    {
                        var noteIds = supGrassNotes.Select(p => p.Id).ToList();
                        DB.Delete<SupGrassRequirement>()
                        .Where(p => noteIds.Contains(p.ProductionNoteId)).Execute();
                    }


                    // These names must equal the names searched for in each loop below, or that
                    // loop throws because its process is missing.
                    var processNames = new List<string>();
                    processNames.Add("裁切");
                    processNames.Add("打卷/平铺");
                    processNames.Add("包装");
                    processNames.Add("装箱");
                    var processes = ((IServiceResolver)AppRuntime.Service).Resolve<ProcessController>().GetProcessByNames(processNames);
                    var processIds = processes.Select(p => p.Id).ToList();
                    // Preparation entries for all four processes are loaded once and then filtered
                    // per requirement by CheckProcessPrepara.
                    var prenataPreparas = supGrassController.GetProcessPreparas(processIds);
                    // Requirements for every note are collected here and saved together after the
                    // loop.
                    var requirements = new CYVIVO.Domain.EntityList<SupGrassRequirement>();
                    foreach (var item in supGrassNotes)
                    {
                        // Every note of the work order receives the same values from this row.
                        item.PackageVersion = row.Field<string>(ColIndex(列名_包装要求版本号));
                        // These two values are reset for each note and then filled by the packing
                        // and boxing loops.
                        var Label_Number = string.Empty;
                        var Label_Position = string.Empty;
                        //裁切工序
                        var process = processes.FirstOrDefault(p => p.Name == "裁切");
                        if (process == null)
                            throw new CYVIVO.Domain.Validation.ValidationException("工序[{0}]不存在".L10nFormat("裁切"));
                        // Indexes 5–7 are the size, base-cloth edge and allowance columns. Their
                        // names are stored unchanged as Matter.
                        for (int i = 5; i <= 7; i++)
                        {
                            var column_name = ColumnNameList[i].ToString();
                            var column_value = row.Field<string>(ColIndex(column_name));
                            var requirement = new SupGrassRequirement();
                            requirement.ProductionNoteId = item.Id;
                            requirement.ProcessId = process.Id;
                            requirement.Matter = column_name;
                            requirement.Requirement = column_value;
                            CheckProcessPrepara(prenataPreparas, requirement, process);
                            // The preparation check above runs before the size is validated, so a
                            // missing checklist entry is reported first.
                            if (requirement.Matter == 列名_尺寸)
                            {
                                if (requirement.Requirement.IsNullOrWhiteSpace())
                                    throw new ValidationException("尺寸数据[{0}]格式错误".L10nFormat(requirement.Requirement));
                                // The pattern accepts two numbers joined by "*", each with an
                                // optional decimal part. "4*25" and "1.5*30" pass; "4x25", "*25"
                                // and "4*" fail.
                                var reg = @"^\d+(\.\d+)?\*\d+(\.\d+)?$";
                                bool isMatch = Regex.IsMatch(requirement.Requirement, reg);
                                if (!isMatch)
                                    throw new ValidationException("尺寸数据[{0}]格式错误".L10nFormat(requirement.Requirement));
                                // Splits on "*" into width and roll length; a value that passed
                                // the pattern holds exactly one "*".
                                var values = StringOps.split(requirement.Requirement, "*").ToArray();
                                if (values.Length != 2)
                                    throw new ValidationException("尺寸数据[{0}]格式错误".L10nFormat(requirement.Requirement));
                                decimal.TryParse(values[0].ToString(), out decimal value1);
                                item.Width = value1;
                                decimal.TryParse(values[1].ToString(), out decimal value2);
                                item.VolumeLong = value2;
                                // For "4*25": Width is 4, VolumeLong is 25 and Area is 100. With
                                // PlanQty 1050, BoxQty becomes (int)10.5, which is 10.
                                item.Area = value1 * value2;
                                // The zero check keeps a size such as "0*25" from dividing by
                                // zero; BoxQty then keeps its earlier value.
                                if (item.Area != 0)
                                    item.BoxQty = (int)(workOrder.PlanQty / item.Area);
                            }
                            requirements.Add(requirement);
                        }

                        //打卷/平铺
                        process = processes.FirstOrDefault(p => p.Name == "打卷/平铺");
                        if (process == null)
                            throw new CYVIVO.Domain.Validation.ValidationException("工序[{0}]不存在".L10nFormat("打卷/平铺"));
                        // Indexes 8–21 belong to rolling/tiling. The value is always read from the
                        // original column name.
                        for (int i = 8; i <= 21; i++)
                        {
                            var column_name = ColumnNameList[i].ToString();
                            var column_value_name = ColumnNameList[i].ToString();
                            // Column 21's Matter drops its numeric suffix, so both the checklist
                            // match and the saved record use "其他特殊要求".
                            if (i == 21)
                            {
                                column_name = "其他特殊要求";
                            }
                            var column_value = row.Field<string>(ColIndex(column_value_name));
                            var requirement = new SupGrassRequirement();
                            requirement.ProductionNoteId = item.Id;
                            requirement.ProcessId = process.Id;
                            requirement.Matter = column_name;
                            requirement.Requirement = column_value;
                            CheckProcessPrepara(prenataPreparas, requirement, process);
                            requirements.Add(requirement);
                        }

                        //包装工序
                        process = processes.FirstOrDefault(p => p.Name == "包装");
                        if (process == null)
                            throw new CYVIVO.Domain.Validation.ValidationException("工序[{0}]不存在".L10nFormat("包装"));
                        // Indexes 22–29 belong to packing. Column 27 is stored as "标签/唛头位置要求" and
                        // column 29 as "其他特殊要求", both without their suffix.
                        for (int i = 22; i <= 29; i++)
                        {
                            var column_name = ColumnNameList[i].ToString();
                            var column_value_name = ColumnNameList[i].ToString();
                            if (i == 27)
                            {
                                column_name = "标签/唛头位置要求";
                            }
                            if (i == 29)
                            {
                                column_name = "其他特殊要求";
                            }
                            var column_value = row.Field<string>(ColIndex(column_value_name));
                            var requirement = new SupGrassRequirement();
                            requirement.ProductionNoteId = item.Id;
                            requirement.ProcessId = process.Id;
                            requirement.Matter = column_name;
                            requirement.Requirement = column_value;

                            CheckProcessPrepara(prenataPreparas, requirement, process);
                            // The mark-label quantity column (index 26) is copied onto the note,
                            // and the renamed position column (index 27) is kept for
                            // LabelRequirement.
                            if (requirement.Matter == 列名_标签_唛头标签数量)
                                item.LabelNumber = requirement.Requirement;
                            else if (requirement.Matter == "标签/啧头料号")
                                Label_Number = requirement.Requirement;
                            else if (requirement.Matter == "标签/唛头位置要求")
                                Label_Position = requirement.Requirement;
                            requirements.Add(requirement);
                        }
                        //装箱工序
                        process = processes.FirstOrDefault(p => p.Name == "装箱");
                        if (process == null)
                            throw new CYVIVO.Domain.Validation.ValidationException("工序[{0}]不存在".L10nFormat("装箱"));
                        // Indexes 30–46 belong to boxing. Columns 36 and 46 lose their suffixes in
                        // the same way as in the packing loop.
                        for (int i = 30; i <= 46; i++)
                        {
                            var column_name = ColumnNameList[i].ToString();
                            var column_value_name = ColumnNameList[i].ToString();
                            if (i == 36)
                            {
                                column_name = "标签/唛头位置要求";
                            }
                            if (i == 46)
                            {
                                column_name = "其他特殊要求";
                            }
                            var column_value = row.Field<string>(ColIndex(column_value_name));
                            var requirement = new SupGrassRequirement();
                            requirement.ProductionNoteId = item.Id;
                            requirement.ProcessId = process.Id;
                            requirement.Matter = column_name;
                            requirement.Requirement = column_value;

                            CheckProcessPrepara(prenataPreparas, requirement, process);
                            // The label part-number column (index 34) sets Label_Number for
                            // LabelRequirement.
                            if (requirement.Matter == 列名_标签_唛头料号)
                                Label_Number = requirement.Requirement;
                            requirements.Add(requirement);
                        }
                        // This is built from the values captured in the packing and boxing loops;
                        // each stays empty when no matching Matter was seen.
                        item.LabelRequirement = "标签/啧头料号：{0}，标签/唛头位置要求：{1}".FormatArgs(Label_Number, Label_Position);
                        // Qty copies the work order's planned quantity. A 生产订单 work order maps to
                        // 样订单, and any other type maps to 量产订单.
                        item.Qty = workOrder.PlanQty;
                        item.ProductionType = workOrder.Type == CYVIVO.Core.WorkOrders.WorkOrderType.生产订单 ? ProductionType.样订单 : ProductionType.量产订单;
                    }
                    // Notes are saved before the requirements that refer to them through
                    // ProductionNoteId.
                    supGrassNotes.Save();
                    requirements.Save();
                    // Reached only when every check and save for this row has succeeded.
                    scope.Complete();
                }
            }

        }
        /// <summary>
        /// Returns the name's position in columnNameList, or -1 for an unknown name. DataRow does
        /// not accept -1 as a column index.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return columnNameList.IndexOf(columnName);
        }
    }
}
