/*
 * Defines how the `Lawn` entity is stored in the QUALITY_EXCEPTIONS_LAWN table. Every property is
 * mapped to a column first. Three text columns then get explicit lengths. The summary and
 * aggregate properties are then excluded, so they hold values only in memory and are never read
 * from or written to the table.
 */
using CYVIVO.MetaModel;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.MES;
using CYVIVO.EMS;
using CYVIVO.Inventory;
using CYVIVO.LES;
using CYVIVO.Warehouses;
using CYVIVO.Alert;
using CYVIVO.Senders;
using CYVIVO.Equipments;
using CYVIVO.Rbac;
using CYVIVO.Core.Lib;
using CYVIVO.EMS.Maintains;
using CYVIVO.CSM.Customers;
using CYVIVO.EMS.Checks;
using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS;
using CYVIVO.DataAuth;
using CYVIVO.Common.Configs;
using CYVIVO.EventMessages;
using CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    internal class QualityExceptionsLawnConfig : EntityConfig<Lawn>
    {
        protected override void ConfigMeta()
        {
            // `MapAllProperties` runs first, so the `Property(...)` calls below adjust or remove
            // columns it has already created. Moving them above it may let it re-map those
            // properties.
            Meta.MapTable("QUALITY_EXCEPTIONS_LAWN").MapAllProperties();
            Meta.Property(Lawn.JoinDefectCodeDescriptionsProperty).ColumnMeta.HasLength(1000);
            Meta.Property(Lawn.JoinCategoryDescProperty).ColumnMeta.HasLength(1000);
            // The column is sized at 4000. This length is set separately from the `MaxLength`
            // attribute on the entity property.
            Meta.Property(Lawn.DefectDescriptionProperty).ColumnMeta.HasLength(4000);

            // None of the values from here on are saved. Anything assigned to these properties is
            // lost when the entity is reloaded.
            Meta.Property(Lawn.ProcessingNumProperty).DontMapColumn();//待处理数
            Meta.Property(Lawn.ReviewingNumProperty).DontMapColumn();//待复判数
            Meta.Property(Lawn.OrderNumProperty).DontMapColumn();//订单总数量
            Meta.Property(Lawn.StitchRateAllProperty).DontMapColumn();//织距
            Meta.Property(Lawn.GaugeAllProperty).DontMapColumn();//行距
            Meta.Property(Lawn.ColorAllProperty).DontMapColumn();//草丝颜色
            Meta.Property(Lawn.MachineNameAllProperty).DontMapColumn();//机台
            Meta.Property(Lawn.ItemNameAllProperty).DontMapColumn();//产品名称
            Meta.Property(Lawn.SilkModelAllProperty).DontMapColumn();//草丝型号

            Meta.Property(Lawn.DetailVolumeNoProperty).DontMapColumn();//明细卷号
            this.Meta.EnablePhantoms();
        }
    }
}
