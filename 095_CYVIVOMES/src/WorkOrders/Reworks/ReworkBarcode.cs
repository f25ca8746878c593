/*
 * Serves rework union-barcode lookups by passing them to a ReworkController taken from the service
 * container. It also configures the ORM mapping for key-item unbound configs, for union barcodes
 * and for a union barcode view built from a SQL subquery.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WIP.Reworks;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.WorkOrders.Reworks
{
    /// <summary>
    /// CYVIVO.MES.WorkOrders.Reworks.ReworkBarcode (CYVIVO.MES.WorkOrders.Reworks, netstandard2.0)
    /// </summary>
    public class ReworkBarcode : IReworkBarcode
    {
        /// <summary>
        /// 获取来源关联条码视图
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList GetUnionBarcodeViews(UnionBarcodeViewCriteria criteria)
        {
            // The controller is resolved again on each call rather than stored in a field.
            ReworkController controller = AppRuntime.Service.Resolve<ReworkController>();
            return controller.GetUnionBarcodeViews(criteria);
        }
    }
    internal class KeyItemUnboundConfigConfig : EntityConfig<KeyItemUnboundConfig>
    {
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties(Meta.MapTable("WIP_KEY_ITEM_CONFIG"));
            // Item code, item name and unit name are excluded from column mapping, so they are not
            // stored in WIP_KEY_ITEM_CONFIG.
            Meta.Property(KeyItemUnboundConfig.ItemCodeProperty).DontMapColumn();
            Meta.Property(KeyItemUnboundConfig.ItemNameProperty).DontMapColumn();
            Meta.Property(KeyItemUnboundConfig.UnitNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }

      
    }

    internal class UnionBarcodeConfig : EntityConfig<UnionBarcode>
    {
        protected override void ConfigMeta()
        {
            Meta.MapAllProperties(Meta.MapTable("BC_UNION_BARCODE"));
            Meta.Property(UnionBarcode.WorkOrderIdProperty).ColumnMeta.HasIndex();
           Meta.EnablePhantoms();
        }
      
    }
   
   

    [Serializable]
[RootEntity]
  
    [Label("来源关联条码")]
    public class UnionBarcodeView : UnionBarcodeCore
    {
    }
   
    internal class UnionBarcodeViewConfig : EntityConfig<UnionBarcodeView>
    {
        protected override void ConfigMeta()
        {
            // The view left-joins work orders to items by product ID and to barcodes by work order
            // ID. A work order without barcodes still yields a row, with null id and Barcode.
            // Inspet_No and Result are always empty strings.
            Meta.MapAllProperties(Meta.MapView("(select c.id, a.no Work_Order_No,b.code Item_No,c.sn Barcode,'' Inspet_No,'' Result  from wo a     left join ITEM b on a.product_id = b.id    left join BC_BARCODE c on a.id = c.work_order_id)"));
        }
    }
}
