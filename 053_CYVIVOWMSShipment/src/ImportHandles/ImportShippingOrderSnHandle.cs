/*
 * Imports serial numbers for shipping order lines, one row per serial. The line-number and
 * serial-number validators look up the order detail, packing label, item stock data, serial state
 * and assignment. They cache these in dictionaries and never reject a row by return value: each
 * problem is appended to the row's message column. VaildSn relies on the detail cached by
 * VaildLineNo for the same row, so line validation has to run first. ProcessBusinessDataHandle
 * runs only when no row carries a message. It saves a ShippingOrderSn per new serial from the
 * cached data, then marks every cached label's serial state Sellout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using CYVIVO.Services;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Common.ImportHelper;
using CYVIVO.WMS.Labels;
using CYVIVO.LES;

namespace CYVIVO.WMS.Shipment.ImportHandles
{
  [Service(FallbackType = typeof(ImportShippingOrderSnHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
  public class ImportShippingOrderSnHandle : IDisposable, IBusinessImport
  {
    #region ImportStockInOrderHandleHelper

    /// <summary>
    /// Name of the DataRow column holding the parent shipping order id, read as a double. It is not
    /// in ColumnNameList, so it is found by name rather than by position.
    /// </summary>
    public const string ShippingOrderId = "SHIPPINGORDERID";

    /// <summary>
    /// Expected headers in order. ColIndex returns a position in this list and rows are indexed by
    /// that position, so the imported columns must appear in exactly this order.
    /// </summary>
    public List<string> ColumnNameList { get; set; } = new List<string>() { "行号", "序列号", "分配ID" };

    /// <summary>
    /// Order details keyed by line-number text, filled by VaildLineNo. VaildSn and
    /// ProcessBusinessDataHandle read from it.
    /// </summary>
    private Dictionary<string, ShippingOrderDetail> dicShippingOrderDetail;

    /// <summary>
    /// Assignments keyed by assignment id, filled by ValidateSoAssign once an assignment has been
    /// found.
    /// </summary>
    private Dictionary<string, ShippingOrderAssign> dicShippingOrderAssign;

    /// <summary>
    /// Packing labels keyed by serial text. It detects repeated serials within the import and
    /// supplies Qty, ItemId and the label ids whose state is updated after saving.
    /// </summary>
    private Dictionary<string, PackingLabelEx> dicPackingLabel;

    #endregion ImportStockInOrderHandleHelper

    #region IBusinessImport

    public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

    /// <summary>
    /// Line-number and serial columns get validation callbacks; the assignment-id column gets none.
    /// </summary>
    public IBusinessImport CreaetColumnValid()
    {
      ColumnValidList = new Dictionary<string, ValidColumn>();
      ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Int, true, new Validation(VaildLineNo), true));
      ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true, new Validation(VaildSn), true));
      ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.String, false, true));
      return this;
    }

    /// <summary>
    /// Clears and drops the caches; the validators recreate them lazily if called again.
    /// </summary>
    public void Dispose()
    {
      if (dicShippingOrderDetail != null)
      {
        dicShippingOrderDetail.Clear();
        dicShippingOrderDetail = null;
      }
      if (dicShippingOrderAssign != null)
      {
        dicShippingOrderAssign.Clear();
        dicShippingOrderAssign = null;
      }
      if (dicPackingLabel != null)
      {
        dicPackingLabel.Clear();
        dicPackingLabel = null;
      }
    }

    /// <summary>
    /// Always returns true; failures are reported only through the row's message column, which
    /// ProcessBusinessDataHandle checks before saving anything.
    /// </summary>
    private bool VaildLineNo(object obj, out string messageTip, DataRow dr)
    {
      messageTip = string.Empty;
      if (dicShippingOrderDetail == null)
      {
        dicShippingOrderDetail = new Dictionary<string, ShippingOrderDetail>();
      }
      string lineNo = obj.ToString();
      // Each distinct line number hits the service once. Later rows with the same line reuse the
      // cached detail.
      if (!dicShippingOrderDetail.ContainsKey(lineNo))
      {
        double soId = dr.Field<double>(ShippingOrderId);
        ShippingOrderDetail soDetail = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetail(soId, lineNo);
        if (soDetail != null)
        {
          dicShippingOrderDetail.Add(lineNo, soDetail);
        }
        else
        {
          messageTip = "行号不存在于系统;".L10N();
          AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
        }
      }
      // Runs for cached lines too, so every row on a delivered line gets the message, not just the
      // first one.
      if (dicShippingOrderDetail.ContainsKey(lineNo) && dicShippingOrderDetail[lineNo].OrderState == ShippingOrderState.Delivery)
      {
        messageTip = "行号对应的发运单明细已经发货，不能再导入序列数据;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
      }
      return true;
    }

    private bool VaildSn(object obj, out string messageTip, DataRow dr)
    {
      messageTip = string.Empty;
      if (dicPackingLabel == null)
      {
        dicPackingLabel = new Dictionary<string, PackingLabelEx>();
      }
      if (dicShippingOrderAssign == null)
      {
        dicShippingOrderAssign = new Dictionary<string, ShippingOrderAssign>();
      }
      string snNo = obj.ToString();
      // Line number and assignment id are read by their positions in ColumnNameList.
      string lineNo = dr[ColIndex(ColumnNameList[0])].ToString();
      string assignId = dr[ColIndex(ColumnNameList[2])].ToString();
      // With no cached detail, the line validator has already flagged the row, so serial checks
      // are skipped.
      if (dicShippingOrderDetail == null || dicShippingOrderDetail.Count == 0 || !dicShippingOrderDetail.ContainsKey(lineNo))
        return true;
      // The first occurrence of a serial is cached below. Any later row with the same serial is
      // flagged and goes no further.
      if (dicPackingLabel.ContainsKey(snNo))
      {
        messageTip = "序列号已经存在，不能再导入;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
        return true;
      }
      PackingLabelEx packingLabel = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(snNo, false);
      if (packingLabel == null || !packingLabel.IsSequence)
      {
        messageTip = "序列号不存在或已作废或非序列号标签;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
        return true;
      }
      // ItemId.Value assumes the label found above carries an item id.
      ItemStockData itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(packingLabel.ItemId.Value);
      LabelSnBaseData snLabel = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDataByLabelId(packingLabel.Id);
      // Adds messages without stopping. The label is still cached, which is harmless because any
      // message blocks processing.
      ValidateSnData(packingLabel, itemStockData, snLabel, assignId, dicShippingOrderDetail[lineNo], dr);
      if (!dicPackingLabel.ContainsKey(snNo))
      {
        dicPackingLabel.Add(snNo, packingLabel);
      }
      double shippingOrderId = dr.Field<double>(ShippingOrderId);
      // View properties are eager-loaded so ValidateSoAssign can read PickingLot.Code and
      // Lot.Code.
      ShippingOrderAssign assign = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssignByAssignId(shippingOrderId, dicShippingOrderDetail[lineNo].Id, assignId,
                 new EagerLoadOptions().LoadWithViewProperty());
      ValidateSoAssign(assign, packingLabel, assignId, dicShippingOrderAssign, lineNo, dr);
      return true;
    }

    /// <summary>
    /// Checks run independently, so one row can collect several messages. The assignment is cached
    /// only when it was found.
    /// </summary>
    private void ValidateSoAssign(ShippingOrderAssign shippingOrderAssign, PackingLabelEx labelData, string assignId, Dictionary<string, ShippingOrderAssign> dicShippingOrderAssign, string lineNo, DataRow dr)
    {
      string errorMsg = string.Empty;
      if (shippingOrderAssign == null)
      {
        errorMsg = "分配ID:{0}必须在订单分配页签存在且必须与明细行号:{1}一致;".L10nFormat(assignId, lineNo);
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      if (shippingOrderAssign != null && (!shippingOrderAssign.IsConfirm || shippingOrderAssign.IsPicking))
      {
        errorMsg = "分配ID:{0}未确认分配或已拣货;".L10nFormat(assignId);
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      // Lot comparison against the picking lot applies only when a picking lot has been set on the
      // assignment.
      if (shippingOrderAssign != null && shippingOrderAssign.PickingLotId.HasValue && labelData.Lot != shippingOrderAssign.PickingLot.Code)
      {
        errorMsg = "分配ID:{0}的拣货批次号:{1}与序列号标签表批次号:{2}不一致;".L10nFormat(assignId, shippingOrderAssign.PickingLot.Code, labelData?.Lot);
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      if (shippingOrderAssign != null && labelData.Lot != shippingOrderAssign.Lot.Code)
      {
        errorMsg = "分配ID:{0}的分配批次号:{1}与序列号标签表批次号:{2}不一致;".L10nFormat(assignId, shippingOrderAssign.Lot.Code, labelData?.Lot);
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      if (shippingOrderAssign != null && !dicShippingOrderAssign.ContainsKey(assignId))
      {
        dicShippingOrderAssign.Add(assignId, shippingOrderAssign);
      }
    }

    /// <summary>
    /// Each check appends its own message. Item mismatch, non-serial item, unavailable serial and
    /// an assignment-id rule can all report on the same row.
    /// </summary>
    private void ValidateSnData(PackingLabelEx labelData, ItemStockData itemStockData, LabelSnBaseData snLabel, string assignId, ShippingOrderDetail shippingOrderDetail, DataRow dr)
    {
      string errorMsg = string.Empty;
      if (shippingOrderDetail != null && shippingOrderDetail.ItemId != labelData.ItemId)
      {
        errorMsg = "物料与发运明细的物料不一致;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      if (itemStockData == null || itemStockData.IsSerialNumber == false)
      {
        errorMsg = "物料必须是序列号管理;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      if (snLabel == null || snLabel.SNState != SNState.Available)
      {
        errorMsg = "序列号不存在序列号状态表中或序列状态不是入库;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      // The assignment-id column must be filled exactly when the item uses location tracking. For
      // example, LocationModel with an empty id is flagged, and any other model with id "A1" is
      // flagged.
      if (itemStockData != null && itemStockData.SerialModel != SerialModel.LocationModel && !assignId.IsNullOrEmpty())
      {
        errorMsg = "序列号管理模式非位置跟踪模式时,分配ID列不需要维护;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
      if (itemStockData != null && itemStockData.SerialModel == SerialModel.LocationModel && assignId.IsNullOrEmpty())
      {
        errorMsg = "序列号管理模式是位置跟踪模式时,分配ID列不能为空;".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, errorMsg);
      }
    }

    public void ProcessBusinessDataHandle(DataRow[] drs)
    {
      if (drs.Length == 0) return;
      // A message on any row cancels the whole batch, so nothing is saved unless every row
      // validated cleanly.
      if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;
      int shippingOrderIdIndex = drs[0].Table.Columns.IndexOf(ShippingOrderId);
      var groups = drs.Select(g=> new
      {
        LineNo = g.Field<string>(ColIndex("行号")),
        SN = g.Field<string>(ColIndex("序列号")),
        AssignId = g.Field<string>(ColIndex("分配ID")),
        ShippingOrderId = g.Field<double>(shippingOrderIdIndex),
        DetailInfo = g
      });
      foreach (var item in groups)
      {
        try
        {
          // Serials already recorded on the order are skipped, so re-importing a saved serial
          // creates no duplicate.
          var so = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSnData(item.ShippingOrderId, item.SN);
          if (so == null)
          {
            ShippingOrderSn newItem = new ShippingOrderSn();
            newItem.LineNo = item.LineNo;
            newItem.AssignId = item.AssignId;
            newItem.SN = item.SN;
            // The indexers rely on the caches filled during validation; a missing key throws and
            // is caught below.
            newItem.Qty = dicPackingLabel[item.SN].Qty;
            newItem.ItemId = dicPackingLabel[item.SN].ItemId.Value;
            newItem.ShippingOrderId = item.ShippingOrderId;
            newItem.ShippingOrderDetailId = dicShippingOrderDetail[item.LineNo].Id;
            RepositoryFactory.Save(newItem);
          }
        }
        catch (Exception ex)
        {
          // With a direct data connection the outer message is shown. Otherwise the inner
          // exception's message is used when there is one.
          string msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
          AppendErrorMsg(item.DetailInfo, ImportDataHandle.MessageColumnName, msg);
        }
      }
      // Runs after the loop regardless of per-row save failures and covers every label cached
      // during validation.
      List<double> labelIds = dicPackingLabel.Values.Select(p => p.Id).ToList();
      PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
      packingLabelSnService.UpdatePackingLabelSnState(labelIds, SNState.Sellout);
    }

    /// <summary>
    /// Returns the position in ColumnNameList, or -1 for an unknown name.
    /// </summary>
    private int ColIndex(string columnName)
    {
      return ColumnNameList.IndexOf(columnName);
    }

    private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
    {
      // Concatenates rather than replaces, which is why each message ends with a semicolon.
      row[columnName] = row[columnName]?.ToString() + errorMsg;
    }

    #endregion IBusinessImport
  }
}
