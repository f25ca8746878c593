/*
 * Declares a serializable root entity whose values all live in registered properties. It has four
 * references (equipment account, item, production line resource and product), each stored as an id
 * property paired with an entity property. Plain fields cover subarea, stance, slot, feeder,
 * quantity, angle, version, deck, property value and alternative material. View fields are
 * registered over paths through the equipment and item references. Every CLR property only
 * forwards to the base class's GetProperty/SetProperty or reference helpers, and FeedingListConfig
 * maps the entity to table ELEC_FL, overrides two column lengths and enables phantoms.
 */
using System;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Elec.MES.FeedingLists
{
    /// <summary>
    /// 料站表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("料站表")]
    public class FeedingList : DataEntity
	{
        #region 属性

        #region 引用属性

        /// <summary>
        /// 设备编码Id
        /// </summary>
        [Label("设备编码")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<FeedingList>.RegisterRefId<double>(e => e.EquipAccountId);
        /// <summary>
        /// 设备编码
        /// </summary>
        public double? EquipAccountId
        {
            get
            {
                // EquipAccountId is the only nullable reference id here, so it uses the nullable
                // getter and reads null when no equipment is linked; ItemId, ResourceId and
                // ProductId use GetRefId and return a plain double.
                return this.GetRefNullableId(EquipAccountIdProperty);
            }
            set
            {
                // Passing null goes through SetRefNullableId, so the equipment link can be
                // cleared, unlike the three non-nullable ids below.
                this.SetRefNullableId(EquipAccountIdProperty, value);
            }
        }
        /// <summary>
        /// 设备编码
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<FeedingList>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// 设备编码
        /// </summary>
        public EquipAccount EquipAccount
        {
            get
            {
                // Reads the referenced equipment through EquipAccountProperty, which was
                // registered with EquipAccountIdProperty as its id property, so this entity and
                // EquipAccountId describe one link.
                return this.GetRefEntity(EquipAccountProperty);
            }
            set
            {
                // Writes through the reference registered on EquipAccountIdProperty; this class
                // keeps no separate field for the entity.
                this.SetRefEntity(EquipAccountProperty, value);
            }
        }

        /// <summary>
        /// 物料编码Id
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<FeedingList>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            get
            {
                // ItemId is a non-nullable double, so a row with no item linked still reads a
                // number rather than null, and a check for a missing item has to test that number.
                return this.GetRefId(ItemIdProperty);
            }
            set
            {
                this.SetRefId(ItemIdProperty, value);
            }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<FeedingList>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get
            {
                // Item and Product are both CYVIVO.Items.Item and are kept apart only by their id
                // properties, ItemIdProperty and ProductIdProperty; mixing up the two registered
                // properties would link the wrong item without any type error.
                return this.GetRefEntity(ItemProperty);
            }
            set
            {
                this.SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<FeedingList>.RegisterRefId<double>(e => e.ResourceId);
        /// <summary>
        /// 产线
        /// </summary>
        public double ResourceId
        {
            get
            {
                // ResourceId is the id of the WipResource labelled as the production line, read as
                // a non-nullable double.
                return this.GetRefId(ResourceIdProperty);
            }
            set
            {
                this.SetRefId(ResourceIdProperty, value);
            }
        }
        /// <summary>
        /// 产线
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<FeedingList>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// 产线
        /// </summary>
        public WipResource Resource
        {
            get
            {
                // Resolves the WipResource through ResourceProperty, registered on
                // ResourceIdProperty.
                return this.GetRefEntity(ResourceProperty);
            }
            set
            {
                this.SetRefEntity(ResourceProperty, value);
            }
        }

        /// <summary>
        /// 产品Id
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<FeedingList>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// 产品
        /// </summary>
        public double ProductId
        {
            get
            {
                // Same non-nullable double id pattern as ItemId, but pointing at the product item.
                return this.GetRefId(ProductIdProperty);
            }
            set
            {
                this.SetRefId(ProductIdProperty, value);
            }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<FeedingList>.RegisterRef<CYVIVO.Items.Item>(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public CYVIVO.Items.Item Product
        {
            get
            {
                return this.GetRefEntity(ProductProperty);
            }
            set
            {
                this.SetRefEntity(ProductProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// 分区
        /// </summary>
        [Label("分区")]
        public static readonly Property<string> SubareaProperty = P<FeedingList>.Register(e => e.Subarea);
        /// <summary>
        /// 分区
        /// </summary>
        public string Subarea
        {
            // Like the other plain fields, Subarea keeps no backing field; the value is read and
            // written only through SubareaProperty.
            get { return GetProperty(SubareaProperty); }
            set { SetProperty(SubareaProperty, value); }
        }

        /// <summary>
        /// 站位
        /// </summary>
        [Label("站位")]
        public static readonly Property<string> StanceProperty = P<FeedingList>.Register(e => e.Stance);
        /// <summary>
        /// 站位
        /// </summary>
        public string Stance
        {
            // Stance is a free string, with no format or length rule set in this file.
            get { return GetProperty(StanceProperty); }
            set { SetProperty(StanceProperty, value); }
        }

        /// <summary>
        /// 槽位
        /// </summary>
        [Label("槽位")]
        public static readonly Property<string> SlotPositionProperty = P<FeedingList>.Register(e => e.SlotPosition);
        /// <summary>
        /// 槽位
        /// </summary>
        public string SlotPosition
        {
            // SlotPosition is also a string, so slot numbers are stored as text and not checked as
            // numbers here.
            get { return GetProperty(SlotPositionProperty); }
            set { SetProperty(SlotPositionProperty, value); }
        }

        /// <summary>
        /// Feeder
        /// </summary>
        [Label("Feeder")]
        public static readonly Property<string> FeederModelProperty = P<FeedingList>.Register(e => e.FeederModel);
        /// <summary>
        /// Feeder
        /// </summary>
        public string FeederModel
        {
            // FeederModel holds the feeder as text only; no reference to a feeder entity is
            // registered.
            get { return GetProperty(FeederModelProperty); }
            set { SetProperty(FeederModelProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<FeedingList>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is a non-nullable decimal, so it always reads a number, while Angle below is
            // Decimal? and can be null.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 点位
        /// </summary>
        [Label("点位")]
        public static readonly Property<string> PointProperty = P<FeedingList>.Register(e => e.Point);
        /// <summary>
        /// 点位
        /// </summary>
        public string Point
        {
            // Point is the one field given HasLength("MAX") in FeedingListConfig; the other string
            // fields here, apart from PropertyValue, set no length in this file.
            get { return GetProperty(PointProperty); }
            set { SetProperty(PointProperty, value); }
        }

        /// <summary>
        /// 极性/角度
        /// </summary>
        [Label("极性/角度")]
        public static readonly Property<Decimal?> AngleProperty = P<FeedingList>.Register(e => e.Angle);
        /// <summary>
        /// 极性/角度
        /// </summary>
        public Decimal? Angle
        {
            // Angle is nullable, so an unset polarity or angle reads null instead of zero.
            get { return GetProperty(AngleProperty); }
            set { SetProperty(AngleProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<FeedingList>.Register(e => e.Version);
        /// <summary>
        /// 版本
        /// </summary>
        public int Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 工艺面
        /// </summary>
        [Label("工艺面")]
        public static readonly Property<Deck?> DeckProperty = P<FeedingList>.Register(e => e.Deck);
        /// <summary>
        /// 工艺面
        /// </summary>
        public Deck? Deck
        {
            // Deck is a nullable enum, so the process side can be left unset.
            get { return GetProperty(DeckProperty); }
            set { SetProperty(DeckProperty, value); }
        }


        /// <summary>
        /// 物料属性值
        /// </summary>
        [Label("物料属性值")]
        public static readonly Property<string> PropertyValueProperty = P<FeedingList>.Register(e => e.PropertyValue);
        /// <summary>
        /// 物料属性值
        /// </summary>
        public string PropertyValue
        {
            // PropertyValue is stored in a column limited to 200 characters by FeedingListConfig.
            get { return GetProperty(PropertyValueProperty); }
            set { SetProperty(PropertyValueProperty, value); }
        }

        /// <summary>
        /// 替代料
        /// </summary>
        [Label("替代料")]
        public static readonly Property<string> AlternativeValueProperty = P<FeedingList>.Register(e => e.AlternativeValue);
        /// <summary>
        /// 替代料
        /// </summary>
        public string AlternativeValue
        {
            // AlternativeValue holds the alternative material as text, not as a reference to
            // another item.
            get { return GetProperty(AlternativeValueProperty); }
            set { SetProperty(AlternativeValueProperty, value); }
        }



        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<FeedingList>.RegisterView<string>(e => e.EquipAccountCode, p => p.EquipAccount.Code);
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode
        {
            // EquipAccountCode is registered with RegisterView over the path EquipAccount.Code
            // rather than with Register like the plain fields, and its accessors still go through
            // GetProperty and SetProperty.
            get { return GetProperty(EquipAccountCodeProperty); }
            set { SetProperty(EquipAccountCodeProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<FeedingList>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode, ItemName and SpecificationModel are view properties over Item.Code,
            // Item.Name and Item.SpecificationModel, all taken through the Item reference and not
            // through Product.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<FeedingList>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<FeedingList>.RegisterView<string>(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Like the other view fields, SpecificationModel is reached through Item, so it is
            // tied to ItemId rather than ProductId.
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }


        #endregion

        #region 构造器

        /// <summary>
        /// 构造器
        /// </summary>
        public FeedingList() { }

        #endregion
    }

    /// <summary>
    /// Supplies the storage metadata for FeedingList; ConfigMeta is the override where the table,
    /// column lengths and phantom setting are declared.
    /// </summary>
    internal class FeedingListConfig : CYVIVO.MetaModel.EntityConfig<FeedingList>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table ELEC_FL and maps all registered properties in one call,
            // before the per-column overrides that follow.
            Meta.MapTable("ELEC_FL").MapAllProperties();
            // Sets the PropertyValue column length to 200.
            Meta.Property(FeedingList.PropertyValueProperty).ColumnMeta.HasLength(200);
            // Point uses the string form HasLength("MAX") rather than a numeric length.
            Meta.Property(FeedingList.PointProperty).ColumnMeta.HasLength("MAX");

            //新建FL页面用到的临时字段
            Meta.EnablePhantoms();
        }
    }
}
