/*
 * Persistent entity describing an ERP storage location, displayed by its Locations code and open
 * to criteria queries. Each value is declared as a static Property registered through
 * P<ErpLocation>.Register, with a lambda naming its CLR property. That CLR property then reads and
 * writes through GetProperty and SetProperty on DataEntity rather than a backing field, so every
 * access goes through the registered descriptor. ErpLocationConfig maps every registered property
 * to a table.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.EMS.WMS.ErpLocations
{
    /// <summary>
    /// ErpLocation
    /// </summary>
    [Serializable()]
    [RootEntity]
    [Label("ERP货位")]
    [DisplayMember("Locations")]
    [CriteriaQuery]
    public class ErpLocation : DataEntity
    {
        //ERP货位ID
        [Label("货位ID")]
        public static readonly Property<global::System.Double> InventoryLocationIdProperty =
            P<ErpLocation>.Register(e => e.InventoryLocationId);
        /// <summary>
        /// Reads and writes go through InventoryLocationIdProperty, whose Register lambda names
        /// this property, so renaming one means updating the other.
        /// </summary>
        public global::System.Double InventoryLocationId
        {
            get { return GetProperty(InventoryLocationIdProperty); }
            set { SetProperty(InventoryLocationIdProperty, value); }
        }

        //仓库名称
        [Label("仓库名称")]
        public static readonly Property<global::System.String> SubinventoryCodeProperty =
            P<ErpLocation>.Register(e => e.SubinventoryCode);
        public global::System.String SubinventoryCode
        {
            get { return GetProperty(SubinventoryCodeProperty); }
            set { SetProperty(SubinventoryCodeProperty, value); }
        }

        //货位代码
        [Label("货位代码")]
        public static readonly Property<global::System.String> LocationsProperty =
            P<ErpLocation>.Register(e => e.Locations);
        /// <summary>
        /// DisplayMember on the class names this property, so this location code is the text shown
        /// for an entity.
        /// </summary>
        public global::System.String Locations
        {
            get { return GetProperty(LocationsProperty); }
            set { SetProperty(LocationsProperty, value); }
        }
        //货位描述
        [Label("货位描述")]
        public static readonly Property<global::System.String> DescriptionProperty =
           P<ErpLocation>.Register(e => e.Description);
        public global::System.String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        //失效日期
        [Label("失效日期")]
        public static readonly Property<global::System.Nullable<DateTime>> DisableDateProperty =
            P<ErpLocation>.Register(e => e.DisableDate);
        /// <summary>
        /// Nullable, so null means no disable date is recorded.
        /// </summary>
        public global::System.Nullable<DateTime> DisableDate
        {
            get { return GetProperty(DisableDateProperty); }
            set { SetProperty(DisableDateProperty, value); }
        }

        //最后更新时间
        [Label("最后更新时间")]
        public static readonly Property<DateTime> LastUpdateDateProperty =
            P<ErpLocation>.Register(e => e.LastUpdateDate);

        /// <summary>
        /// Unlike DisableDate this is a plain DateTime, so it cannot represent an absent value.
        /// </summary>
        public DateTime LastUpdateDate
        {
            get { return GetProperty(LastUpdateDateProperty); }
            set { SetProperty(LastUpdateDateProperty, value); }
        }

    }
}
