using System;
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Mings;
using CYVIVO.Common.Prints;
using CYVIVO.Couriers;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Annotations;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC;
using CYVIVO.QMS.Tools;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Workings;
using CYVIVO.Resources.Warehouses;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.AutoCodes;
using CYVIVO.Tech.Exceptions;
using CYVIVO.Core.Inspections;

namespace CYVIVO.PQC.PatrolInspBills
{
  #region 
  /// <summary>
  /// PatrolInspBillPrintable
  /// </summary>
  /// <remarks>
  /// 打印实体
  /// </remarks>
  [Serializable]
  public partial class PatrolInspBillPrintable : Printable<PatrolInspBill>
  {

  }
  #endregion
}
