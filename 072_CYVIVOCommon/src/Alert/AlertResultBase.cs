/*
 * Result types returned by alert plans; the list variant collects several results under one
 * optional value.
 */
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.Common.Alert
{
  [Serializable]
  public class AlertResultBase
  {
    /// <summary>预警值</summary>
    [Label("预警值")]
    public decimal? Value { get; set; }
  }

  [Serializable]
  public abstract class AlertResultListBase : AlertResultBase
  {
    public IList<AlertResultBase> ResultList { get; } = new List<AlertResultBase>();
  }
}
