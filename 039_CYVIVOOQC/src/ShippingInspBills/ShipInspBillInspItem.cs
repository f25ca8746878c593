/*
 * Declares the shipping-inspection key-inspection-item root entity, which adds no members to
 * KeyInspectionItem. Its config maps it to OQC_SHIP_BILL_KEY_ITEM and widens one inherited column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 实体类 ShipInspBillInspItemConfig
    /// </summary>
    internal class ShipInspBillInspItemConfig : EntityConfig<ShipInspBillInspItem>
    {
        protected override void ConfigMeta()
        {           
            this.Meta.MapTable("OQC_SHIP_BILL_KEY_ITEM")
                        .MapAllProperties();

            // The inherited inspection-item id column is given length 4000 here.
            this.Meta.Property(KeyInspectionItem.InspectionItemIdProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
            // The base configuration runs after this class's table mapping and phantom setting.
            base.ConfigMeta();          
        }
    }
    [Serializable]
    [RootEntity]
    [DisplayMember("CumulativeQty")]
    [Label("成品检验重点检验项目项目")]
    public class ShipInspBillInspItem : KeyInspectionItem
    {              
    }
}
