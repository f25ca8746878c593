/*
 * Tells where a patrol inspection item was created: on the PC side or on the CS side.
 */
using CYVIVO.Common.Organizations;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV;
using CYVIVO.WorkFlow;
using CYVIVO.Common;
using CYVIVO.MES;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.Common.Configs;
using CYVIVO.PQC.Configs;
using CYVIVO.Defects;
using CYVIVO.PQC.MaterialInspBills;
using CYVIVO.WMS;
using Newtonsoft.Json;
using CYVIVO.Core;
using System.Data.SqlClient;
using CYVIVO.PQC.MaterialInspBills.Enum;

namespace CYVIVO.PQC.PatrolInspBills
{
  public enum SourceType
  {
    /// <summary>
    /// FromPc is explicitly 0 and FromCs follows as 1, and C# allows the trailing comma after
    /// FromCs.
    /// </summary>
    [Label("PC自建")] FromPc = 0,
    [Label("CS自建")] FromCs,
  }
}
