/*
 * Validates and imports rows that pair a wave-plan allocation line number with a serial number,
 * then saves each accepted pair as a WavePlanSn record. The validators that CreaetColumnValid
 * registers each receive one row. VaildAssignId fills a cache of allocation lines, and VaildSn
 * reads that cache, so for any row the allocation check must run before the serial check. VaildSn
 * checks the serial's label, item, serial state and match with the allocation, and caches the
 * labels that pass. ProcessBusinessDataHandle builds records from those caches, and errors are
 * appended to each row's message column rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using StringExtension = System.StringExtension;
using ServiceLifeStyle = CYVIVO.Services.ServiceLifeStyle;

namespace CYVIVO.WMS.Shipment.ImportHandles
{
    [Service(FallbackType = typeof(WavePlanSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class WavePlanSnImportHandle : IDisposable, IBusinessImport
    {
        #region 属性
        /// <summary>
        /// Keyed by the entries of ColumnNameList, so the two must agree; it is filled only by
        /// CreaetColumnValid.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters: ColIndex returns a position in this list and that position is used as the
        /// DataRow column index, so index 0 must be the allocation line column and index 1 the
        /// serial column of the imported table.
        /// </summary>
        public List<string> ColumnNameList
        {
            get;
            set;
        } = new List<string>
        {
            "分配行号",
            "序列号"
        };

        /// <summary>
        /// Allocation lines found by VaildAssignId, keyed by line number. VaildSn treats a missing
        /// key as an error already reported and skips the row, and ProcessBusinessDataHandle takes
        /// WavePlanAssignId from here.
        /// </summary>
        private Dictionary<string, WavePlanAssign> dicWavePlanAssign;
        /// <summary>
        /// Labels of serials that passed every VaildSn check, keyed by serial. They are used to
        /// reject a serial repeated later in the same import and to supply PackageNo, Qty and
        /// ItemId when saving.
        /// </summary>
        private Dictionary<string, PackingLabelEx> dicPackingLabel;
        /// <summary>
        /// A second set of allocation lines, filled only for rows whose serial passed, and read by
        /// ValLabel for the field-by-field comparison.
        /// </summary>
        private Dictionary<string, WavePlanAssign> dicAssign;
        #endregion 属性

        #region 创建列校验字典
        /// <summary>
        /// 创建列校验字典
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>
            {
                { ColumnNameList[0], new ValidColumn(ImportDataType.String,true,new Validation(VaildAssignId),true) },
                { ColumnNameList[1], new ValidColumn(ImportDataType.String,true,new Validation(VaildSn),true) }
            };

            // Returns the same instance so the call can be chained.
            return this;
        }
        #endregion 创建列校验字典

        #region 释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Each cache is created lazily inside a validator, so any of them may still be null
            // here.
            if (dicWavePlanAssign != null)
            {
                dicWavePlanAssign.Clear();
                dicWavePlanAssign = null;
            }
            if (dicPackingLabel != null)
            {
                dicPackingLabel.Clear();
                dicPackingLabel = null;
            }
            if (dicAssign != null)
            {
                dicAssign.Clear();
                dicAssign = null;
            }
        }
        #endregion 释放资源

        #region 校验分配行号格式
        private bool VaildAssignId(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var assignId = obj.ToString();
            // The wave plan id comes from the parent id column, and a non-numeric value makes the
            // check return false with no message, unlike every other error here.
            var waveplanid = dr[ImportDataHandle.ParentId].ToString().Trim();
            double waveid = 0;
            if (!double.TryParse(waveplanid, out waveid))
                return false;

            if (dicWavePlanAssign == null)
                dicWavePlanAssign = new Dictionary<string, WavePlanAssign>();
            // A cached line number is not looked up again, so repeated rows for one line cost a
            // single query. A line that was not found is not cached, so each later row with it is
            // queried and reported again.
            if (!dicWavePlanAssign.ContainsKey(assignId))
            {
                var wavePlanAssign = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanAssignByAssignId(waveid, assignId);
                if (wavePlanAssign != null)
                {
                    dicWavePlanAssign.Add(assignId, wavePlanAssign);
                }
                else
                {
                    // A missing line is reported in the message column but true is still returned,
                    // so the row is marked failed through its message.
                    messageTip = StringExtension.L10nFormat("分配行号:{0}的分配明细不存在", assignId);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName,messageTip);
                }
            }
            return true;
        }
        #endregion 校验分配行号格式

        #region 校验序列号格式
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;

            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, PackingLabelEx>();
            }
            if (dicAssign == null)
                dicAssign = new Dictionary<string, WavePlanAssign>();

            var sn = obj.ToString();
            // Reads the allocation line by column position 0, which relies on the order of
            // ColumnNameList.
            var assignId = dr[ColIndex(ColumnNameList[0])].ToString();

            // If the allocation line was not found, VaildAssignId has already reported it, so the
            // serial checks are skipped and the row is not reported twice.
            if (dicWavePlanAssign == null || dicWavePlanAssign.Count == 0 
                || !dicWavePlanAssign.ContainsKey(assignId))
                return true;

            // Only serials that passed every check are cached, so this rejects the second
            // occurrence of a valid serial. For example, with rows ("3","A1") and ("4","A1"), the
            // first row caches A1 and the second gets the "already exists" message.
            if (dicPackingLabel.ContainsKey(sn))
            {
                messageTip = StringExtension.L10N("序列号已经存在，不能再导入;"); 
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            var packSN = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn);
            if (packSN == null || packSN.IsSequence == false)
            {
                messageTip = StringExtension.L10N("序列号不存在或已作废或非序列号标签;");
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //标签的物料与发运分配行的物料一致，校验物料是不是序列号管理
            double itemId = dicWavePlanAssign[assignId].ItemId;
            // The label's item must equal the item of the allocation line.
            if (itemId != packSN.ItemId)
            {
                messageTip = StringExtension.L10N("物料与发运明细的物料不一致;");
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            var waveplanid = dr[ImportDataHandle.ParentId].ToString().Trim();
            double waveid = 0;
            // The parse result is ignored, so a non-numeric id leaves waveid at 0 for the
            // allocation lookup below.
            double.TryParse(waveplanid, out waveid);

            var itemController = AppRuntime.Service.Resolve<ItemExtController>();
            var item = itemController.GetItemStockData(packSN.ItemId.Value);
            // The item's stock data must mark it as serial-number managed.
            if (!itemController.CheckIsSerialNumber(item))
            {
                messageTip = StringExtension.L10N("物料必须是序列号管理;");
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            //校验可用序列号
            var snLabel = AppRuntime.Service.Resolve<PackingLabelSnService>().GetPackingLabelSn(packSN.No);
            // The serial must be in the serial-state table with state Imported, and any other
            // state is rejected.
            if (snLabel == null || snLabel.SNState != SNState.Imported)
            {
                messageTip = StringExtension.L10N("序列号不存在序列号状态表中或序列状态不是入库;");
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            else
            {
                // Only at this point, after all checks have passed, are the label and a fresh
                // allocation lookup cached for saving and for ValLabel.
                if (!dicPackingLabel.ContainsKey(sn))
                {
                    dicPackingLabel.Add(sn, packSN);
                }
                if (!dicAssign.ContainsKey(assignId))
                {
                    var assign = AppRuntime.Service.Resolve<WavePlanController>().GetWavePlanAssignByAssignId(waveid, assignId);
                    dicAssign.Add(assignId, assign);
                }
            }

            // The label is read again by serial. A missing label is reported, and otherwise
            // ValLabel compares it and the serial-state record against the allocation.
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(sn);
            if (label == null)
            {
                messageTip = StringExtension.L10nFormat("序列号:{0}不存在标签表中;", sn);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                ValLabel(snLabel, label, dr, assignId);
            }
            return true;
        }
        #endregion 校验序列号格式

        #region 校验导入标签与波次单分配数据是否匹配
        /// <summary>
        /// Compares nine fields: lot, item and extended property come from the label, and stock
        /// state, project, task, owner, location and LPN come from the serial-state record. Every
        /// mismatch appends its own message, so one row can collect several, and failures show only
        /// in the message column.
        /// </summary>
        private void ValLabel(CYVIVO.WMS.Common.PackingLabelSn snLabel, PackingLabelEx label, DataRow dr, string assignId)
        {
            string messageTip = string.Empty;
            var waveAssign = dicAssign[assignId];
            //批次号
            if (label.Lot != waveAssign?.PickingLotCode)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的拣货批次号:{1}与序列号标签表批次号:{2}不一致;", assignId,
                    waveAssign?.PickingLotCode, label?.Lot);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //物料
            if (label.ItemId != waveAssign?.ItemId)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配物料与序列号标签表物料不一致;", assignId);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //物料扩展属性
            if (label.ItemExtPropName != waveAssign?.ItemExtPropName)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配物料扩展属性:{1}与序列号标签表物料扩展属性:{2}不一致;", assignId,
                    waveAssign?.ItemExtPropName, label?.ItemExtPropName);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //库存状态
            if (snLabel.OnhandState != waveAssign?.PickingState)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配拣货库存状态:{1}与序列号标签表库存状态:{2}不一致;", assignId,
                    waveAssign?.PickingState, snLabel?.OnhandState);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //项目号
            if (snLabel.ProjectNo != waveAssign?.PickingLotLpnOnhand.ProjectNo)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配拣货项目号:{1}与序列号标签表项目号:{2}不一致;", assignId,
                    waveAssign?.PickingLotLpnOnhand.ProjectNo, snLabel?.ProjectNo);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //拣货任务号
            if (snLabel.TaskNo != waveAssign?.PickingLotLpnOnhand.TaskNo)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配拣货任务号:{1}与序列号标签表任务号:{2}不一致;", assignId,
                    waveAssign?.PickingLotLpnOnhand.TaskNo, snLabel?.TaskNo);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //货主
            if (snLabel.StorerCode != waveAssign?.PickingLotLpnOnhand.StorerCode)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配拣货货主:{1}与序列号标签表货主:{2}不一致;", assignId,
                    waveAssign?.PickingLotLpnOnhand.StorerCode, snLabel?.StorerCode);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //库位
            if (snLabel.StorageLocationId != waveAssign?.PickingStorageLocationId)
            {
                // The location is compared by id but reported by the allocation's location name
                // and the serial's location code.
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配拣货库位:{1}与序列号标签表库位:{2}不一致;", assignId,
                    waveAssign?.PickingStorageLocationName, snLabel?.StorageLocation?.Code);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            //lpn
            if (snLabel.Lpn != waveAssign?.PickingLpn)
            {
                messageTip = StringExtension.L10nFormat("分配行号:{0}的分配拣货LPN:{1}与序列号标签表LPN:{2}不一致;", assignId,
                    waveAssign?.PickingLpn, snLabel?.Lpn);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
        }
        #endregion 校验导入标签与波次单分配数据是否匹配

        #region 处理导入SN数据
        /// <summary>
        /// If any row already carries a message, nothing is saved. Otherwise the rows are handled
        /// one by one: a serial already linked to this wave plan is skipped without a message, and
        /// a new WavePlanSn takes package number, quantity and item from the cached label and the
        /// line id from the cached allocation.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;

            //混合导入数据
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;

            var listRow = from g in drs
                          select new
                          {
                              SN = g.Field<string>(ColIndex("序列号")),
                              AssignId = g.Field<string>(ColIndex("分配行号")),
                              DetailInfo = g
                          };
            // The wave plan id is read from the first row only and applied to every row of the
            // batch.
            var waveplanid = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double waveid = 0;
            double.TryParse(waveplanid, out waveid);
            foreach (var item in listRow)
            {
                try
                {
                    var wavePlansn = AppRuntime.Service.Resolve<WavePlanController>()
                        .GetWavePlanSnBySnData(waveid, item.SN);
                    if (wavePlansn == null)
                    {
                        wavePlansn = new WavePlanSn();
                        wavePlansn.AssignId = item.AssignId;
                        wavePlansn.PackageNo = dicPackingLabel[item.SN].PackageNo;
                        wavePlansn.SN = item.SN;
                        wavePlansn.Qty = dicPackingLabel[item.SN].Qty;
                        wavePlansn.ItemId = dicPackingLabel[item.SN].ItemId.Value;
                        wavePlansn.WavePlanId = waveid;
                        wavePlansn.WavePlanAssignId = dicWavePlanAssign[item.AssignId].Id;
                        RepositoryFactory.Save(wavePlansn);
                    }
                }
                catch (Exception ex)
                {
                    // A failed row does not stop the loop. Its message is the exception's own when
                    // connecting directly, and otherwise the inner exception's if there is one.
                    string sErr = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
                    AppendErrorMsg(item.DetailInfo, ImportDataHandle.MessageColumnName, sErr);

                }

            }
        }
        #endregion 处理导入SN数据

        #region 算法
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in the list.
            return this.ColumnNameList.IndexOf(columnName);
        }

        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Appends rather than overwrites, so several checks on one row build up one combined
            // message.
            row[columnName] = row[columnName]?.ToString() + errorMsg;
        }
        #endregion
    }
}
