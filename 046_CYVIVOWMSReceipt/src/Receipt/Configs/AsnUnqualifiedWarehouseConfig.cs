/*
 * Defines a module configuration whose value holds a reference to an ERP warehouse. The reference
 * is kept both as a raw id property and as an entity property registered against that id, and
 * Display renders the warehouse name for showing the setting.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Receipt.Receipt.Configs;

/// <summary>
/// IQC不合格入库仓库配置
/// </summary>
[DisplayName("IQC不合格入库仓库配置")]
[Description("IQC不合格入库仓库配置")]
public class AsnUnqualifiedWarehouseConfig : ModuleConfig<AsnUnqualifiedWarehouseConfigValue>
{
    /// <summary>
    /// One default instance is created per config object and returned on every read, so changes to
    /// it stay visible on later reads from the same config.
    /// </summary>
    private readonly AsnUnqualifiedWarehouseConfigValue defaultValue = new();
    public override AsnUnqualifiedWarehouseConfigValue DefaultValue => defaultValue;
}

/// <summary>
///  默认IQC不合格入库仓库配置
/// </summary>
[Serializable]
[RootEntity]
[Label("默认IQC不合格入库仓库配置")]
public class AsnUnqualifiedWarehouseConfigValue : ConfigValue
{
    /// <summary>
    /// ERP子库ID
    /// </summary>
    [Label("ERP子库")]
    public static readonly IRefIdProperty ErpWarehouseIdProperty =
        P<AsnUnqualifiedWarehouseConfigValue>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);

    /// <summary>
    /// ERP子库ID
    /// </summary>
    public double ErpWarehouseId
    {
        // The stored reference id comes back untyped and is cast to double, the type this id
        // property exposes.
        get => (double)GetRefId(ErpWarehouseIdProperty);
        set => SetRefId(ErpWarehouseIdProperty, value);
    }

    /// <summary>
    /// Registered with ErpWarehouseIdProperty as its id, so the entity and the numeric id are two
    /// views of one reference.
    /// </summary>
    public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty =
        P<AsnUnqualifiedWarehouseConfigValue>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);

    /// <summary>
    /// ERP子库
    /// </summary>
    public ErpWarehouse ErpWarehouse
    {
        get => GetRefEntity(ErpWarehouseProperty);
        set => SetRefEntity(ErpWarehouseProperty, value);
    }

    public override string Display()
    {
        // When no warehouse is set, the null-conditional yields null, which interpolates as empty,
        // giving just the label and colon.
        return $"ERP子库:{ErpWarehouse?.Name}";
    }
}
