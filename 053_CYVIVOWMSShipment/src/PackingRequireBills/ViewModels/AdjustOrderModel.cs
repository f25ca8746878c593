/*
 * Collects the input for reordering within a requirement bill: the bill id, two labelled start/end
 * positions for before and after, and two totals. Every position and total is a nullable int, so
 * an unset field stays null and is not read as 0. The class holds values only; any check or
 * reordering happens where it is consumed.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels {
  /// <summary>
  /// 调整顺序模型
  /// </summary>
  [Serializable]
  [RootEntity]
  [Label("调整顺序")]
  public class AdjustOrderModel : ViewModel {

    /// <summary>
    /// 需求单ID
    /// </summary>
    [Label("需求单ID")]
    public static readonly Property<double> RequireBillIdProperty = P<AdjustOrderModel>.Register(e => e.RequireBillId);

    /// <summary>
    /// Plain double with no reference registration, so the bill is not loaded from it here.
    /// </summary>
    public double RequireBillId {
      get { return GetProperty(RequireBillIdProperty); }
      set { SetProperty(RequireBillIdProperty, value); }
    }

    /// <summary>
    /// 调整前
    /// </summary>
    [Label("调整前")]
    public static readonly Property<int?> BeforeAdjustProperty = P<AdjustOrderModel>.Register(e => e.BeforeAdjust);

    /// <summary>
    /// Start of the "before" pair; its partner is BeforeAdjustTo.
    /// </summary>
    public int? BeforeAdjust {
      get { return GetProperty(BeforeAdjustProperty); }
      set { SetProperty(BeforeAdjustProperty, value); }
    }

    /// <summary>
    /// 调整前至
    /// </summary>
    [Label("调整前至")]
    public static readonly Property<int?> BeforeAdjustToProperty = P<AdjustOrderModel>.Register(e => e.BeforeAdjustTo);

    /// <summary>
    /// End of the "before" pair. Nothing in this class requires it to be at least BeforeAdjust.
    /// </summary>
    public int? BeforeAdjustTo {
      get { return GetProperty(BeforeAdjustToProperty); }
      set { SetProperty(BeforeAdjustToProperty, value); }
    }

    /// <summary>
    /// 调整后
    /// </summary>
    [Label("调整后")]
    public static readonly Property<int?> AfterAdjustProperty = P<AdjustOrderModel>.Register(e => e.AfterAdjust);

    /// <summary>
    /// Start of the "after" pair, matching AfterAdjustTo.
    /// </summary>
    public int? AfterAdjust {
      get { return GetProperty(AfterAdjustProperty); }
      set { SetProperty(AfterAdjustProperty, value); }
    }

    /// <summary>
    /// 调整后至
    /// </summary>
    [Label("调整后至")]
    public static readonly Property<int?> AfterAdjustToProperty = P<AdjustOrderModel>.Register(e => e.AfterAdjustTo);

    /// <summary>
    /// End of the "after" pair, with no ordering check here.
    /// </summary>
    public int? AfterAdjustTo {
      get { return GetProperty(AfterAdjustToProperty); }
      set { SetProperty(AfterAdjustToProperty, value); }
    }

    /// <summary>
    /// 调整前共
    /// </summary>
    [Label("调整前共")]
    public static readonly Property<int?> BeforeTotalProperty = P<AdjustOrderModel>.Register(e => e.BeforeTotal);

    /// <summary>
    /// Total labelled for the "before" side. It is not computed from the positions above.
    /// </summary>
    public int? BeforeTotal {
      get { return GetProperty(BeforeTotalProperty); }
      set { SetProperty(BeforeTotalProperty, value); }
    }

    /// <summary>
    /// 调整后共
    /// </summary>
    [Label("调整后共")]
    public static readonly Property<int?> AfterTotalProperty = P<AdjustOrderModel>.Register(e => e.AfterTotal);

    /// <summary>
    /// Total for the "after" side, also set independently of the positions.
    /// </summary>
    public int? AfterTotal {
      get { return GetProperty(AfterTotalProperty); }
      set { SetProperty(AfterTotalProperty, value); }
    }
  }
}
