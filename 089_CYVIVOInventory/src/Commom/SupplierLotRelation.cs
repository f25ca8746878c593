/*
 * Defines a root entity that links an inventory lot and an item to supplier delivery data: the ASN
 * number, delivery line and delivery id, the supplier's production batch and time, a UDI, a
 * medical-device flag and three string fields labelled as service life and registration data. Each
 * value is declared as a static property descriptor, and its accessor reads and writes through the
 * base class's GetProperty/SetProperty. Lot and Item are each kept as a numeric id plus an entity
 * property registered against that id. Item name, specification model and LotAtt04 are read-only
 * values reached through those two references. SupplierLotRelationEntityConfig maps the whole
 * entity to the INV_SUP_LOT_REL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Commom
{
    /// <summary>
    /// 批次关联表
    /// </summary>
    [RootEntity]
    [Label("批次关联表")]
    [CriteriaQuery]
    [Serializable]
    public class SupplierLotRelation : DataEntity
    {
        #region Property

        /// <summary>
        /// The id half of the Lot reference; LotProperty below is registered against this
        /// descriptor, so LotId and Lot describe one link.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<SupplierLotRelation>.RegisterRefId(e => e.LotId, ReferenceType.Normal);

        public double LotId
        {
            // GetRefId's result is cast to double because ids in this model are doubles; ItemId
            // uses the same cast.
            get { return (Double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        /// <summary>
        /// Built from LotIdProperty, so the entity returned is the one that LotId points at.
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<SupplierLotRelation>.RegisterRef(e => e.Lot, LotIdProperty);

        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<SupplierLotRelation>.Register(e => e.AsnNo);

        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }
        [Label("Asn送货明细行号")]
        public static readonly Property<string> AsnDeliveryLineNoProperty = P<SupplierLotRelation>.Register(e => e.AsnDeliveryLineNo);

        public string AsnDeliveryLineNo
        {
            get { return GetProperty(AsnDeliveryLineNoProperty); }
            set { SetProperty(AsnDeliveryLineNoProperty, value); }
        }
        [Label("Asn送货明细ID")]
        public static readonly Property<double> AsnDeliveryIdProperty = P<SupplierLotRelation>.Register(e => e.AsnDeliveryId);

        public double AsnDeliveryId
        {
            get { return GetProperty(AsnDeliveryIdProperty); }
            set { SetProperty(AsnDeliveryIdProperty, value); }
        }
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SupplierLotRelation>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        public double ItemId
        {
            get { return (Double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<SupplierLotRelation>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        [Label("供应商生产批次")]
        public static readonly Property<string> SupplierProdBatchProperty = P<SupplierLotRelation>.Register(e => e.SupplierProdBatch);

        public string SupplierProdBatch
        {
            get { return GetProperty(SupplierProdBatchProperty); }
            set { SetProperty(SupplierProdBatchProperty, value); }
        }
        [Label("供应商生产时间")]
        public static readonly Property<DateTime> SupplierProdTimeProperty = P<SupplierLotRelation>.Register(e => e.SupplierProdTime);

        public DateTime SupplierProdTime
        {
            get { return GetProperty(SupplierProdTimeProperty); }
            set { SetProperty(SupplierProdTimeProperty, value); }
        }
        [Label("UDI")]
        public static readonly Property<string> UdiProperty = P<SupplierLotRelation>.Register(e => e.Udi);

        public string Udi
        {
            get { return GetProperty(UdiProperty); }
            set { SetProperty(UdiProperty, value); }
        }
        [Label("是否医疗器械")]
        public static readonly Property<bool> IsRegisterProperty = P<SupplierLotRelation>.Register(e => e.IsRegister);

        public bool IsRegister
        {
            get { return GetProperty(IsRegisterProperty); }
            set { SetProperty(IsRegisterProperty, value); }
        }
        [Label("产品使用期限")]
        public static readonly Property<string> FEvtatroYxqxProperty = P<SupplierLotRelation>.Register(e => e.FEvtatroYxqx);

        public string FEvtatroYxqx
        {
            get { return GetProperty(FEvtatroYxqxProperty); }
            set { SetProperty(FEvtatroYxqxProperty, value); }
        }
        [Label("注册证号")]
        public static readonly Property<string> FEvtatroZczh1Property = P<SupplierLotRelation>.Register(e => e.FEvtatroZczh1);

        public string FEvtatroZczh1
        {
            get { return GetProperty(FEvtatroZczh1Property); }
            set { SetProperty(FEvtatroZczh1Property, value); }
        }
        [Label("注册证有效期")]
        public static readonly Property<string> FEvtatroZczyxqxProperty = P<SupplierLotRelation>.Register(e => e.FEvtatroZczyxqx);

        public string FEvtatroZczyxqx
        {
            get { return GetProperty(FEvtatroZczyxqxProperty); }
            set { SetProperty(FEvtatroZczyxqxProperty, value); }
        }
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SupplierLotRelation>.RegisterView(e => e.ItemName, p=>p.Item.Name);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<SupplierLotRelation>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        [Label("采购批次")]
        public static readonly Property<string> LotAtt04Property = P<SupplierLotRelation>.RegisterView(e => e.LotAtt04, p => p.Lot.LotAtt04); 
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
        }
        #endregion
    }

    internal class SupplierLotRelationEntityConfig : EntityConfig<SupplierLotRelation>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is called on the table mapping, so properties added to the entity
            // are covered by this call rather than listed one by one here.
            Meta.MapTable("INV_SUP_LOT_REL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

}
