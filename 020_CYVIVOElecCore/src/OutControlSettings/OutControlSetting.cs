/*
 * Defines the over-issue control setting as a root entity stored in OUT_CONTROL_SETTING, keyed to
 * a warehouse whose id is marked NotDuplicate, with a State value labelled as enabling over-issue
 * accounting. The warehouse is held twice: as a numeric reference id and as a reference entity
 * registered against that same id, so both setters act on one link. Code, name, type and category
 * are getter-only view properties projected from the referenced warehouse rather than set on this
 * entity. Detail rows hang off a lazily loaded child list, and the nested config class maps every
 * registered property to the table.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.Elec.Core.OutControlSettings
{
  /// <summary>
  /// 超发控制设置
  /// </summary>
  [Serializable]
  [RootEntity]
  [CriteriaQuery]
  [Label("超发控制启用设置")]
  public class OutControlSetting : DataEntity, IStateEntity
  {

    /// <summary>
    /// Entity对象配置类
    /// </summary>
    internal class OutControlSettingConfig : EntityConfig<OutControlSetting>
    {
      /// <summary>
      /// Mapping runs through MapAllProperties, so any property registered below becomes a column
      /// of OUT_CONTROL_SETTING without being listed here.
      /// </summary>
      protected override void ConfigMeta()
      {
        Meta.MapTable("OUT_CONTROL_SETTING").MapAllProperties();
        Meta.EnablePhantoms();
      }
    }


    #region 属性
    /// <summary>
    /// 仓库编号
    /// </summary>
    [Label("仓库编码")]
    [NotDuplicate]
    public static readonly IRefIdProperty WarehouseIdProperty = P<OutControlSetting>.RegisterRefId(e => e.WarehouseId);
    /// <summary>
    /// The reference id comes back from GetRefId and is cast to double. The NotDuplicate attribute
    /// on its property means the same warehouse id should not appear on two settings.
    /// </summary>
    public double WarehouseId
    {
      get { return (double)GetRefId(WarehouseIdProperty); }
      set { SetRefId(WarehouseIdProperty, value); }
    }

    /// <summary>
    /// Registered against WarehouseIdProperty, so setting Warehouse and setting WarehouseId address
    /// the same link.
    /// </summary>
    public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OutControlSetting>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
    public Warehouse Warehouse
    {
      get { return GetRefEntity(WarehouseProperty); }
      set { SetRefEntity(WarehouseProperty, value); }
    }
    /// <summary>
    /// 仓库编码
    /// </summary>
    [Label("仓库编码")]
    public static readonly Property<string> WarehouseCodeProperty = P<OutControlSetting>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
    /// <summary>
    /// View properties have no setter. Each value is projected through the Warehouse reference
    /// (p.Warehouse.Code here), so it changes only when the linked warehouse changes.
    /// </summary>
    public string WarehouseCode
    {
      get { return GetProperty(WarehouseCodeProperty); }
    }
    /// <summary>
    /// 仓库名称
    /// </summary>
    [Label("仓库名称")]
    public static readonly Property<string> WarehouseNameProperty = P<OutControlSetting>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
    public string WarehouseName
    {
      get { return GetProperty(WarehouseNameProperty); }
    }


    /// <summary>
    /// 类型
    /// </summary>
    [Label("类型")]
    public static readonly Property<LibraryType> WarehouseTypeProperty = P<OutControlSetting>.RegisterView(e => e.WarehouseType, p => p.Warehouse.LibraryType);
    public LibraryType WarehouseType
    {
      get { return GetProperty(WarehouseTypeProperty); }
    }
    /// <summary>
    /// 分类
    /// </summary>
    [Label("分类")]
    public static readonly Property<string> WarehouseCategoryProperty = P<OutControlSetting>.RegisterView(e => e.WarehouseCategory, p => p.Warehouse.Category);
    public string WarehouseCategory
    {
      get { return GetProperty(WarehouseCategoryProperty); }
    }


    /// <summary>
    /// 类型细节
    /// </summary>
    public static readonly ListProperty<EntityList<OutControlSettingDetail>> OutControlSettingDetailListProperty = P<OutControlSetting>.RegisterList(e => e.OutControlSettingDetailList);
    /// <summary>
    /// GetLazyList means the detail rows are fetched on first access of this getter, not when the
    /// setting itself is loaded.
    /// </summary>
    public EntityList<OutControlSettingDetail> OutControlSettingDetailList
    {
      get { return GetLazyList(OutControlSettingDetailListProperty); }
    }
     
      /// <summary>
      /// 状态
      /// </summary>
      [Label("启用超发账务")]
      public static readonly Property<State> StateProperty = P<OutControlSetting>.Register(e => e.State);
    /// <summary>
    /// Unlike the warehouse view properties, State is a plain registered property and is written
    /// directly through SetProperty.
    /// </summary>
    public State State
    {
      get { return GetProperty(StateProperty); }
      set { this.SetProperty(StateProperty, value); }
    }
    #endregion
  }

}
