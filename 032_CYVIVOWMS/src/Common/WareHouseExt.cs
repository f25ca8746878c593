/*
 * Defines per-warehouse settings stored in table WH_Ext and linked to Warehouse by WarehouseId,
 * covering automatic release and assignment confirmation, picking consistency, over-issue, FIFO
 * tolerance and pallet-building rules. The same settings hang on Warehouse as an unmapped
 * extension property. WareHouseExtSubmitted saves them after a new or modified warehouse is
 * submitted, creating a default row when none exists. WareHouseExtController reads settings by one
 * warehouse id, by an id list or in full, and builds LocationExtViewData for storage locations by
 * left-joining three location detail tables.
 */
namespace CYVIVO.WMS.Common
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using CYVIVO;
  using CYVIVO.ObjectModel;
  using CYVIVO.Domain;
  using CYVIVO.MetaModel;
  using CYVIVO.Warehouses;
  using CYVIVO.ManagedProperty;
  using CYVIVO.Core.Common;
  using CYVIVO.WMS.Common.Datas;
  using AppRuntime = CYVIVO.AppRuntime;
using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;

  #region 合并源代码:WareHouseExt.cs
  /// <summary>
  /// 仓库扩展表
  /// </summary>
  [Serializable]
  [RootEntity]
  [Label("其他信息")]
  public class WareHouseExt : DataEntity
  {

    #region 构造函数
    /// <summary>
    /// New rows start with automatic release and picking on and automatic assignment confirmation
    /// off; the other flags are not set here.
    /// </summary>
    public WareHouseExt()
    {
      this.IsRelease = true;
      this.IsAssign = false;
      this.IsPicking = true;
    }
    #endregion //构造函数
    #region 属性

    #region IsRelease
    /// <summary>
    /// 自动释放
    /// </summary>
    [Label("自动释放")]
    public static readonly Property<bool> IsReleaseProperty = P<WareHouseExt>.Register(e => e.IsRelease);
    public bool IsRelease
    {
      get { return this.GetProperty(IsReleaseProperty); }
      set { this.SetProperty(IsReleaseProperty, value); }
    }
    #endregion

    #region IsAssign
    /// <summary>
    /// 自动分配确认
    /// </summary>
    [Label("自动分配确认")]
    public static readonly Property<bool> IsAssignProperty = P<WareHouseExt>.Register(e => e.IsAssign);
    public bool IsAssign
    {
      get { return this.GetProperty(IsAssignProperty); }
      set { this.SetProperty(IsAssignProperty, value); }
    }
    #endregion

    #region IsPicking
    /// <summary>
    /// 需要拣货
    /// </summary>
    [Label("需要拣货")]
    public static readonly Property<bool> IsPickingProperty = P<WareHouseExt>.Register(e => e.IsPicking);
    public bool IsPicking
    {
      get { return this.GetProperty(IsPickingProperty); }
      set { this.SetProperty(IsPickingProperty, value); }
    }
    #endregion

    #region IsSameSl
    /// <summary>
    /// Whether picking must use the same storage location that assignment chose.
    /// </summary>
    [Label("拣货与分配库位一致")]
    public static readonly Property<bool> IsSameSlProperty = P<WareHouseExt>.Register(e => e.IsSameSl);
    public bool IsSameSl
    {
      get { return this.GetProperty(IsSameSlProperty); }
      set { this.SetProperty(IsSameSlProperty, value); }
    }
    #endregion

    #region IsSameLpn
    /// <summary>
    /// 拣货时LPN与发货匹配的LPN是否需要一致
    /// </summary>
    [Label("拣货和分配LPN一致")]
    public static readonly Property<bool> IsSameLpnProperty = P<WareHouseExt>.Register(e => e.IsSameLpn);
    public bool IsSameLpn
    {
      get { return this.GetProperty(IsSameLpnProperty); }
      set { this.SetProperty(IsSameLpnProperty, value); }
    }
    #endregion

    #region IsSameOnhand
    /// <summary>
    /// 拣货时原来的库存的相关属性要和发货一致
    /// </summary>
    [Label("拣货与分配库存一致")]
    public static readonly Property<bool> IsSameOnhandProperty = P<WareHouseExt>.Register(e => e.IsSameOnhand);
    public bool IsSameOnhand
    {
      get { return this.GetProperty(IsSameOnhandProperty); }
      set { this.SetProperty(IsSameOnhandProperty, value); }
    }
    #endregion

    #region IsAllowOut
    /// <summary>
    /// 是否允许超发
    /// </summary>
    [Label("是否允许超发")]
    public static readonly Property<bool> IsAllowOutProperty = P<WareHouseExt>.Register(e => e.IsAllowOut);
    public bool IsAllowOut
    {
      get { return this.GetProperty(IsAllowOutProperty); }
      set { this.SetProperty(IsAllowOutProperty, value); }
    }
    #endregion

    #region FifoDays
    /// <summary>
    /// FIFO允许差异天数
    /// </summary>
    [Label("FIFO允许差异天数")]
    [Required]
    [MinValue(0)]
    public static readonly Property<decimal> FifoDaysProperty = P<WareHouseExt>.Register(e => e.FifoDays);
    /// <summary>
    /// Its attributes make it required and bounded below by 0; as a decimal it can hold fractional
    /// days.
    /// </summary>
    public decimal FifoDays
    {
      get
      {
        return this.GetProperty(FifoDaysProperty);
      }
      set
      {
        this.SetProperty(FifoDaysProperty, value);
      }
    }
    #endregion

    #region IsCallAgv
    /// <summary>
    /// 码盘收货后呼叫AGV
    /// </summary>
    [Label("码盘收货后呼叫AGV")]
    public static readonly Property<bool> IsCallAgvProperty = P<WareHouseExt>.Register(e => e.IsCallAgv);
    public bool IsCallAgv
    {
      get { return this.GetProperty(IsCallAgvProperty); }
      set { this.SetProperty(IsCallAgvProperty, value); }
    }
    #endregion

    #region IsAllowMixItemDisk
    /// <summary>
    /// 码盘是否允许混物料
    /// </summary>
    [Label("是否允许混物料码盘")]
    public static readonly Property<bool> IsAllowMixItemDiskProperty = P<WareHouseExt>.Register(e => e.IsAllowMixItemDisk);
    public bool IsAllowMixItemDisk
    {
      get { return this.GetProperty(IsAllowMixItemDiskProperty); }
      set { this.SetProperty(IsAllowMixItemDiskProperty, value); }
    }
    #endregion

    #region IsAllowMixBatchDisk
    /// <summary>
    /// 码盘是否允许混批次
    /// </summary>
    [Label("是否允许混批次码盘")]
    public static readonly Property<bool> IsAllowMixBatchDiskProperty = P<WareHouseExt>.Register(e => e.IsAllowMixBatchDisk);
    public bool IsAllowMixBatchDisk
    {
      get { return this.GetProperty(IsAllowMixBatchDiskProperty); }
      set { this.SetProperty(IsAllowMixBatchDiskProperty, value); }
    }
    #endregion

    #region IsCheckFullDisk
    /// <summary>
    /// 码盘是否进行满托验证
    /// </summary>
    [Label("是否码盘进行满托验证")]
    public static readonly Property<bool> IsCheckFullDiskProperty = P<WareHouseExt>.Register(e => e.IsCheckFullDisk);
    public bool IsCheckFullDisk
    {
      get { return this.GetProperty(IsCheckFullDiskProperty); }
      set { this.SetProperty(IsCheckFullDiskProperty, value); }
    }
    #endregion

    #endregion //属性
    #region 引用属性
    #region WarehouseId
    /// <summary>
    /// 仓库ID
    /// </summary>
    public static readonly IRefIdProperty WarehouseIdProperty = P<WareHouseExt>.RegisterRefId(e => e.WarehouseId);
    /// <summary>
    /// Stored as a reference id and cast to double; WareHouseExtSubmitted copies the owning
    /// warehouse's Id into it before saving.
    /// </summary>
    public double WarehouseId
    {
      get { return (double)this.GetRefId(WarehouseIdProperty); }
      set { this.SetRefId(WarehouseIdProperty, value); }
    }
    #endregion

    #region Warehouse
    /// <summary>
    /// 仓库
    /// </summary>
    public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WareHouseExt>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
    /// <summary>
    /// Resolved through WarehouseIdProperty, so it and WarehouseId always refer to the same
    /// warehouse.
    /// </summary>
    public Warehouse Warehouse
    {
      get { return this.GetRefEntity(WarehouseProperty); }
      set { this.SetRefEntity(WarehouseProperty, value); }
    }
    #endregion
    #endregion // 引用属性
  }

  /// <summary>
  /// Every registered property, WarehouseId included, is mapped to a column of WH_Ext.
  /// </summary>
  class WareHouseExtConfig : EntityConfig<WareHouseExt>
  {
    protected override void ConfigMeta()
    {
      this.Meta.MapTable("WH_Ext").MapAllProperties();
      this.Meta.EnablePhantoms();
    }
  }
  /// <summary>
  /// 仓库扩展属性
  /// </summary>
  [CompiledPropertyDeclarer]
  public class WareHouseExtDetailProperty
  {

    /// <summary>
    /// 获取值
    /// </summary>
    public static WareHouseExt GetWareHouseExt(Warehouse me)
    {
      // Reads the extension value held on the warehouse instance; it can be null, which
      // WareHouseExtSubmitted handles by looking up or creating a row.
      return me.GetProperty(WareHouseExtProperty);
    }

    /// <summary>
    /// 设置值
    /// </summary>
    public static void SetWareHouseExt(Warehouse me, WareHouseExt value)
    {
      me.SetProperty(WareHouseExtProperty, value);
    }
    /// <summary>
    /// 扩展属性
    /// </summary>
    public static readonly Property<WareHouseExt> WareHouseExtProperty = P<Warehouse>.RegisterExtension<WareHouseExt>("WareHouseExt", typeof(WareHouseExtDetailProperty));

    /// <summary>
    /// The extension is not a column of the warehouse table; its data lives in WH_Ext and is saved
    /// separately by WareHouseExtSubmitted.
    /// </summary>
    class WareHouseExtDetailPropertyConfig : EntityConfig<Warehouse>
    {
      protected override void ConfigMeta()
      {

        this.Meta.Property(WareHouseExtProperty).DontMapColumn();
      }
    }
  }

  /// <summary>
  /// WareHouseExt控制器
  /// </summary>
  public class WareHouseExtController : DomainController
  {

    /// <summary>
    /// 取出仓库扩展数据
    /// </summary>
    /// <param name="wareHouseId">仓库Id</param>
    /// <returns>仓库扩展数据</returns>
    public virtual WareHouseExt GetWareHouseExt(double wareHouseId)
    {
      // Returns null when the warehouse has no settings row; view properties are loaded eagerly
      // along with it.
      return Query<WareHouseExt>().Where(p => p.WarehouseId == wareHouseId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
    }

    /// <summary>
    /// 取出仓库扩展数据
    /// </summary>
    /// <param name="wareHouseIdList">仓库Id列表</param>
    /// <returns>仓库扩展数据</returns>
    public virtual EntityList<WareHouseExt> GetWareHouseExt(List<double> wareHouseIdList)
    {
      // Warehouses without a settings row are simply absent, so the result can be shorter than the
      // id list.
      return Query<WareHouseExt>().Where(p => wareHouseIdList.Contains(p.WarehouseId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
    }
    /// <summary>
    /// 取出仓库扩展数据
    /// </summary>
    /// <returns>仓库扩展数据</returns>
    public virtual EntityList<WareHouseExt> GetWareHouseExts()
    {
      // Loads every settings row, with no filter and no paging.
      return Query<WareHouseExt>().ToList(null, new EagerLoadOptions().LoadWithViewProperty());
    }

    /// <summary>
    /// 取出库位扩展数据
    /// </summary>
    /// <param name="locIds">库位Id列表</param>
    /// <returns>库位扩展数据</returns>
    public virtual IList<LocationExtViewData> GetLocationExtViewDatas(List<double> locIds)
    {
      // Duplicate ids are removed first; SplitContains receives them together with a query builder
      // that filters by whatever id subset it passes in as pLocIds.
      return DataProcessEx.SplitContains<LocationExtViewData, double>(locIds.Distinct().ToList(), pLocIds =>
      {
        var query = Query<StorageLocation>();
        // Left joins keep a location in the result even when its layin, operation or info row is
        // missing.
        query.LeftJoin<StorageLocationLayinInfo>((p, l) => p.Id == l.StorageLocationId);
        query.LeftJoin<StorageLocationOperation>((p, o) => p.Id == o.StorageLocationId);
        query.LeftJoin<StorageLocationInfo>((p, i) => p.Id == i.StorageLocationId);
        // Each member is named exactly as a LocationExtViewData property, and the results are
        // listed as that type below.
        query.Select<StorageLocationLayinInfo, StorageLocationOperation, StorageLocationInfo>((p, l, o, i) => new
        {
          LocationId = p.Id,
          Form = i.Form,
          IsBonded = i.IsBonded,
          Length = i.Length,
          Width = i.Width,
          Height = i.Height,
          HumidityLower = l.HumidityLower,
          HumidityUpper = l.HumidityUpper,
          TemperatureLower = l.TemperatureLower,
          TemperatureUpper = l.TemperatureUpper,
          IsSpecialItem = l.IsSpecialItem,
          RoHsGradeValue = l.RoHsGradeValue,
          IsElecSenGrade = l.IsElecSenGrade,
          IsHumSenGrade = l.IsHumSenGrade,
          IsBanMixed = l.IsBanMixed,
          IsSingleSku = l.IsSingleSku,
          IsBanMixedBatch09 = l.IsBanMixedBatch09,
          IsBanMixedBatch10 = l.IsBanMixedBatch10,
          WeightLimit = l.WeightLimit,
          VolumeLimit = l.VolumeLimit,
          BoxCountLimit = l.BoxCountLimit,
          TrayCountLimit = l.TrayCountLimit,
          AmountLimit = l.AmountLimit,
          UpProcess = o.UpProcess,
          PickProcess = o.PickProcess
        });
        // Filters by the subset handed in by SplitContains, not by the full locIds list.
        query.Where(p => pLocIds.Contains(p.Id));
        // No paging info is passed, so every matching row of the subset is returned.
        return ((IEntityQueryer)query).ToList<LocationExtViewData>((PagingInfo)null);
      });
    }
  }

  /// <summary>
  /// 仓库保存后需要保存其他信息
  /// </summary>
  [DisplayName("仓库保存后需要保存其他信息")]
  [Description("仓库保存后需要保存其他信息")]
  class WareHouseExtSubmitted : OnSubmitted<Warehouse>
  {
    /// <summary>
    /// Only new or modified warehouses are handled; any other persistence status is skipped.
    /// </summary>
    protected override void Invoke(Warehouse entity, EntitySubmittedEventArgs e)
    {
      if (entity.PersistenceStatus == PersistenceStatus.New || entity.PersistenceStatus == PersistenceStatus.Modified)
      {
        // Example: a warehouse created without its settings being touched has a null extension, so
        // a default row with release and picking on is saved, unless one already exists for its
        // Id.
        var extEntity = WareHouseExtDetailProperty.GetWareHouseExt(entity);
        if (extEntity == null)
        {
          // The database check keeps a second row from being created for a warehouse whose
          // extension simply was not loaded.
          if (AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(entity.Id) == null)
          {
            WareHouseExt ext = new CYVIVO.WMS.Common.WareHouseExt() { WarehouseId = entity.Id };
            RepositoryFactory.Save(ext);
          }
        }
        else if (extEntity.PersistenceStatus != PersistenceStatus.Unchanged)
        {
          // Copied from the warehouse so the row points at it, including for a warehouse created
          // in this same submit.
          extEntity.WarehouseId = entity.Id;
          RepositoryFactory.Save(extEntity);
          // Marking it saved lets the Unchanged check above skip it on a later submit, until it is
          // edited again.
          extEntity.MarkSaved();
        }
      }
    }
  }
  #endregion 合并源代码:WareHouseExt.cs

}
