/*
 * Builds new scheduling records from imported rows that give a machine, a requesting factory, a
 * sort value and a remark besides item, quantity and dates. Delegates registered in
 * CreaetColumnValid look up items, factories and machines by code, keep each hit in dicItem,
 * factoryDic and resourceDic, and write failures into the row's message column.
 * ProcessBusinessDataHandle reads cells by position in ColumnNameList and copies scheduling type,
 * process and factory from a parent scheduling. It takes item, machine and requesting factory
 * straight from those caches, so validation has to fill them first. The new records are inserted
 * in one batch, and Dispose clears the caches.
 */
using NPOI.SS.UserModel;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.MES.ProductionSchedulings.ImportHandle
{
    /// <summary>
    /// Registered with a transient lifestyle; the caches below are per-instance state built while
    /// one import is validated.
    /// </summary>
    [Service(FallbackType = typeof(SchedulingMasterbatchHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class SchedulingMasterbatchHandle : IDisposable, IBusinessImport
    {
        #region 实体

        private SchedulingBase entity = null;
        #endregion

        /// <summary>
        /// Rows are read by position in this list, so the sheet must present its columns in exactly
        /// this order: "机台编码" is column 0 and "计划结束时间" is column 7.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {
            "机台编码",
            "需求工厂",
            "排序",
            "物料编码",
            "数量",
            "工厂计划备注",
            "计划开始时间",
             "计划结束时间"
        };

        /// <summary>
        /// Null until CreaetColumnValid; entries are keyed by column name, so their order there
        /// need not match ColumnNameList.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
      
        /// <summary>
        /// 编码重复校验
        /// </summary>
        Dictionary<string, double> codeDic { get; set; } = null;

        /// <summary>
        /// Item code to Item, only for codes VaildItem found and that were not disabled.
        /// </summary>
        private Dictionary<string, Item> dicItem;

        /// <summary>
        /// Factory code to Enterprise; ProcessBusinessDataHandle reads ReqFactory from it with the
        /// indexer, so every requesting factory must have passed VaildFactory.
        /// </summary>
        private Dictionary<string, Enterprise> factoryDic { get; set; } = null;

        /// <summary>
        /// Keyed by the SchedulingProcess strings from GetEnumLabel that ValidProcess accepts;
        /// built on first use.
        /// </summary>
        private Dictionary<string, Enum> processDic { get; set; } = null;

        /// <summary>
        /// Machine code to WipResource; read with the indexer in ProcessBusinessDataHandle, so each
        /// row's machine code must have passed VaildResource.
        /// </summary>
        private Dictionary<string, WipResource> resourceDic { get; set; } = null;

        /// <summary>
        /// Accepted BillState strings from GetEnumLabel, built on first use by ValidState.
        /// </summary>
        private Dictionary<string, Enum> stateDic { get; set; } = null;

        /// <summary>
        /// Rebuilds the validator map on each call and returns this instance. 排序 and 工厂计划备注 get no
        /// entry here; the sort text is interpreted later with int.TryParse.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.字符型, true, VaildItem, true));
            ColumnValidList.Add("数量", new ValidColumn(ImportDataType.数值型, true, true));
            ColumnValidList.Add("计划开始时间", new ValidColumn(ImportDataType.日期, true, true));
            ColumnValidList.Add("计划结束时间", new ValidColumn(ImportDataType.日期, true, true));
            // The requesting factory must resolve to an enterprise of type 工厂, because it is later
            // read from factoryDic without a check.
            ColumnValidList.Add("需求工厂", new ValidColumn(ImportDataType.字符型, true, VaildFactory, true));
            ColumnValidList.Add("机台编码", new ValidColumn((ImportDataType)8, true, VaildResource, true));

            return this;
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted. Clearing the caches leaves the validators able to
        /// rebuild them lazily, but ProcessBusinessDataHandle reads dicItem, resourceDic and
        /// factoryDic directly and must run before this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (entity != null)
            {
                entity = null;
            }
            if (codeDic != null)
            {
                codeDic.Clear();
                codeDic = null;
            }
            if (dicItem != null)
            {
                dicItem.Clear();
                dicItem = null;
            }
            if (factoryDic != null)
            {
                factoryDic.Clear();
                factoryDic = null;
            }
            if (processDic != null)
            {
                processDic.Clear();
                processDic = null;
            }
            if (resourceDic != null)
            {
                resourceDic.Clear();
                resourceDic = null;
            }
            if (stateDic != null)
            {
                stateDic.Clear();
                stateDic = null;
            }
        }

        /// <summary>
        /// Requires a non-empty row array and caches already filled for every row's item, machine
        /// and requesting factory; a code missing from any of them throws KeyNotFoundException.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Only the first row's parent id is read; text that does not parse leaves prepareId at
            // 0.
            string pre = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double prepareId = 0;
            double.TryParse(pre, out prepareId);
            var prepare = RF.GetById<SchedulingBase>(prepareId);
            // Cells are taken by position: ColIndex("排序") is 2, so Sort comes from the third
            // column of each row.
            var inItems = drs.Select(p => new
            {
                ItemCode = p.Field<string>(this.ColIndex("物料编码")),
                Qty = p.Field<string>(this.ColIndex("数量")),
                StartPlanDate = p.Field<string>(this.ColIndex("计划开始时间")),
                EndPlanDate = p.Field<string>(this.ColIndex("计划结束时间")),
                ReqFactory = p.Field<string>(this.ColIndex("需求工厂")),
                Machine = p.Field<string>(this.ColIndex("机台编码")),
                Sort = p.Field<string>(this.ColIndex("排序")),
                FactoryRemark = p.Field<string>(this.ColIndex("工厂计划备注"))
            });
            #region 处理获取批次号需要的数据

            SchedulingController controller = AppRuntime.Service.Resolve<SchedulingController>();

            EntityList<Process> processs = AppRuntime.Service.Resolve<ProcessController>().GetProcess();
            Dictionary<string, Process> processDic = processs.ToDictionary(p => p.Name, p => p);
            EntityList<SchedulingBase> newItems = new EntityList<SchedulingBase>();
            #endregion
            foreach (var item in inItems)
            {
                SchedulingBase model = new SchedulingBase();
                // Each row gets its own newly requested scheduling number.
                model.No = AppRuntime.Service.Resolve<SchedulingController>().GetSchedulingCode();
                model.OrderNo = "";
                model.OrderLocked = false;
                model.SchedulingType = prepare.SchedulingType;
                model.SapOrderType = prepare.SchedulingType.ToString();
                model.SapOrderTypeDes = prepare.SchedulingType.ToLabel();
                // Process and MES process are inherited from the parent, and MesProcessName needs
                // the parent's MesProcess to be non-null.
                model.Process = prepare.Process;
                model.MesProcess = prepare.MesProcess;
                model.MesProcessName = model.MesProcess.Name;
                model.BillState = BillState.NotReleased;
                model.ItemId = dicItem[item.ItemCode].Id;
                // The machine is required here: a code missing from resourceDic throws rather than
                // leaving the machine fields empty.
                model.WipResource = resourceDic[item.Machine];
                model.Machine = model.WipResource?.Name;
                // Unreadable quantity or date text throws; since the insert comes after the loop,
                // none of the rows is saved then.
                model.Qty = decimal.Parse(item.Qty);
                model.StartPlanDate = DateTime.Parse(item.StartPlanDate);
                model.EndPlanDate = DateTime.Parse(item.EndPlanDate);
                // Two factories are kept apart: Factory comes from the parent, while ReqFactory is
                // the row's own requesting factory from the cache.
                model.Factory = prepare.Factory;
                model.ReqFactory = factoryDic[item.ReqFactory];
                // The remark is copied as read; Field<string> gives null for an empty DBNull cell.
                model.FactoryRemark = item.FactoryRemark;
                model.ReleaseFactoryDate = default;
                model.ReleaseShopDate = default;
                model.ContractNo = "";
                model.ContractLineNo = "";
                model.PreparationDate = DateTime.Today;
                model.Creator = AppRuntime.Identity.Name;
                model.State = SchedulingState.Enable;
                // Trace: "5" sets SortIndex to 5; text int.TryParse rejects leaves c at 0, so
                // SortIndex becomes 0; "-3" fails the c >= 0 check and SortIndex keeps its
                // default. Only when IsNotEmpty is false is the next index for the process
                // requested.
                if (item.Sort.IsNotEmpty())
                {
                    int c;
                    int.TryParse(item.Sort, out c);
                    if (c >= 0)
                    {
                        model.SortIndex = c;
                    }
                }
                else
                    model.SortIndex = AppRuntime.Service.Resolve<SchedulingController>().GetSortIndex(model.Process);

                newItems.Add(model);
            };

            // All records built above are written in a single batch call.
            RepositoryFactory.BatchInsert(newItems);
        }

        /// <summary>
        /// Position of the name in ColumnNameList, or -1 for a name not listed.
        /// </summary>
        int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Trace for code "B": first sight with no saved record stores -1 and passes; a second "B"
        /// in the same import is marked duplicate. When a saved record exists, its id is stored and
        /// the row fails as already present, and any later "B" is reported as a duplicate.
        /// </summary>
        bool ValidCode(object obj, out string messageTip, DataRow dr)
        {
            string code = obj.ToString();
            messageTip = String.Empty;

            if (codeDic == null)
            {
                codeDic = new Dictionary<string, double>();
            }
            if (!codeDic.ContainsKey(code))
            {
                var model = AppRuntime.Service.Resolve<SchedulingController>().GetScheduleByCode(code);
                if (model != null)
                {
                    codeDic.Add(code, model.Id);
                    messageTip = "已存在于系统".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                else
                {
                    codeDic.Add(code, -1);
                }
            }
            else
            {
                messageTip = "重复".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return false;
            }
            // Only reached with an empty message, so the result is true.
            return messageTip == string.Empty;
        }

        /// <summary>
        /// Missing or disabled codes are never cached, so each row holding one triggers a fresh
        /// lookup and gets its own message.
        /// </summary>
        bool VaildItem(object obj, out string messageTip, DataRow dr)
        {
            messageTip = String.Empty;
            string code = obj.ToString();
            if (dicItem == null)
            {
                dicItem = new Dictionary<string, Item>();
            }
            if (!dicItem.ContainsKey(code))
            {
                var model = AppRuntime.Service.Resolve<ItemController>().GetItem(code);
                if (model == null)
                {
                    messageTip = "[{0}]不存在".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                else if (model.State == State.Disable)
                {
                    messageTip = "[{0}]已禁用".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                dicItem.Add(code, model);
            }
            return true;
        }

        /// <summary>
        /// Accepts any resource the lookup returns, with no state check, and caches it by code.
        /// </summary>
        bool VaildResource(object obj, out string messageTip, DataRow dr)
        {
            messageTip = String.Empty;
            string code = obj.ToString();
            if (resourceDic == null)
            {
                resourceDic = new Dictionary<string, WipResource>();
            }
            if (!resourceDic.ContainsKey(code))
            {
                var model = AppRuntime.Service.Resolve<WipResourceController>().GetScheResourceByResCode(code);
                if (model == null)
                {
                    messageTip = "[{0}]不存在".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }

                resourceDic.Add(code, model);
            }
            return true;
        }

        /// <summary>
        /// A code that does not resolve to an enterprise of type 工厂 fails with a factory-specific
        /// message; a hit is cached for the insert step.
        /// </summary>
        bool VaildFactory(object obj, out string messageTip, DataRow dr)
        {

            messageTip = String.Empty;
            string code = obj.ToString();
            if (factoryDic == null)
            {
                factoryDic = new Dictionary<string, Enterprise>();
            }
            if (!factoryDic.ContainsKey(code))
            {
                var model = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(code, EnterpriseType.工厂);
                if (model == null)
                {
                    messageTip = "工厂[{0}]不存在".L10nFormat(code);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    return false;
                }
                factoryDic.Add(code, model);
            }
            return true;
        }

        /// <summary>
        /// The cell passes only if its text is a key of the BillState label map; the message lists
        /// every allowed key joined by commas.
        /// </summary>
        bool ValidState(object obj, out string messageTip, DataRow dr)
        {
            bool boo = true;
            messageTip = String.Empty;
            string state = obj.ToString();
            if (stateDic == null)
            {
                stateDic = typeof(BillState).GetEnumLabel();
            }
            if (!stateDic.ContainsKey(state))
            {
                messageTip = "状态只能选择".L10N() + string.Join(",", stateDic.Keys);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                boo = false;
            }
            return boo;
        }

        /// <summary>
        /// Same check as ValidState, against the SchedulingProcess label map.
        /// </summary>
        bool ValidProcess(object obj, out string messageTip, DataRow dr)
        {
            bool boo = true;
            messageTip = String.Empty;
            string process = obj.ToString();
            if (processDic == null)
            {
                processDic = typeof(SchedulingProcess).GetEnumLabel();
            }
            if (!processDic.ContainsKey(process))
            {
                messageTip = "工序只能选择".L10N() + string.Join(",", processDic.Keys);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                boo = false;
            }
            return boo;
        }

        /// <summary>
        /// Appends to the existing cell text; a DBNull cell counts as empty, and several messages
        /// on one row run together with no separator.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }
    }
}
