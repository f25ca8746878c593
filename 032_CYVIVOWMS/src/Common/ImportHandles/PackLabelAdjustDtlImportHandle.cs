/*
 * Imports a one-column sheet of serial numbers as detail lines of a pack label adjustment
 * document. CreaetColumnValid registers VaildSn as the validator of that column, and VaildSn
 * caches each accepted label in dicPackingLabel, keyed by serial. ProcessBusinessDataHandle then
 * hands the distinct serials and that cache to
 * PackingLabelAdjustController.AddnPackLabelAdjustDetail. Validation has to run before processing,
 * because processing reads the cache that validation fills. Failures are never thrown back to the
 * caller; they are appended as text to each row's message column.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Common.ImportHandles
{
    [CYVIVO.Services.Service(ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle.Transient, FallbackType = typeof(PackLabelAdjustDtlImportHandle))]
    public class PackLabelAdjustDtlImportHandle : IBusinessImport, IDisposable
    {
        /// <summary>
        /// sn_Index is used both on this list and as a row field position, so the serial must be
        /// the first column.
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "序列号"               //序列号
        };
        /// <summary>
        /// 序列号
        /// </summary>
        public const int sn_Index = 0;

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // Keyed by the header text, so changing the entry in ColumnNameList changes which
            // column gets validated.
            ColumnValidList.Add(ColumnNameList[sn_Index], new ValidColumn(ImportDataType.IsString, true, VaildSn, true));

            // Returns this so the call can be chained.
            return this;
        }
        /// <summary>
        /// Created by the first VaildSn call and shared by every later row, which is how duplicates
        /// and mixed items are caught across rows.
        /// </summary>
        private Dictionary<string, CYVIVO.Packages.ItemLabels.PackingLabel> dicPackingLabel = null;
        /// <summary>
        /// Drops the cache, so a reused instance starts with no accepted serials.
        /// </summary>
        public void Dispose()
        {
            if (dicPackingLabel != null)
            {
                dicPackingLabel.Clear();
                dicPackingLabel = null;
            }
        }
        /// <summary>
        /// 序列号验证
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="messageTip"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        bool VaildSn(object obj, out string messageTip, DataRow dr)
        {

            // Every path returns true; a rejected serial is marked only by text in the row's
            // message column, which ProcessBusinessDataHandle checks before doing any work.
            messageTip = string.Empty;
            // obj must be non-null here, since ToString is called on it directly.
            string sn = obj.ToString();
            if (dicPackingLabel == null)
                dicPackingLabel = new Dictionary<string, CYVIVO.Packages.ItemLabels.PackingLabel>();
            //序列号重复验证
            if (dicPackingLabel.ContainsKey(sn))
            {
                // The dictionary compares keys exactly, so serials that differ only in case or
                // spacing are not treated as repeats.
                messageTip = "序列号不能重复;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            var packLabel = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetPackingLabel(sn, true, null);
            //序列号不存在
            if (packLabel == null)
            {
                messageTip = "序列号标签不存在".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;

            }
            //序列号已作废
            if (packLabel.IsScrapped)
            {
                messageTip = "序列号已作废;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;

            }
            // The label's serial record must exist and be in OutStorage state; any other state
            // rejects the row.
            var snData = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDataByLabelId(packLabel.Id);
            if (snData == null)
            {
                messageTip = "序列号不存在;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //序列号状态验证
            if (snData.SNState != SNState.OutStorage)
            {
                messageTip = "序列号的序列状态不是出库状态;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;

            }
            //物料ID一致性验证
            if (dicPackingLabel.Any(p => p.Value.ItemId != packLabel.ItemId))
            {
                // The first accepted label fixes the item: if row 1 has item 5, a later row with
                // item 7 is rejected. Rejected rows never enter the cache, so they cannot set the
                // item.
                messageTip = "导入的序列号的物料必须一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // 检查是否是PCB组合件物料,并阻止PCB组合件物料的导入
            bool isCombinationItem = AppRuntime.Service.Resolve<PackingLabelExController>().ValidIsPcbCombineItem(packLabel.ItemId.Value);
            // PCB combination items are refused even when every earlier check has passed;
            // ItemId.Value means the label is expected to carry an item here.
            if (isCombinationItem)
            {
                messageTip = "物料是PCB组合板,不能导入;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // Only a serial that passed every check is cached, so the cache holds exactly the rows
            // sent to the controller.
            dicPackingLabel.Add(sn, packLabel);
            return true;

        }
        /// <summary>
        /// 处理业务数据
        /// </summary>
        /// <param name="drs"></param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch does nothing.
            if (drs.Any())
            {
                //校验是否已经有提示信息 有就不在进行业务处理
                if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                    return;


                // Reads the serial by column position sn_Index, not by header name.
                var rows = drs.Select(g => Tuple.Create(g.Field<string>(sn_Index), g));

                // The parent document id is taken from the first row only, so the whole batch goes
                // to that one document; if it fails to parse, docId stays 0.
                var parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
                double.TryParse(parentId, out double docId);
                // Distinct is a second guard, since VaildSn already rejects repeated serials.
                var snLst = rows.Select(p => p.Item1).Distinct().ToList();
                try
                {
                    AppRuntime.Service.Resolve<PackingLabelAdjustController>().AddnPackLabelAdjustDetail(docId, snLst, dicPackingLabel);
                }
                catch (Exception ex)
                {
					// With a direct data connection the exception's own message is shown;
					// otherwise the inner exception's message is used when one exists.
					string errorMsg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                    // The batch is handled as one call, so a failure is reported on the first row
                    // only.
                    AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, errorMsg);
                }

            }


        }
        public void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends rather than replaces, so several failures on one row accumulate; a DBNull
            // cell turns into an empty string, so the first message starts clean.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
    }



}
