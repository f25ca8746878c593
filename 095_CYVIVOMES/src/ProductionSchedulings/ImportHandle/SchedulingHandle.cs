/*
 * Creates new scheduling records from imported sheet rows after checking the item and machine
 * codes they name. CreaetColumnValid registers a data type per column and, for the item and
 * machine columns, a lookup delegate. VaildItem and VaildResource cache each Item or WipResource
 * they find in dicItem and resourceDic, and AppendErrorMsg writes any failure into the row's
 * message column. ProcessBusinessDataHandle then reads cells by their position in ColumnNameList
 * and copies type, process and factory from a parent scheduling found by the first row's parent
 * id. It takes each item from the cache built during validation and inserts all new records in one
 * batch.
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
    /// Registered with a transient lifestyle; the lookup caches below are instance state filled
    /// while one import is validated.
    /// </summary>
    [Service(FallbackType = typeof(SchedulingHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class SchedulingHandle : IDisposable, IBusinessImport
    {
        #region 实体

        private SchedulingBase entity = null;
        #endregion

        /// <summary>
        /// Order matters: ColIndex turns a name into its position in this list, and rows are read
        /// by that position, so the sheet's columns must come in this same order; for example "数量"
        /// is read from column 2.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>() {
            "物料编码",
            "机台编码",
            "数量",
            "计划开始时间",
            "计划结束时间"
        };

        /// <summary>
        /// Filled by CreaetColumnValid and keyed by the names in ColumnNameList; it stays null
        /// until that call.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 编码重复校验
        /// </summary>
        Dictionary<string, double> codeDic { get; set; } = null;

        /// <summary>
        /// Item code to Item, holding only codes that VaildItem found and that were not disabled;
        /// ProcessBusinessDataHandle reads it with the indexer.
        /// </summary>
        private Dictionary<string, Item> dicItem;

        private Dictionary<string, Enterprise> factoryDic { get; set; } = null;

        /// <summary>
        /// Keyed by the strings GetEnumLabel returns for SchedulingProcess, which are the cell
        /// values ValidProcess accepts; built on first use.
        /// </summary>
        private Dictionary<string, Enum> processDic { get; set; } = null;

        /// <summary>
        /// Machine code to WipResource, holding each code VaildResource resolved.
        /// </summary>
        private Dictionary<string, WipResource> resourceDic { get; set; } = null;

        /// <summary>
        /// Accepted BillState strings from GetEnumLabel, built on first use by ValidState.
        /// </summary>
        private Dictionary<string, Enum> stateDic { get; set; } = null;

        /// <summary>
        /// Rebuilds ColumnValidList from scratch on each call and returns this instance so the call
        /// can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            // Only the item and machine codes get a lookup delegate; quantity and both dates are
            // registered with a data type alone, and their text is parsed later in
            // ProcessBusinessDataHandle.
            ColumnValidList.Add("物料编码", new ValidColumn(ImportDataType.字符型, true, VaildItem, true));
            ColumnValidList.Add("机台编码", new ValidColumn(ImportDataType.字符型, true, VaildResource, true));
            ColumnValidList.Add("数量", new ValidColumn(ImportDataType.数值型, true, true));
            ColumnValidList.Add("计划开始时间", new ValidColumn(ImportDataType.日期, true, true));
            ColumnValidList.Add("计划结束时间", new ValidColumn(ImportDataType.日期, true, true));


            return this;
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted. Each cache is cleared and set to null; the
        /// validators recreate theirs on next use because they test for null, but
        /// ProcessBusinessDataHandle indexes dicItem directly and so must run before this.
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
        /// Needs at least one row, because the parent id is read from drs[0]. Every row's item code
        /// must already be in dicItem, which VaildItem fills during validation; a code not there
        /// throws KeyNotFoundException.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Only the first row's parent id is read, so all rows are treated as children of one
            // parent; unparsable text leaves prepareId at 0.
            string pre = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double prepareId = 0;
            double.TryParse(pre, out prepareId);
            var prepare = RF.GetById<SchedulingBase>(prepareId);
            // Cells are read by position, not by header: ColIndex("计划结束时间") is 4, so the fifth
            // column of each row becomes EndPlanDate.
            var inItems = drs.Select(p => new { ItemCode = p.Field<string>(this.ColIndex("物料编码")), Machine = p.Field<string>(this.ColIndex("机台编码")), Qty = p.Field<string>(this.ColIndex("数量")), StartPlanDate = p.Field<string>(this.ColIndex("计划开始时间")), EndPlanDate = p.Field<string>(this.ColIndex("计划结束时间")) });
            #region 处理获取批次号需要的数据

            SchedulingController controller = AppRuntime.Service.Resolve<SchedulingController>();

            EntityList<Process> processs = AppRuntime.Service.Resolve<ProcessController>().GetProcess();
            Dictionary<string, Process> processDic = processs.ToDictionary(p => p.Name, p => p);
            EntityList<SchedulingBase> newItems = new EntityList<SchedulingBase>();
            #endregion
            foreach (var item in inItems)
            {
                SchedulingBase model = new SchedulingBase();
                // A new scheduling number is requested for every row.
                model.No = AppRuntime.Service.Resolve<SchedulingController>().GetSchedulingCode();
                model.OrderNo = "";
                model.OrderLocked = false;
                // Type, process, MES process and factory all come from the parent, so every
                // imported row inherits them; MesProcessName below needs the parent's MesProcess
                // to be set.
                model.SchedulingType = prepare.SchedulingType;
                model.SapOrderType = prepare.SchedulingType.ToString();
                model.SapOrderTypeDes = prepare.SchedulingType.ToLabel();
                model.Process = prepare.Process;
                model.MesProcess = prepare.MesProcess;
                model.MesProcessName = model.MesProcess.Name;
                model.BillState = BillState.NotReleased;
                model.ItemId = dicItem[item.ItemCode].Id;
                // The machine is optional here: when the code is not in resourceDic, WipResource
                // and Machine are left unset instead of failing.
                if (resourceDic != null && resourceDic.ContainsKey(item.Machine))
                {
                    model.WipResource = resourceDic[item.Machine];
                    model.Machine = model.WipResource.Name;
                }
                // decimal.Parse and DateTime.Parse throw on text they cannot read; since the
                // insert comes only after the loop, one such row stops the whole batch from being
                // saved.
                model.Qty = decimal.Parse(item.Qty);
                model.StartPlanDate = DateTime.Parse(item.StartPlanDate);
                model.EndPlanDate = DateTime.Parse(item.EndPlanDate);
                model.Factory = prepare.Factory;
                model.FactoryRemark = "";
                model.ReleaseFactoryDate = default;
                model.ReleaseShopDate = default;
                model.ContractNo = "";
                model.ContractLineNo = "";
                model.PreparationDate = DateTime.Today;
                model.Creator = AppRuntime.Identity.Name;
                model.State = SchedulingState.Enable;
                // The sort index is requested per process, once for each row.
                model.SortIndex = AppRuntime.Service.Resolve<SchedulingController>().GetSortIndex(model.Process);
                newItems.Add(model);
            };

            RepositoryFactory.BatchInsert(newItems);
        }

        /// <summary>
        /// Returns the column's position in ColumnNameList, or -1 for a name not listed, which
        /// DataRow.Field would reject.
        /// </summary>
        int ColIndex(string columnName)
        {
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// Flags codes that already exist in the system or repeat within this import. Trace for
        /// code "A": on first sight with no saved record it stores -1 and returns true; a later row
        /// with "A" takes the else branch and is marked as a duplicate. If a saved record exists,
        /// its id is stored and the row fails, and later rows with that code report a duplicate
        /// instead.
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
            // Reached only when no message was set, so this yields true.
            return messageTip == string.Empty;
        }

        /// <summary>
        /// Only found, enabled items are cached, so a missing or disabled code is looked up again
        /// on every row that holds it, and each such row gets its own message.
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
        /// Same caching as VaildItem but with no disabled check: any resource the lookup returns is
        /// accepted.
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
        /// Looks the code up as an enterprise of type 工厂 and caches each hit in factoryDic.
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
        /// Accepts the cell only if its text is a key of the BillState label map; the message lists
        /// every accepted key joined by commas.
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
        /// Concatenates onto whatever the column holds; a DBNull cell becomes an empty string, so
        /// the first message stands alone and later ones are appended with no separator.
        /// </summary>
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            row[columnName] += errorMsg;
        }
    }
}
