/*
 * Defines a stored record of an abnormal item taken off the line. It extends HistoricalInfo with
 * links to a workshop enterprise, a supplier and a line resource, plus a free-text abnormal bill
 * number. Each link is a pair: an id property that stores the key, and an entity property
 * registered against that id property, so both sides work on one stored reference. The config
 * class at the end maps the entity to its table, maps the registered properties and calls
 * EnablePhantoms.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using System;

namespace CYVIVO.PDCA.HistoricalInfo
{
    [Serializable]
    [RootEntity]
    [Label("异常物料下线历史信息")]
    [DisplayMember("AbnormalBillNo")]
    public class AbnormalItemHistoricalInfo : HistoricalInfo
    {
        #region 添加的需求新增字段

        #region Work Shop
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty =
                    P<AbnormalItemHistoricalInfo>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        /// <summary>
        /// The getter casts the stored id to a non-nullable double, so reading it expects a
        /// workshop to be linked. SupplierId and LineId below follow the same pattern.
        /// </summary>
        public double WorkShopId
        {
            get { return (double)GetRefId(WorkShopIdProperty); }
            set { SetRefId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// Registered with WorkShopIdProperty, so WorkShop and WorkShopId read and write the same
        /// reference rather than two separate values.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty =
                   P<AbnormalItemHistoricalInfo>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        #endregion

        #region 供应商
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty =
                    P<AbnormalItemHistoricalInfo>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty =
                   P<AbnormalItemHistoricalInfo>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        #endregion

        #region 产线
        [Label("产线")]
        public static readonly IRefIdProperty LineIdProperty =
                    P<AbnormalItemHistoricalInfo>.RegisterRefId(e => e.LineId, ReferenceType.Normal);
        public double LineId
        {
            get { return (double)GetRefId(LineIdProperty); }
            set { SetRefId(LineIdProperty, value); }
        }

        public static readonly RefEntityProperty<Resource> LineProperty =
                   P<AbnormalItemHistoricalInfo>.RegisterRef(e => e.Line, LineIdProperty);
        public Resource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }
        #endregion

        #region 异常单号
        /// <summary>
        /// The static field is named AbnormalItemHistoricalInfoProperty, yet it backs
        /// AbnormalBillNo, which the class's DisplayMember attribute also names. Code that reaches
        /// this value through its property field must use this field name.
        /// </summary>
        [Label("异常单号")]
        public static readonly Property<string> AbnormalItemHistoricalInfoProperty =
                P<AbnormalItemHistoricalInfo>.Register(e => e.AbnormalBillNo);
        public string AbnormalBillNo
        {
            get { return GetProperty(AbnormalItemHistoricalInfoProperty); }
            set { SetProperty(AbnormalItemHistoricalInfoProperty, value); }
        }
        #endregion

        #endregion
    }

    #region Meta

    internal class AbnormalItemHistoricalInfoConfig : EntityConfig<AbnormalItemHistoricalInfo>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to QMS_ABNOR_ITEM_INFO, and MapAllProperties chains on that table
            // mapping. EnablePhantoms is called only after the mapping is set up.
            Meta.MapTable("QMS_ABNOR_ITEM_INFO")
                .MapAllProperties();
            Meta.EnablePhantoms();

            return;
        }
    }
    #endregion

}
