/*
 * Defines the quality control plan as a stored root entity whose fields are managed properties.
 * Each static Property field registers a value with the framework, and the matching instance
 * property reads and writes it through GetProperty/SetProperty instead of a backing field. The two
 * references come as id/entity pairs, FmeaElementId with FmeaElement and ItemId with Item, so each
 * id and its loaded entity share one registration. Detail lines hang off DetailList. ItemName is a
 * read-only view of the referenced item's name, which QualityControlPlanDao.GetList fills through
 * eager loading.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common.Configs;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.QualityControlPlans
{
  /// <summary>
  /// ConditionQueryType ties this entity to QualityControlPlanCriteria, whose Fetch runs the
  /// filtered search that QualityControlPlanDao.GetList builds.
  /// </summary>
  [Serializable]
  [CYVIVO.Common.Configs.EntityWithConfig(typeof (VersonConfig))]
  [DisplayMemberAttribute("Code")]
  [ConditionQueryType(typeof (QualityControlPlanCriteria))]
  [Label("质量控制计划")]
  [RootEntity]
  [CYVIVO.Common.Configs.EntityWithConfig(typeof (CYVIVO.Common.Configs.CommonConfigs.NoConfig), "质量控制计划编码配置项", "质量控制计划编码配配置规则")]
  public class QualityControlPlan : DataEntity
  {
    /// <summary>
    /// Required and NotDuplicate make Code mandatory and not repeatable across plans, and
    /// DisplayMember on the class makes this the value shown for a plan.
    /// </summary>
    [Required]
    [NotDuplicate]
    [Label("计划编码")]
    public static readonly Property<string> CodeProperty = P<QualityControlPlan>.Register<string>((Expression<Func<QualityControlPlan, string>>) (e => e.Code));
    /// <summary>
    /// The version is nullable. QualityControlPlanDao.GetVerson returns the highest stored value
    /// for an element and item, and Get finds a plan by element code plus exact version.
    /// </summary>
    [Label("版本")]
    public static readonly Property<double?> VersionProperty = P<QualityControlPlan>.Register<double?>((Expression<Func<QualityControlPlan, double?>>) (e => e.Version));
    /// <summary>
    /// This reference id is nullable, so a plan can exist without an FMEA element.
    /// FmeaElementProperty below is registered on this id, which makes the two a single reference.
    /// </summary>
    [Label("聚焦元素")]
    public static readonly IRefIdProperty FmeaElementIdProperty = (IRefIdProperty) P<QualityControlPlan>.RegisterRefId<double>((Expression<Func<QualityControlPlan, double?>>) (e => e.FmeaElementId), ReferenceType.Unendurable);
    public static readonly RefEntityProperty<FmeaElement> FmeaElementProperty = P<QualityControlPlan>.RegisterRef<FmeaElement>((Expression<Func<QualityControlPlan, FmeaElement>>) (e => e.FmeaElement), QualityControlPlan.FmeaElementIdProperty);
    /// <summary>
    /// ElementName and ElementCode are stored as plain strings beside the reference. This lets the
    /// DAO filter and look up plans by element code without loading FmeaElement.
    /// </summary>
    [Label("聚焦元素")]
    public static readonly Property<string> ElementNameProperty = P<QualityControlPlan>.Register<string>((Expression<Func<QualityControlPlan, string>>) (e => e.ElementName));
    [Label("聚焦元素编码")]
    public static readonly Property<string> ElementCodeProperty = P<QualityControlPlan>.Register<string>((Expression<Func<QualityControlPlan, string>>) (e => e.ElementCode));
    /// <summary>
    /// Unlike FmeaElementId, the item id is a non-nullable double, so the getter's unboxing cast
    /// needs an id to be stored.
    /// </summary>
    [Label("产品")]
    public static readonly IRefIdProperty ItemIdProperty = (IRefIdProperty) P<QualityControlPlan>.RegisterRefId<double>((Expression<Func<QualityControlPlan, double>>) (e => e.ItemId), ReferenceType.Unendurable);
    public static readonly RefEntityProperty<Item> ItemProperty = P<QualityControlPlan>.RegisterRef<Item>((Expression<Func<QualityControlPlan, Item>>) (e => e.Item), QualityControlPlan.ItemIdProperty);
    [Label("质量控制计划来源类型")]
    public static readonly Property<ControlPlanSourceType> ControlPlanSourceTypeProperty = P<QualityControlPlan>.Register<ControlPlanSourceType>((Expression<Func<QualityControlPlan, ControlPlanSourceType>>) (e => e.ControlPlanSourceType));
    [Label("状态")]
    public static readonly Property<bool> EnableProperty = P<QualityControlPlan>.Register<bool>((Expression<Func<QualityControlPlan, bool>>) (e => e.Enable));
    /// <summary>
    /// Holds the plan's child detail lines, which the getter loads lazily through GetLazyList on
    /// first access.
    /// </summary>
    public static readonly ListProperty<EntityList<QualityControlPlanDetail>> DetailListProperty = P<QualityControlPlan>.RegisterList<EntityList<QualityControlPlanDetail>>((Expression<Func<QualityControlPlan, EntityList<QualityControlPlanDetail>>>) (e => e.DetailList));
    /// <summary>
    /// This view property is computed from Item.Name instead of being stored. It has no setter and
    /// is filled when a query loads view properties, as GetList does.
    /// </summary>
    [Label("产品名称")]
    public static readonly Property<string> ItemNameProperty = P<QualityControlPlan>.RegisterView<string>((Expression<Func<QualityControlPlan, string>>) (e => e.ItemName), (Expression<Func<QualityControlPlan, object>>) (p => (object) p.Item.Name));

    public string Code
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlan.CodeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlan.CodeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public double? Version
    {
      get
      {
        return this.GetProperty<double?>(QualityControlPlan.VersionProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlan.VersionProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public double? FmeaElementId
    {
      get
      {
        // GetRefId returns the raw id as an object, and casting it to double? yields null when no
        // element is referenced.
        return (double?) this.GetRefId(QualityControlPlan.FmeaElementIdProperty);
      }
      set
      {
        this.SetRefId(QualityControlPlan.FmeaElementIdProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public FmeaElement FmeaElement
    {
      get
      {
        return this.GetRefEntity<FmeaElement>(QualityControlPlan.FmeaElementProperty);
      }
      set
      {
        this.SetRefEntity((IRefEntityProperty) QualityControlPlan.FmeaElementProperty, (Entity) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public string ElementName
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlan.ElementNameProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlan.ElementNameProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public string ElementCode
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlan.ElementCodeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlan.ElementCodeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public double ItemId
    {
      get
      {
        return (double) this.GetRefId(QualityControlPlan.ItemIdProperty);
      }
      set
      {
        this.SetRefId(QualityControlPlan.ItemIdProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public Item Item
    {
      get
      {
        return this.GetRefEntity<Item>(QualityControlPlan.ItemProperty);
      }
      set
      {
        this.SetRefEntity((IRefEntityProperty) QualityControlPlan.ItemProperty, (Entity) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public ControlPlanSourceType ControlPlanSourceType
    {
      get
      {
        return this.GetProperty<ControlPlanSourceType>(QualityControlPlan.ControlPlanSourceTypeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlan.ControlPlanSourceTypeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public bool Enable
    {
      get
      {
        return this.GetProperty<bool>(QualityControlPlan.EnableProperty);
      }
      set
      {
        this.SetProperty<bool>(QualityControlPlan.EnableProperty, value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public EntityList<QualityControlPlanDetail> DetailList
    {
      get
      {
        return this.GetLazyList<EntityList<QualityControlPlanDetail>>(QualityControlPlan.DetailListProperty);
      }
    }

    public string ItemName
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlan.ItemNameProperty);
      }
    }
  }
}
