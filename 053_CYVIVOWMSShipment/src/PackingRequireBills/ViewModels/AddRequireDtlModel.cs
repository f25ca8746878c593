/*
 * Holds one selectable requirement-detail row in the flow that packs into existing cartons. The
 * list is produced when AddRequireDtlModelCriteria is queried; the ConditionQueryType attribute
 * ties the two together. Every property is a plain value set by whoever builds the list, and
 * nothing is derived from references.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;


namespace CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels {
  /// <summary>
  /// AddRequireDtlModel
  /// </summary>
  [Serializable]
  [RootEntity]
  [ConditionQueryType(typeof(AddRequireDtlModelCriteria))]
  public class AddRequireDtlModel : ViewModel {

    /// <summary>
    /// 需求明细Id
    /// </summary>
    [Label("需求明细Id")]
    public static readonly Property<double> DetailIdProperty = P<AddRequireDtlModel>.Register(e => e.DetailId);

    /// <summary>
    /// A plain double rather than a reference property, so no detail entity is loaded from it;
    /// callers must resolve it themselves.
    /// </summary>
    public double DetailId {
      get { return GetProperty(DetailIdProperty); }
      set { SetProperty(DetailIdProperty, value); }
    }

    /// <summary>
    /// 装箱需求单
    /// </summary>
    [Label("装箱需求单")]
    public static readonly Property<string> NoProperty = P<AddRequireDtlModel>.Register(e => e.No);

    /// <summary>
    /// Number of the packing requirement bill. It matches the No filter in
    /// AddRequireDtlModelCriteria.
    /// </summary>
    public string No {
      get { return GetProperty(NoProperty); }
      set { SetProperty(NoProperty, value); }
    }

    /// <summary>
    /// 箱定义号
    /// </summary>
    [Label("箱定义号")]
    public static readonly Property<string> BoxDefinitionProperty = P<AddRequireDtlModel>.Register(e => e.BoxDefinition);

    /// <summary>
    /// Box definition number, held as a string copied in when the list is built.
    /// </summary>
    public string BoxDefinition {
      get { return GetProperty(BoxDefinitionProperty); }
      set { SetProperty(BoxDefinitionProperty, value); }
    }

    /// <summary>
    /// 箱数
    /// </summary>
    [Label("箱数")]
    public static readonly Property<int> BoxQtyProperty = P<AddRequireDtlModel>.Register(e => e.BoxQty);

    /// <summary>
    /// Non-nullable int, so a row built without a box count shows 0.
    /// </summary>
    public int BoxQty {
      get { return GetProperty(BoxQtyProperty); }
      set { SetProperty(BoxQtyProperty, value); }
    }
    /// <summary>
    /// 纸箱编码
    /// </summary>
    [Label("纸箱编码")]
    public static readonly Property<string> CartonPackSpecificationCodeProperty = P<AddRequireDtlModel>.Register(e => e.CartonPackSpecificationCode);

    /// <summary>
    /// Carton code, stored here as text instead of read through a carton reference.
    /// </summary>
    public string CartonPackSpecificationCode {
      get { return GetProperty(CartonPackSpecificationCodeProperty); }
      set { SetProperty(CartonPackSpecificationCodeProperty, value); }
    }
    /// <summary>
    /// 纸箱名称
    /// </summary>
    [Label("纸箱名称")]
    public static readonly Property<string> CartonPackSpecificationNameProperty = P<AddRequireDtlModel>.Register(e => e.CartonPackSpecificationName);

    /// <summary>
    /// Carton name, likewise a copied string with no link to the item master.
    /// </summary>
    public string CartonPackSpecificationName {
      get { return GetProperty(CartonPackSpecificationNameProperty); }
      set { SetProperty(CartonPackSpecificationNameProperty, value); }
    }
    /// <summary>
    /// 纸箱规格
    /// </summary>
    [Label("纸箱规格")]
    public static readonly Property<string> BoxSpecificationProperty = P<AddRequireDtlModel>.Register(e => e.BoxSpecification);

    /// <summary>
    /// Carton specification text. It is independent of the code and name above, so the three can
    /// disagree if filled inconsistently.
    /// </summary>
    public string BoxSpecification {
      get { return GetProperty(BoxSpecificationProperty); }
      set { SetProperty(BoxSpecificationProperty, value); }
    }
  }
}
