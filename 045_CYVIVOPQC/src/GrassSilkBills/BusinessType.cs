/*
 * Names the business scenarios of a grass-silk bill, with explicit values running 0 to 4 without
 * gaps.
 */
using CYVIVO.Common.Organizations;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Receipt;
using CYVIVO.WorkFlow;
using System.ComponentModel;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.PQC.MaterialInspBills;

namespace CYVIVO.PQC.GrassSilkBills
{
  public enum BusinessType
  {
    /// <summary>
    /// Only FullInspection and ReworkRepair carry the GrassSilkBill category; the other three
    /// members have none.
    /// </summary>
    [Category("GrassSilkBill")]
    [Label("入库全检")]
    FullInspection = 0,

    [Category("GrassSilkBill")]
    [Label("返工返修")]
    ReworkRepair = 1,

    [Label("提仓返检")]
    Warehouse = 2,

    [Label("生产退料")]
    MaterialReturn = 3,

    [Label("生产入库")]
    ProductIn = 4,
  }
}
