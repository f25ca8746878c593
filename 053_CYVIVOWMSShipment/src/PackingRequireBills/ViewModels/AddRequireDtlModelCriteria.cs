/*
 * Query object for AddRequireDtlModel rows, with the requirement bill number as its only filter.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels {
  /// <summary>
  /// 已有纸箱装箱选择需求明细查询
  /// </summary>
  [Serializable]
  [QueryEntity]
  [Label("已有纸箱装箱选择需求明细查询")]
  public class AddRequireDtlModelCriteria : Criteria{

    /// <summary>
    /// 装箱需求单
    /// </summary>
    [Label("装箱需求单")]
		public static readonly Property<string> NoProperty = P<AddRequireDtlModelCriteria>.Register(e => e.No);

    /// <summary>
    /// Filter value. The controller reads it from the criteria object that Fetch passes in.
    /// </summary>
    public string No {
      get { return GetProperty(NoProperty); }
      set { SetProperty(NoProperty, value); }
    }

    /// <summary>
    /// Resolves PackingRequireBillController through AppRuntime.Service cast to IServiceResolver
    /// and hands it this criteria object, so all filtering happens in GetAddRequireDtlModels.
    /// </summary>
    protected override EntityList Fetch() {   
      return ((IServiceResolver)AppRuntime.Service).Resolve<PackingRequireBillController>().GetAddRequireDtlModels(this);
    }
  }
}
