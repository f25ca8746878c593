/*
 * Lists how a first-inspection result is handled: concession release, scrapping, or pending.
 */
using CYVIVO.Common;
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
using CYVIVO.WorkFlow;

namespace CYVIVO.PQC.FirstInspBills
{
  /// <summary>
  /// The implicit values are 0, 1 and 2 in declaration order.
  /// </summary>
  public enum FirstSolutionType
  {
    [Label("让步放行")]
    ConcessionRelease,
    [Label("报废")]
    Scrapping,
    [Label("待处理")]
    Processing
}
}
