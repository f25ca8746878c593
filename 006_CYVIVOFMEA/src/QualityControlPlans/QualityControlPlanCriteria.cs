/*
 * Holds the search filters for quality control plans and runs the search. Fetch resolves
 * QualityControlPlanService and passes it this object along with the paging info.
 * QualityControlPlanDao.GetList reads the same properties and turns each one that is set into a
 * condition. A null or empty value means no filter, which is why ItemId and ControlPlanSourceType
 * are nullable here but not on the entity. The constructor creates the two date ranges that the
 * DAO reads, so they exist before any filter is evaluated.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common.Configs;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.QualityControlPlans
{
  [Serializable]
  [Label("控制计划查询实体")]
  [QueryEntity]
  public class QualityControlPlanCriteria : Criteria
  {
    [Required]
    [NotDuplicate]
    [Label("计划编码")]
    public static readonly Property<string> CodeProperty = P<QualityControlPlanCriteria>.Register<string>((Expression<Func<QualityControlPlanCriteria, string>>) (e => e.Code));
    /// <summary>
    /// Matched as a substring of the plan's ElementCode, not as an exact code, and a null or empty
    /// string adds no condition.
    /// </summary>
    [Label("聚焦元素编码")]
    public static readonly Property<string> FocusElementCodeProperty = P<QualityControlPlanCriteria>.Register<string>((Expression<Func<QualityControlPlanCriteria, string>>) (e => e.FocusElementCode));
    /// <summary>
    /// Filters by substring on the plan's ElementName, and the entity's FmeaElement reference is
    /// not consulted.
    /// </summary>
    [Label("聚焦元素")]
    public static readonly Property<string> FocusElementProperty = P<QualityControlPlanCriteria>.Register<string>((Expression<Func<QualityControlPlanCriteria, string>>) (e => e.FocusElement));
    /// <summary>
    /// Nullable, unlike the entity's ItemId, and null and 0 both mean no item filter. For example,
    /// ItemId 0 returns plans for every item, while 5 keeps only plans whose ItemId equals 5.
    /// </summary>
    [Label("产品")]
    public static readonly IRefIdProperty ItemIdProperty = (IRefIdProperty) P<QualityControlPlanCriteria>.RegisterRefId<double>((Expression<Func<QualityControlPlanCriteria, double?>>) (e => e.ItemId), ReferenceType.Unendurable);
    public static readonly RefEntityProperty<Item> ItemProperty = P<QualityControlPlanCriteria>.RegisterRef<Item>((Expression<Func<QualityControlPlanCriteria, Item>>) (e => e.Item), QualityControlPlanCriteria.ItemIdProperty);
    /// <summary>
    /// Nullable, so leaving it null searches all source types, while any value restricts results to
    /// that exact type.
    /// </summary>
    [Label("类别")]
    public static readonly Property<ControlPlanSourceType?> ControlPlanSourceTypeProperty = P<QualityControlPlanCriteria>.Register<ControlPlanSourceType?>((Expression<Func<QualityControlPlanCriteria, ControlPlanSourceType?>>) (e => e.ControlPlanSourceType));
    [Label("状态")]
    public static readonly Property<bool> EnableProperty = P<QualityControlPlanCriteria>.Register<bool>((Expression<Func<QualityControlPlanCriteria, bool>>) (e => e.Enable));
    /// <summary>
    /// The bounds of this range filter the plan's CreateDate inclusively. Either bound may be left
    /// null, which leaves the range open on that side.
    /// </summary>
    [Label("创建时间")]
    public static readonly Property<DateRange> CreateTimeProperty = P<QualityControlPlanCriteria>.Register<DateRange>((Expression<Func<QualityControlPlanCriteria, DateRange>>) (e => e.CreateTime));
    /// <summary>
    /// Works like CreateTime but is applied to UpdateDate.
    /// </summary>
    [Label("修改时间")]
    public static readonly Property<DateRange> UpdateTimeProperty = P<QualityControlPlanCriteria>.Register<DateRange>((Expression<Func<QualityControlPlanCriteria, DateRange>>) (e => e.UpdateTime));
    /// <summary>
    /// A view of the selected item's name, read-only like its counterpart on QualityControlPlan.
    /// </summary>
    [Label("产品名称")]
    public static readonly Property<string> ItemNameProperty = P<QualityControlPlanCriteria>.RegisterView<string>((Expression<Func<QualityControlPlanCriteria, string>>) (e => e.ItemName), (Expression<Func<QualityControlPlanCriteria, object>>) (p => (object) p.Item.Name));

    public string Code
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlanCriteria.CodeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlanCriteria.CodeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public string FocusElementCode
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlanCriteria.FocusElementCodeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlanCriteria.FocusElementCodeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public string FocusElement
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlanCriteria.FocusElementProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlanCriteria.FocusElementProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public double? ItemId
    {
      get
      {
        return (double?) this.GetRefId(QualityControlPlanCriteria.ItemIdProperty);
      }
      set
      {
        this.SetRefId(QualityControlPlanCriteria.ItemIdProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public Item Item
    {
      get
      {
        return this.GetRefEntity<Item>(QualityControlPlanCriteria.ItemProperty);
      }
      set
      {
        this.SetRefEntity((IRefEntityProperty) QualityControlPlanCriteria.ItemProperty, (Entity) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public ControlPlanSourceType? ControlPlanSourceType
    {
      get
      {
        return this.GetProperty<ControlPlanSourceType?>(QualityControlPlanCriteria.ControlPlanSourceTypeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlanCriteria.ControlPlanSourceTypeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public bool Enable
    {
      get
      {
        return this.GetProperty<bool>(QualityControlPlanCriteria.EnableProperty);
      }
      set
      {
        this.SetProperty<bool>(QualityControlPlanCriteria.EnableProperty, value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public DateRange CreateTime
    {
      get
      {
        return this.GetProperty<DateRange>(QualityControlPlanCriteria.CreateTimeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlanCriteria.CreateTimeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public DateRange UpdateTime
    {
      get
      {
        return this.GetProperty<DateRange>(QualityControlPlanCriteria.UpdateTimeProperty);
      }
      set
      {
        this.SetProperty((IManagedProperty) QualityControlPlanCriteria.UpdateTimeProperty, (object) value, ManagedPropertyChangedSource.FromBackend);
      }
    }

    public string ItemName
    {
      get
      {
        return this.GetProperty<string>(QualityControlPlanCriteria.ItemNameProperty);
      }
    }

    public QualityControlPlanCriteria()
    {
      // Both ranges are created here because the DAO reads CreateTime.BeginValue and
      // UpdateTime.BeginValue unconditionally, and a null range would throw there.
      this.CreateTime = new DateRange();
      // Both ranges get the Date part and the Range type, so the create and update filters are set
      // up alike.
      this.CreateTime.DateTimePart = DateTimePart.Date;
      this.CreateTime.DateRangeType = DateRangeType.Range;
      this.UpdateTime = new DateRange();
      this.UpdateTime.DateTimePart = DateTimePart.Date;
      this.UpdateTime.DateRangeType = DateRangeType.Range;
    }

    /// <summary>
    /// Runs the search when this criteria is fetched, passing its own PagingInfo so paging set on
    /// the criteria carries through to the query.
    /// </summary>
    protected override EntityList Fetch()
    {
      return AppRuntime.Service.Resolve<QualityControlPlanService>().GetList(this, this.PagingInfo);
    }
  }
}
