/*
 * Defines the supermarket grass note as a ProductionNote subtype with five extra values, and
 * configures how it maps to the PROD_NOTE_ORDER table. The class attributes tie it to
 * SupermarketGrassCriteria as its condition query and to label and report configs. The config runs
 * in a fixed sequence: map the table and all properties, widen selected text columns, exclude
 * chosen properties from column mapping, set column defaults, then call EnablePhantoms. All five
 * properties declared in this class are excluded from column mapping, so their values are not
 * saved through this table mapping.
 */
using CYVIVO.MES.ProductionNotes;
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.Common.Configs;


namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// 超市草通知单，SupermarketGrassNote
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SupermarketGrassCriteria))]
    [EntityWithConfig(typeof(SupermarketNoteLabelConfig))]
    [EntityWithConfig(typeof(SupermarketNoteReportConfig))]
    [Label("超市草通知单")]
    public class SupermarketGrassNote : ProductionNote
    {

        #region 属性

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<SupermarketGrassNote>.Register(e => e.Gauge);
        /// <summary>
        /// The config below excludes this property from column mapping, so Gauge has no column in
        /// PROD_NOTE_ORDER and saving the note does not store it.
        /// </summary>
        public string Gauge
        {
            get { return GetProperty(GaugeProperty); }
            set { SetProperty(GaugeProperty, value); }
        }

        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateProperty = P<SupermarketGrassNote>.Register(e => e.StitchRate);
        /// <summary>
        /// StitchRate is excluded from column mapping just like Gauge.
        /// </summary>
        public string StitchRate
        {
            get { return GetProperty(StitchRateProperty); }
            set { SetProperty(StitchRateProperty, value); }
        }

        /// <summary>
        /// 底布型号
        /// </summary>
        [Label("底布型号")]
        public static readonly Property<string> BaseClothProperty = P<SupermarketGrassNote>.Register(e => e.BaseCloth);
        /// <summary>
        /// BaseCloth is also unmapped, so it holds a value only while the entity instance carries
        /// one.
        /// </summary>
        public string BaseCloth
        {
            get { return GetProperty(BaseClothProperty); }
            set { SetProperty(BaseClothProperty, value); }
        }

        /// <summary>
        /// 裁切报工数量汇总
        /// </summary>
        [Label("裁切报工数量汇总")]
        public static readonly Property<decimal> CqReportingQtyProperty = P<SupermarketGrassNote>.Register(e => e.CqReportingQty);
        /// <summary>
        /// This is a decimal total of cutting report quantities. It is unmapped, so it has no
        /// stored column for this entity type.
        /// </summary>
        public decimal CqReportingQty
        {
            get { return GetProperty(CqReportingQtyProperty); }
            set { SetProperty(CqReportingQtyProperty, value); }
        }

        /// <summary>
        /// 仓库库位
        /// </summary>
        [Label("仓库库位")]
        public static readonly Property<string> WareLocationProperty = P<SupermarketGrassNote>.Register(e => e.WareLocation);
        /// <summary>
        /// WareLocation is the fifth property added here, and it is likewise excluded from column
        /// mapping.
        /// </summary>
        public string WareLocation
        {
            get { return GetProperty(WareLocationProperty); }
            set { SetProperty(WareLocationProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Metadata for SupermarketGrassNote. Every call in ConfigMeta adjusts the same Meta object, so
    /// later calls override what MapAllProperties set up.
    /// </summary>
    internal class SupermarketGrassNoteConfig : EntityConfig<SupermarketGrassNote>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped first. The per-property calls that follow change or remove
            // entries this mapping created, so this line has to come before them.
            Meta.MapTable("PROD_NOTE_ORDER").MapAllProperties();

            // Five inherited text columns get length 2000 here: auxiliary material, contract
            // number, over-production number, customer short name and weaving type.
            Meta.Property(ProductionNote.AuxiliaryMaterialProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.ContractNoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.OverProductionNoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.CustShortNameProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.WeavingTypeNotMapProperty).ColumnMeta.HasLength(2000);
            // Seven inherited remark and batch text columns get length 4000, running from
            // RemarkProperty through CurveProdBatchProperty.
            Meta.Property(ProductionNote.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.SpecialRequirementProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.TuftingRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.AdhesiveRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.PlanRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.StraightProdBatchProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.CurveProdBatchProperty).ColumnMeta.HasLength(4000);

            // These five exclusions cover exactly the properties declared in SupermarketGrassNote
            // above.
            Meta.Property(SupermarketGrassNote.GaugeProperty).DontMapColumn();
            Meta.Property(SupermarketGrassNote.StitchRateProperty).DontMapColumn();
            Meta.Property(SupermarketGrassNote.BaseClothProperty).DontMapColumn();
            Meta.Property(SupermarketGrassNote.CqReportingQtyProperty).DontMapColumn();
            Meta.Property(SupermarketGrassNote.WareLocationProperty).DontMapColumn();

            // From here to SpinPlateOverProperty, 24 inherited ProductionNote properties are
            // excluded. Their values must come from somewhere other than this table's columns.
            Meta.Property(ProductionNote.WorkOrderNoProperty).DontMapColumn();
            Meta.Property(ProductionNote.SilkModelProperty).DontMapColumn();
            Meta.Property(ProductionNote.WireMachineNameProperty).DontMapColumn();
            Meta.Property(ProductionNote.ColorProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductCodeProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductNameProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductModelProperty).DontMapColumn();
            Meta.Property(ProductionNote.ScrapSilkCodeProperty).DontMapColumn();
            Meta.Property(ProductionNote.ReleaseMachineDontMapProperty).DontMapColumn();
            Meta.Property(ProductionNote.SuperFinishQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.SuperNgQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.CurrMachineDontMapIdProperty).DontMapColumn();
            Meta.Property(ProductionNote.NoteUnproducedQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.WaterControlRemarkProperty).DontMapColumn();
            Meta.Property(ProductionNote.TuftingMachineProperty).DontMapColumn();
            Meta.Property(ProductionNote.FacCreateProperty).DontMapColumn();
            Meta.Property(ProductionNote.SelectWorkGroupProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductNameHeadProperty).DontMapColumn();
            Meta.Property(ProductionNote.SilkWeightRangeProperty).DontMapColumn();
            Meta.Property(ProductionNote.StraightColorBatchProperty).DontMapColumn();
            Meta.Property(ProductionNote.CurveColorBatchProperty).DontMapColumn();
            Meta.Property(ProductionNote.CusSpecialRequireProperty).DontMapColumn();
            Meta.Property(ProductionNote.SpinPlateTimeProperty).DontMapColumn();
            Meta.Property(ProductionNote.SpinPlateOverProperty).DontMapColumn();

            // Eighteen column defaults follow. Enum states start at Normal, Waiting, Manual or No,
            // numeric columns start at 0, and bool columns start at false.
            Meta.Property(ProductionNote.ProductionTypeProperty).ColumnMeta.DefaultValue = ProductionType.Normal;
            // All three confirmation states, flat batch, curve batch and lawn tech, default to
            // ConfirmState.Waiting.
            Meta.Property(ProductionNote.FlatBatchConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.Waiting;
            Meta.Property(ProductionNote.CurveBatchConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.Waiting;
            Meta.Property(ProductionNote.LawnTechConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.Waiting;
            Meta.Property(ProductionNote.SortIndexProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.IsTopProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.VolumeLongProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.WidthProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.AreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.BoxPrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.VolumePrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.CutTypeProperty).ColumnMeta.DefaultValue = CutType.Manual;
            Meta.Property(ProductionNote.IsSampleOrderNewProperty).ColumnMeta.DefaultValue = YesNo.No;
            Meta.Property(ProductionNote.IsPatternGrassProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.SinglePieceAreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.ChipNumbersProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.IsInventoryProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.IsMeshProperty).ColumnMeta.DefaultValue = YesNo.No;

            // This is called last, after every column setting has been applied to Meta.
            Meta.EnablePhantoms();
        }
    }
}
