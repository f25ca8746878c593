/*
 * Imports rows of per-process requirements from a sheet and stores them against the production
 * notes of one work order. The table name carries the header values, split on "$$": sales order
 * number, PO/line number, a flow card number and a package version. These values pick a work
 * order, which must exist, have MRP "A01" and match the sales order. The rows are then checked
 * against known processes and pre-production preparation items. The notes and the new requirements
 * are saved in one transaction, and errors on single rows are written into that row's message
 * column rather than stopping the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using CYVIVO;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.PrenatalPreparas;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// Transient lifestyle, so each import gets a fresh instance with its own column list and
    /// validation map.
    /// </summary>
    [Service(FallbackType = typeof(ImportSupGrassHandel), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportSupGrassHandel : IDisposable, IBusinessImport
    {
        #region Column Name

        private const string Col_Process = "工序";
        private const string Col_Matter = "具体事项";
        private const string Col_Requirement = "具体要求";

        #endregion

        #region Property

        /// <summary>
        /// 所有Excel列名
        /// </summary>
        public List<string> ColumnNameList
        {
            get { return columnNameList; }
            set { columnNameList = value; }
        }

        /// <summary>
        /// Filled only by CreaetColumnValid, so it stays null until that method has been called.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        #endregion

        /// <summary>
        /// The order here is the column order expected in the data table, because ColIndex reads
        /// fields by position in this list.
        /// </summary>
        private List<string> columnNameList = new List<string>()
        {
            Col_Process, Col_Matter, Col_Requirement
        };

        /// <summary>
        /// Declares all three columns as strings. Col_Requirement differs in passing false as the
        /// second flag and 2000 rather than 40 as the length argument used for Col_Process. Returns
        /// this so the call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add(Col_Process, new ValidColumn(ImportDataType.String, true, 40, true));
            ColumnValidList.Add(Col_Matter, new ValidColumn(ImportDataType.String, true, 2000, true));
            ColumnValidList.Add(Col_Requirement, new ValidColumn(ImportDataType.String, false, 2000, true));
            return this;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// All rows must come from one table, since the header values are taken only from
        /// drs[0].Table.TableName.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Returns without opening a transaction or touching any note when there are no rows.
            if (drs.Count() == 0) return;
            SupermarketGrassController controller = AppRuntime.Service.Resolve<SupermarketGrassController>();
            // Every delete and save below happens inside this scope and only takes effect through
            // Complete at the end.
            using (SingleTransactionScope transScope = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                // For example, "S001$$P10$$F3$$V2" gives sales order S001, PO P10, flow card F3
                // and package version V2. Missing segments stay empty strings.
                object[] headInfoStrs = StringOps.split(drs[0].Table.TableName, "$$").ToArray();
                string salesOrderNo = string.Empty; //合同号
                if (headInfoStrs.ElementAtOrDefault(0) != null)
                {
                    salesOrderNo = headInfoStrs[0].ToString();
                }
                string poNumber = string.Empty;
                if (headInfoStrs.ElementAtOrDefault(1) != null)
                {
                    poNumber = headInfoStrs[1].ToString();
                }

                // Only the first two segments are required. The flow card and package version may
                // be absent.
                if (salesOrderNo.IsNullOrWhiteSpace() || poNumber.IsNullOrWhiteSpace())
                {
                    throw new ValidationException("合同号、工单号/合同行号不能为空".L10N());
                }

                string processFlowNo = string.Empty; //工艺流程卡
                if (headInfoStrs.ElementAtOrDefault(2) != null)
                {
                    processFlowNo = headInfoStrs[2].ToString();
                }

                string packageVersion = string.Empty; //包装版本
                if (headInfoStrs.ElementAtOrDefault(3) != null)
                {
                    packageVersion = headInfoStrs[3].ToString();
                }

                string productNo = "";
                string workNo = controller.GetWorkNoByOrderNo(salesOrderNo, poNumber);
                string referenceNo = controller.GetWorkNoByLineNo(salesOrderNo, poNumber);
                // Picks the first non-empty value in the order work number, line-based reference
                // number, raw PO number. For example, if both lookups return "", the PO text
                // itself is used as the production order number.
                productNo = (workNo != "" ? workNo : referenceNo);
                if (productNo == "")
                {
                    productNo = poNumber;
                }

                var workOrder = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(productNo);
                if (workOrder == null) throw new ValidationException("生产订单号[{0}]不存在".L10nFormat(productNo));
                // Only work orders whose MRP controller is exactly "A01" can be imported.
                if (workOrder.MRP != "A01")
                {
                    throw new ValidationException(
                        "导入生产订单的MRP控制者[{0}]不是A01,请确认导入生产订单号".L10nFormat(workOrder.MRP));
                }

                if (workOrder.SaleOrderNo != salesOrderNo)
                {
                    throw new ValidationException("导入的合同号[{0}]与工单的合同号[{1}]不一致，请检查数据".L10nFormat(salesOrderNo,
                        workOrder.SaleOrderNo));
                }

                // A work order without notes gets one created here. Existing notes keep their
                // rows, but all of their requirements are deleted below, so the import replaces
                // them rather than appending.
                EntityList<SupermarketGrassNote> notes = controller.GetNotesByWoId(workOrder.Id);
                if (!notes.Any())
                {
                    SupermarketGrassNote note = controller.CreateSupGrassNote(workOrder);
                    notes.Add(note);
                }
                else
                {
                    List<double> noteIds = notes.Select(p => p.Id).ToList();
                    DB.Delete<SupGrassRequirement>().Where(p => noteIds.Contains(p.ProductionNoteId)).Execute();
                }

                // Collects the distinct process names so that processes are loaded in one lookup
                // instead of once per row.
                List<string> lto = new List<string>();
                foreach (DataRow dr in drs)
                {
                    string toName = dr.Field<string>(ColIndex(Col_Process));
                    lto.Add(toName);
                }

                lto = lto.Distinct().ToList();
                var processes = AppRuntime.Service.Resolve<ProcessController>().GetProcessByNames(lto);
                List<double> processIds = processes.Select(p => p.Id).ToList();
                var prenatalPreparas = controller.GetProcessPreparas(processIds);
                EntityList<SupGrassRequirement> requirements = new EntityList<SupGrassRequirement>();
                // Each note gets its own copy of every row's requirement, with ProductionNoteId
                // set to that note.
                foreach (var note in notes)
                {
                    note.PackageVersion = packageVersion; //包装版本写入生产指示简报头

                    // Reset for each note and filled from packaging rows, then joined into
                    // LabelRequirement after the row loop.
                    string labelNo = string.Empty;
                    string labelRequirement = string.Empty;
                    foreach (System.Data.DataRow dr in drs)
                    {
                        // A failure on one row is caught below, so that row adds no requirement
                        // and the loop carries on with the next row.
                        try
                        {
                            var processName = dr.Field<string>(ColIndex(Col_Process));
                            var process = processes.FirstOrDefault(p => p.Name == processName);
                            if (process == null) throw new ValidationException("工序[{0}]不存在".L10nFormat(processName));
                            SupGrassRequirement requirement = new SupGrassRequirement();
                            requirement.ProductionNoteId = note.Id;
                            requirement.ProcessId = process.Id;
                            requirement.Matter = dr.Field<string>(ColIndex(Col_Matter));
                            requirement.Requirement = dr.Field<string>(ColIndex(Col_Requirement));
                            // The pair of process and Matter must appear in the preparation list
                            // for that process, or the row is rejected.
                            var processpreparas = prenatalPreparas.FirstOrDefault(p =>
                                p.ProcessId == process.Id && p.ConfirmProject == requirement.Matter);
                            if (processpreparas == null)
                                throw new ValidationException("产前准备清单不存在{0}工序-【{1}】".L10nFormat(processName, requirement.Matter));
                            // 尺寸格式验证
                            if (processName == "裁切" && requirement.Matter == "尺寸")
                            {
                                // Applies only to the cutting-size row, which must look like
                                // "width*height". For example, "12.5*30" matches, while "12*" and
                                // "12x30" do not.
                                if (requirement.Requirement.IsNullOrWhiteSpace())
                                    throw new ValidationException("尺寸数据[{0}]格式错误".L10nFormat(requirement.Requirement));

                                string rx = @"^\d+(\.\d+)?\*\d+(\.\d+)?$";
                                bool rxb = System.Text.RegularExpressions.Regex.IsMatch(requirement.Requirement, rx);
                                if (!rxb)
                                    throw new ValidationException("尺寸数据[{0}]格式错误".L10nFormat(requirement.Requirement));

                                object[] sizeArr =
                                    StringOps.split(requirement.Requirement, "*").ToArray();
                                if (sizeArr.Length != 2)
                                    throw new ValidationException(
                                        "尺寸数据[{0}]格式错误".L10nFormat(requirement.Requirement));
                                // The regex has already checked the format, so both parts parse.
                                // For example, "1200*800" sets Width 1200, VolumeLong 800 and Area
                                // 960000.
                                decimal width = 0;
                                decimal.TryParse(sizeArr[0].ToString(), out width);
                                note.Width = width;
                                decimal height = 0;
                                decimal.TryParse(sizeArr[1].ToString(), out height);
                                note.VolumeLong = height;
                                note.Area = width * height;
                                // Guards against dividing by zero. BoxQty is PlanQty divided by
                                // Area and truncated to an int, so PlanQty 2000000 with Area
                                // 960000 gives 2.
                                if (note.Area != 0)
                                    note.BoxQty = (int)(workOrder.PlanQty / note.Area);
                            }

                            // Packaging rows copy values onto the note according to Matter. Other
                            // Matter values only become requirements.
                            if (processName == "包装")
                            {
                                if (requirement.Matter == "标签/唛头数量")
                                    note.LabelNumber = requirement.Requirement;
                                else if (requirement.Matter == "标签/唛头料号")
                                    labelNo = requirement.Requirement;
                                else if (requirement.Matter == "标签/唛头位置要求")
                                    labelRequirement = requirement.Requirement;
                            }

                            requirements.Add(requirement);
                        }
                        catch (Exception e)
                        {
                            // The message is the exception's own when ConnectDataDirectly is set.
                            // Otherwise the inner exception's message is used if there is one. It
                            // is appended to any text already in the row's message column.
                            var exmessage =
                                AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException?.Message ?? e.Message);
                            dr[CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName] =
                                dr[CYVIVO.Common.ImportHelper.ImportDataHandle.MessageColumnName]?.ToString() + exmessage;
                        }
                    }

                    // Always written, even if no packaging rows were found, in which case both
                    // placeholders are empty.
                    note.LabelRequirement = "标签/啧头料号：{0}，标签/唛头位置要求：{1}".FormatArgs(labelNo, labelRequirement);

                    //整理其他信息
                    note.Qty = workOrder.PlanQty;
                    note.ProductionType = workOrder.Type == WorkOrderType.ProductionOrder
                        ? ProductionType.PMC
                        : ProductionType.Order;
                }

                // Notes are saved before requirements. Rows that failed are still missing from
                // requirements, and the transaction completes anyway.
                RepositoryFactory.Save(notes);
                RepositoryFactory.Save(requirements);
                transScope.Complete();
            }


        }

        /// <summary>
        /// Returns -1 for a name not in columnNameList.
        /// </summary>
        private int ColIndex(string columnName)
        {
            return this.columnNameList.IndexOf(columnName);
        }
    }
}
