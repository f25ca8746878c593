/*
 * Checks imported rows that pair an allocation ID with a serial number against a replenish plan.
 * It then saves each new pairing as a ReplenishSn and moves the serial numbers to the picking
 * state. CreaetColumnValid registers VaildAssignId and VaildSn as column validators, and they fill
 * three dictionaries that ProcessBusinessDataHandle reads later, so validation and processing must
 * run on the same instance and in that order. Validators report problems by appending text to the
 * row's message column rather than by returning false. Any message on any row makes processing
 * skip the whole batch.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Kittings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment.ImportHandles
{
    [Service(FallbackType = typeof(ReplenishPlanSnImportHandle), ServiceLifeStyle = ServiceLifeStyle.EachDependency)]
    public class ReplenishPlanSnImportHandle : IDisposable, IBusinessImport
    {
        #region DataValId      
        /// <summary>
        /// Plan details cached by allocation ID and filled only when the lookup succeeds. VaildSn
        /// checks nothing for a row whose allocation ID is not cached, and
        /// ProcessBusinessDataHandle reads LineNo and Id from here.
        /// </summary>
        private Dictionary<string, ReplenishPlanDetail> dicReplenishPlanDetail;
        /// <summary>
        /// Labels of serial numbers that passed the checks up to the serial-state check, keyed by
        /// serial number. A repeated serial within one import is rejected through this cache, and
        /// after processing every key here is set to the picking state.
        /// </summary>
        private Dictionary<string, CYVIVO.WMS.Common.PackingLabelEx> dicPackingLabel;
        /// <summary>
        /// Lot code of each allocation, fetched once per allocation ID and compared with each
        /// serial label's lot.
        /// </summary>
        private Dictionary<string, string> dicAssignIdLotCode;
        #endregion      

        /// <summary>
        /// Column name to validator, filled by CreaetColumnValid.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

        /// <summary>
        /// 列名序列
        /// </summary>
        public List<string> ColumnNameList
        {
            // ColIndex turns a name into its position in this list, and that position is used
            // directly as the DataRow column index, so the imported columns must follow this
            // order.
            get;
            set;
        } = new List<string>()
                {
                    "分配ID",
                    "序列号"
                };

        /// <summary>
        /// Both columns are required strings, keyed by list entries 0 and 1. Returns this so the
        /// call can be chained.
        /// </summary>
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();

            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, VaildAssignId));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true, VaildSn));  
            return this;
        }

        /// <summary>
        /// Each cache is null-checked first, so calling this before validation created them does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (dicReplenishPlanDetail != null)
            {
                dicReplenishPlanDetail.Clear();
                dicReplenishPlanDetail = null;
            }
            if (dicPackingLabel != null)
            {
                dicPackingLabel.Clear();
                dicPackingLabel = null;
            }
            if (dicAssignIdLotCode != null)
            {
                dicAssignIdLotCode.Clear();
                dicAssignIdLotCode = null;
            }
        }

        /// <summary>
        /// 验证分配ID是否存在
        /// </summary>
        /// <param name="obj">验证的值</param>
        /// <param name="messageTip">返回的错误信息</param>
        /// <param name="dr">改行数据</param>
        /// <returns>验证是否通过，True：通过，False：不通过</returns>
        private bool VaildAssignId(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            string assignId = obj.ToString();
            // The parent ID identifies the replenish plan and must parse as a number. When it does
            // not, this is the only path that returns false, and no message is written.
            string parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
            double id = 0;
            if (!double.TryParse(parentId, out id))
                return false;
            if (dicReplenishPlanDetail == null)
                dicReplenishPlanDetail = new Dictionary<string, ReplenishPlanDetail>();            
            // Each allocation ID is looked up once. A failed lookup is not cached, so a repeated
            // bad ID is queried again and gets its own message on every row.
            if (!dicReplenishPlanDetail.ContainsKey(assignId))
            {
                var replendishPlanDetail = AppRuntime.Service.Resolve<ReplenishPlanController>().GetReplenishPlanDetailByAssignId(id, assignId);
                if (replendishPlanDetail == null)
                {
                    messageTip = "分配ID:{0}的分配明细不存在或分配明细状态是已关闭或已执行".L10nFormat(assignId);
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
                else
                {
                    dicReplenishPlanDetail.Add(assignId, replendishPlanDetail);
                }
            }
            // Returns true even when the lookup failed; the failure is carried only by the
            // appended message.
            return true;
        }

        /// <summary>
        ///  验证序列号数据
        /// </summary>
        /// <param name="obj">验证的值</param>
        /// <param name="messageTip">返回的错误信息</param>
        /// <param name="dr">改行数据</param>
        /// <returns>验证是否通过，True：通过，False：不通过</returns>
        private bool VaildSn(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            if (dicPackingLabel == null)
            {
                dicPackingLabel = new Dictionary<string, CYVIVO.WMS.Common.PackingLabelEx>();
            }
            if (dicAssignIdLotCode == null)
                dicAssignIdLotCode = new Dictionary<string, string>();
            var sn = obj.ToString();
            // Reads the allocation ID by the position of the first column name, that is index 0.
            var assignId = dr[ColIndex(ColumnNameList[0])].ToString();
            // No serial checks run unless this allocation ID is already cached by a successful
            // lookup in VaildAssignId.
            if (dicReplenishPlanDetail == null || dicReplenishPlanDetail.Count == 0 || !dicReplenishPlanDetail.ContainsKey(assignId))
                return true;
            // Only serials that got as far as the cache insert below are in the dictionary, so a
            // serial seen earlier in this import is reported as a duplicate.
            if (dicPackingLabel.ContainsKey(sn))
            {
                messageTip = "序列号已经存在，不能再导入;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            var packingLabel = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>().GetPackingLabel(sn);
            // The label must exist and be marked as a sequence (serial) label.
            if (packingLabel == null || packingLabel.IsSequence == false)
            {
                messageTip = "序列号不存在或已作废或非序列号标签;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The label's item must equal the item of the allocation's plan detail.
            var itemId = dicReplenishPlanDetail[assignId].ItemId;
            if (itemId != packingLabel.ItemId)
            {
                messageTip = "物料与发运明细的物料不一致;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            var parentId = dr[ImportDataHandle.ParentId].ToString().Trim();
            double persentId = 0;
            // The parse result is ignored; an unparsable ID leaves persentId at 0.
            double.TryParse(parentId, out persentId);
            var replenishPlan = RF.GetById<CYVIVO.WMS.Shipment.ReplenishPlan>(persentId);
            var itemExtController = AppRuntime.Service.Resolve<WMS.Common.ItemExtController>();
            var stockData = itemExtController.GetItemStockData(packingLabel.ItemId.Value);           
            // The item's stock data must say it is serial-number managed.
            if (!itemExtController.CheckIsSerialNumber(stockData))
            {
                messageTip = "物料必须是序列号管理;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // When the plan's source and stay warehouses are the same and the item's serial model
            // is WithoutSerial, the serial is reported as not needing import.
            if (replenishPlan.SourceWarehouseId == replenishPlan.StayWarehouseId && stockData.SerialModel == Common.SerialModel.WithoutSerial)
            {
                messageTip = "序列号:{0}不需要导入;".L10nFormat(sn);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }

            var labelSnData = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelSnService>().GetLabelSnLocationDataByLabelId(packingLabel.Id);
            // The serial must have a location record whose state is In.
            if (labelSnData == null || labelSnData.SNState != Common.SNState.In)
            {
                messageTip = "序列号不存在序列号状态表中或序列状态不是入库;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            // The serial is cached before the lot check, so one with a lot mismatch is still in
            // the cache. Its message still stops ProcessBusinessDataHandle for the batch.
            if (!dicPackingLabel.ContainsKey(sn))
            {
                dicPackingLabel.Add(sn, packingLabel);
            }
            if (!dicAssignIdLotCode.ContainsKey(assignId))
            {
                // The lot code is fetched once per allocation ID and reused for every later serial
                // of that allocation.
                var replenishPlanAssign = AppRuntime.Service.Resolve<ReplenishPlanController>().GetReplenishPlanAssign(persentId, assignId);
                dicAssignIdLotCode.Add(assignId, replenishPlanAssign.Lot.Code);
            }
            var labelEx = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelExService>().GetPackingLabel(sn);
            if (labelEx == null)
            {
                messageTip = "序列号:{0}不存在标签表中;".L10nFormat(sn);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                return true;
            }
            string lot = string.Empty;
            // Compares the allocation's lot code with the lot on the serial's label; a difference
            // appends a message naming both lots.
            if (dicAssignIdLotCode.TryGetValue(assignId, out lot) && labelEx.Lot != lot)
            {
                messageTip = "分配ID:{0}的分配批次号:{1}与序列号标签表批次号:{2}不一致;".L10nFormat(assignId, lot, labelEx?.Lot);
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            return true;
        }
        /// <summary>
        /// Skips an empty batch and any batch in which a row has a message, so one bad row blocks
        /// all rows. Takes the plan ID from the first row and loads the ReplenishSn records already
        /// saved for these serials in that plan. It then creates a record for each serial not yet
        /// present, filling it from the caches built during validation.
        /// </summary>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            if (drs.Length == 0)
                return;
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
                return;

            var clos = from g in drs select new
            {
                SN = g.Field<string>(ColIndex("序列号")),
                AssignId = g.Field<string>(ColIndex("分配ID")),
                DetailInfo = g
            };

            var parentId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
            double replendishId = 0;
            double.TryParse(parentId, out replendishId);

            List <string> sns = clos.Select(p => p.SN).ToList();
            EntityList<ReplenishSn> replenishSnList = AppRuntime.Service.Resolve<ReplenishPlanController>().GetReplenishSnBySns(replendishId, sns);

            foreach (var col in clos)
            {               
                try
                {
                    // Existing records are left untouched; only serials without a saved record get
                    // a new one.
                    ReplenishSn replenishSn = replenishSnList.FirstOrDefault(p => p.SN == col.SN);
                    if (replenishSn == null)
                    {
                        replenishSn = new ReplenishSn();
                        replenishSn.LineNo = dicReplenishPlanDetail[col.AssignId].LineNo;
                        replenishSn.AssignId = col.AssignId;
                        replenishSn.PackageNo = dicPackingLabel[col.SN].PackageNo;
                        replenishSn.SN = col.SN;
                        replenishSn.Qty = dicPackingLabel[col.SN].Qty;
                        replenishSn.ItemId = dicPackingLabel[col.SN].ItemId.Value;
                        replenishSn.ReplenishPlanId = replendishId;
                        replenishSn.ReplenishPlanDetailId = dicReplenishPlanDetail[col.AssignId].Id;
                        // Each record is saved on its own, so an exception affects only that row
                        // and is written to its message cell.
                        RepositoryFactory.Save(replenishSn);
                    }
                }
                catch (Exception e)
                {
                    // When ConnectDataDirectly is true the exception's own message is used.
                    // Otherwise the inner exception's message is used if there is one.
                    var message = AppRuntime.Location.ConnectDataDirectly ? e.Message : (e.InnerException ?? e).Message;
                    AppendErrorMsg(col.DetailInfo, ImportDataHandle.MessageColumnName, message);
                }
            }
            var packingLabelSnService = AppRuntime.Service.Resolve<WMS.Labels.PackingLabelSnService>();
            // Covers every cached serial, whether or not its save in the loop above succeeded.
            packingLabelSnService.UpdatePackingLabelSnState(dicPackingLabel.Keys.ToList(),  Common.SNState.Picking);        
        }

        /// <summary>
        /// 查询列索引
        /// </summary>
        /// <param name="columnName">列名称</param>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // Returns -1 for a name that is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }

        /// <summary>
        /// 错误信息添加到导入列中
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnName"></param>
        /// <param name="errorMsg"></param>
        private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Concatenates onto the existing cell text, so messages from several checks pile up in
            // one cell. Each message carries its own trailing separator.
            row[columnName] += errorMsg;
        }      
    }
}
