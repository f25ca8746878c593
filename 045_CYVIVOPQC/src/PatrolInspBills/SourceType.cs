using CYVIVO.Common.Organizations;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.LotInfos;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV;
using CYVIVO.WorkFlow;
using CYVIVO.Tech.PQC;
using CYVIVO.Message;
using CYVIVO.Common;
using CYVIVO.MES.LS;
using CYVIVO.MES;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.Common.Configs;
using CYVIVO.PQC.Configs;
using CYVIVO.Defects;
using CYVIVO.PQC.MaterialInspBills;
using CYVIVO.PQC.Tech;
using static CYVIVO.PQC.PatrolInspBills.PatrolBillLot;
using CYVIVO.Common.Units;
using CYVIVO.Metadata;
using CYVIVO.UOM;
using CYVIVO.WMS;
using CYVIVO.Resource;
using Newtonsoft.Json;
using CYVIVO.Core;
using System.Data.SqlClient;
using Uasset.marker;
using Uasset.Node.Component;
using Uasset.Node;
using Uasset.DataIntegration;
using Uasset.Organizations;
using CYVIVO.PQC.MaterialInspBills.Enum;

namespace CYVIVO.PQC.PatrolInspBills
{
  /// <summary>
  /// Origin of a patrol bill; FromPc is 0 and FromCs is 1.
  /// </summary>
  public enum SourceType
  {
    [Label("PC自建")] FromPc = 0,
    [Label("CS自建")] FromCs,
  }
}
