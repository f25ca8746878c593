/*
 * Adds detail lines, one per row of item code and ordered quantity, to the parent shipping order
 * named in each row's ParentId column. VaildItem caches the parent order by parsed id and items by
 * code. It flags empty or unknown codes in the message column. When no row is flagged,
 * ProcessBusinessDataHandle builds one detail per row with the next line number and matching
 * assign and turnover rules. It saves the order once. Any exception abandons the save and its
 * message goes on the first row.
 */
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory;
namespace CYVIVO.WMS.Shipment.ImportHandles
{
  [Service(FallbackType = typeof(ShippingOrderDtlImportHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
  public class ShippingOrderDtlImportHandle : IDisposable, IBusinessImport
  {
    #region ImportStockInOrderHandleHelper

    /// <summary>
    /// Headers in the order rows are indexed by, through ColIndex.
    /// </summary>
    public List<string> ColumnNameList { get; set; } = new List<string>() { "物料编码", "订货数" };

    /// <summary>
    /// Parent orders keyed by the parsed ParentId. Filled during validation and read once in
    /// ProcessBusinessDataHandle.
    /// </summary>
    private Dictionary<double, ShippingOrder> dicShippingOrder;

    /// <summary>
    /// Items keyed by code; only codes found by ItemController are stored.
    /// </summary>
    private Dictionary<string, CYVIVO.Items.Item> dicItem;

    #endregion ImportStockInOrderHandleHelper

    #region IBusinessImport

    public Dictionary<string, ValidColumn> ColumnValidList { get; set; }

    public IBusinessImport CreaetColumnValid()
    {
      ColumnValidList = new Dictionary<string, ValidColumn>();
      ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.Int, true, new Validation(VaildItem), true));
      ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.Decimal, true, true));
      return this;
    }

    public void Dispose()
    {
      if (dicShippingOrder != null)
      {
        dicShippingOrder.Clear();
        dicShippingOrder = null;
      }
      if (dicItem != null)
      {
        dicItem.Clear();
        dicItem = null;
      }

    }

    private bool VaildItem(object obj, out string messageTip, DataRow dr)
    {
      messageTip = string.Empty;
      if (dicShippingOrder == null)
        dicShippingOrder = new Dictionary<double, WMS.Shipment.ShippingOrder>();
      if (dicItem == null)
        dicItem = new Dictionary<string, Item>();
      // If parsing fails, the id stays 0 and is looked up and cached like any other id, including
      // a null result.
      string soId = dr[ImportDataHandle.ParentId].ToString().Trim();
      double dSoId;
      double.TryParse(soId, out dSoId);
      if (!dicShippingOrder.ContainsKey(dSoId))
      {
        var shippingOrder = RF.GetById<ShippingOrder>(dSoId);
        dicShippingOrder.Add(dSoId, shippingOrder);
      }
      messageTip = string.Empty;
      string itemCode = obj.ToString();
      if (!itemCode.IsNullOrEmpty())
      {
        if (!dicItem.ContainsKey(itemCode))
        {
          var itemData = AppRuntime.Service.Resolve<ItemController>().GetItem(itemCode);
          if (itemData != null)
          {
            dicItem.Add(itemCode, itemData);
          }
          else
          {
            messageTip = "物料编码:[{0}]不存在物料表中,请维护物料基础资料!".L10nFormat(itemCode);
            AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
          }
        }
      }
      else
      {
        messageTip = "物料编码不能为空!".L10N();
        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
      }
      return true;
    }

    /// <summary>
    /// The parent id comes from the first row only, so all rows are added to that one order.
    /// </summary>
    public void ProcessBusinessDataHandle(DataRow[] drs)
    {
      if (drs.Length == 0) return;
      if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString())))
        return;
      var groups = drs.Select(g => new
      {
        ItemCode = g.Field<string>(ColIndex("物料编码")),
        ExpectQty = g.Field<string>(ColIndex("订货数")),
        DetailInfo = g
      });
      string soId = drs[0][ImportDataHandle.ParentId].ToString().Trim();
      double dSoId = 0;
      double.TryParse(soId, out dSoId);
      ShippingOrder so;
      dicShippingOrder.TryGetValue(dSoId, out so);
      try
      {
        foreach (var g in groups)
        {
          ShippingOrderDetail detail = new ShippingOrderDetail();
          // Recomputed after each Add, so lines keep increasing. For example, existing lines "10"
          // and "20" give new lines "21" then "22". A non-numeric existing line number throws and
          // is caught below.
          int maxLineNo = so.ShippingOrderDetailList.Count == 0 ? 0 : so.ShippingOrderDetailList.Max(p => int.Parse(p.LineNo));
          detail.LineNo = (maxLineNo + 1).ToString();
          detail.ExpectQty = Convert.ToDecimal(g.ExpectQty);
          detail.ItemId = dicItem[g.ItemCode].Id;
          // Rules are chosen by item, shipping warehouse, order type and customer. A missing rule
          // throws before the save, so none of the batch's details are persisted.
          AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(detail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
          if (assignRule == null)
          {
            throw new CYVIVO.Domain.Validation.ValidationException("未配置默认分配规则".L10N());
          }
          detail.AssignRuleId = assignRule.Id;
          TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(detail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
          if (turnOverRule == null)
          {
            throw new CYVIVO.Domain.Validation.ValidationException("未配置默认周转规则".L10N());
          }
          detail.TurnOverRuleId = turnOverRule.Id;
          detail.OrderState = ShippingOrderState.New;
          detail.ShippingOrderId = so.Id;
          so.ShippingOrderDetailList.Add(detail);
        }
        // One save persists every detail added in the loop together.
        RepositoryFactory.Save(so);
      }
      catch (Exception ex)
      {
        // With a direct data connection the outer message is shown, otherwise the inner one when
        // present. It is attached to the first row because the batch fails as a whole.
        string msg = AppRuntime.Location.ConnectDataDirectly ? ex.Message : (ex.InnerException ?? ex).Message;
        AppendErrorMsg(drs[0], ImportDataHandle.MessageColumnName, msg);
      }
    }

    private int ColIndex(string columnName)
    {
      return ColumnNameList.IndexOf(columnName);
    }

    private void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
    {
      // Appends to any existing text in the column.
      row[columnName] = row[columnName]?.ToString() + errorMsg;
    }

    #endregion IBusinessImport
  }
}
