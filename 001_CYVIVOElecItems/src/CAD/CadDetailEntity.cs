/*
 * Defines CadDetail, a root entity stored in table ELEC_CAD_DTL, which records for one item a
 * point label, its current X/Y coordinates and angle, the initial coordinates and angle, a process
 * side (Deck) and an integer version. Values live in registered managed properties, and each CLR
 * property only forwards to GetProperty/SetProperty. DisplayMember makes Point the text shown for
 * a row, and ConditionQueryType links CadDetailCriteria, whose Fetch supplies list queries.
 * CadDetailConfig maps the registered properties to columns.
 */
using CYVIVO.Domain;
using CYVIVO.Elec.Core;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD明细实体
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("CAD明细")]
    [DisplayMember("Point")]
    [ConditionQueryType(typeof(CadDetailCriteria))]
    public class CadDetail : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 物料id
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<CadDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemId
        {
            // Unlike CadDetailCriteria.ItemId, this id is a non-nullable double, so a detail row
            // is meant to reference an item; the getter casts the stored id directly to double.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CadDetail>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Reads and writes through ItemProperty, which shares ItemIdProperty, so assigning an
            // Item also updates ItemId and the reverse.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 点位
        /// </summary>
        [Label("点位")]
        public static readonly Property<string> PointProperty = P<CadDetail>.Register<string>(e => e.Point);
        /// <summary>
        /// 点位
        /// </summary>
        public string Point
        {
            // Point is also the display member, so this value is the text the framework shows for
            // the entity.
            get { return this.GetProperty(PointProperty); }
            set { this.SetProperty(PointProperty, value); }
        }

        /// <summary>
        /// X坐标
        /// </summary>
        [Label("X坐标")]
        public static readonly Property<decimal> XCoordsProperty = P<CadDetail>.Register<decimal>(e => e.XCoords);
        /// <summary>
        /// X坐标
        /// </summary>
        public decimal XCoords
        {
            // Coordinates and angles are decimals, so values keep exact decimal digits rather than
            // binary floating-point rounding.
            get { return this.GetProperty(XCoordsProperty); }
            set { this.SetProperty(XCoordsProperty, value); }
        }

        /// <summary>
        /// Y坐标
        /// </summary>
        [Label("Y坐标")]
        public static readonly Property<decimal> YCoordsProperty = P<CadDetail>.Register<decimal>(e => e.YCoords);
        /// <summary>
        /// Y坐标
        /// </summary>
        public decimal YCoords
        {
            get { return this.GetProperty(YCoordsProperty); }
            set { this.SetProperty(YCoordsProperty, value); }
        }

        /// <summary>
        /// 角度
        /// </summary>
        [Label("角度")]
        public static readonly Property<decimal> AngleProperty = P<CadDetail>.Register<decimal>(e => e.Angle);
        /// <summary>
        /// 角度
        /// </summary>
        public decimal Angle
        {
            get { return this.GetProperty(AngleProperty); }
            set { this.SetProperty(AngleProperty, value); }
        }

        /// <summary>
        /// 初始X坐标
        /// </summary>
        [Label("初始X坐标")]
        public static readonly Property<decimal> InitialXCoordsProperty = P<CadDetail>.Register<decimal>(e => e.InitialXCoords);
        /// <summary>
        /// 初始X坐标
        /// </summary>
        public decimal InitialXCoords
        {
            // The Initial* properties are separate stored values; nothing in this class copies
            // XCoords, YCoords or Angle into them, so they change only when set explicitly.
            get { return this.GetProperty(InitialXCoordsProperty); }
            set { this.SetProperty(InitialXCoordsProperty, value); }
        }

        /// <summary>
        /// 初始Y坐标
        /// </summary>
        [Label("初始Y坐标")]
        public static readonly Property<decimal> InitialYCoordsProperty = P<CadDetail>.Register<decimal>(e => e.InitialYCoords);
        /// <summary>
        /// 初始Y坐标
        /// </summary>
        public decimal InitialYCoords
        {
            get { return this.GetProperty(InitialYCoordsProperty); }
            set { this.SetProperty(InitialYCoordsProperty, value); }
        }

        /// <summary>
        /// 初始角度
        /// </summary>
        [Label("初始角度")]
        public static readonly Property<decimal> InitialAngleProperty = P<CadDetail>.Register<decimal>(e => e.InitialAngle);
        /// <summary>
        /// 初始角度
        /// </summary>
        public decimal InitialAngle
        {
            get { return this.GetProperty(InitialAngleProperty); }
            set { this.SetProperty(InitialAngleProperty, value); }
        }

        /// <summary>
        /// 工艺面
        /// </summary>
        [Label("工艺面")]
        public static readonly Property<Deck?> DeckMarkingProperty = P<CadDetail>.Register<Deck?>(e => e.DeckMarking);
        /// <summary>
        /// 工艺面
        /// </summary>
        public Deck? DeckMarking
        {
            // Nullable, so a row can leave the process side unset (null) instead of defaulting to
            // the first Deck value.
            get { return this.GetProperty(DeckMarkingProperty); }
            set { this.SetProperty(DeckMarkingProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<CadDetail>.Register<int>(e => e.Version);
        /// <summary>
        /// 版本
        /// </summary>
        public int Version
        {
            // A plain int that is 0 when never set; no code here increments it.
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }


        #endregion
    }

    internal class CadDetailConfig : EntityConfig<CadDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties above to columns of ELEC_CAD_DTL, so
            // a newly registered property is mapped without an extra line here.
            this.Meta.MapTable("ELEC_CAD_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
