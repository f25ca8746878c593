/*
 * Sets up how the tufting production note entity is stored. It maps the entity to the
 * PROD_NOTE_ORDER table with every property as a column, then refines single properties. It widens
 * text columns, excludes helper and display properties from storage, and sets column defaults.
 * Last, it turns on phantoms for the same metadata. Each refinement targets one property, so one
 * property's setting can be changed without affecting the others.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Equipments;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.Tech;
using CYVIVO.WMS;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    /// <summary>
    /// 簇绒制造指令单实体配置
    /// </summary>
    internal class TuftingProdNoteConfig : EntityConfig<TuftingProdNote>
    {
        /// <summary>
        /// Writes only to Meta, the metadata object of the inherited
        /// EntityConfig&lt;TuftingProdNote&gt;, and keeps no state of its own.
        /// </summary>
        protected override void ConfigMeta()
        {
            // The later Property(...) calls adjust properties that this blanket mapping has
            // already turned into columns, so it has to come first.
            Meta.MapTable("PROD_NOTE_ORDER").MapAllProperties();

            // These five text fields get 2000-character columns. They are reached through the
            // fully qualified ProductionNote type, which is the same class that the using
            // directive exposes as ProductionNote further down.
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.AuxiliaryMaterialProperty).ColumnMeta.HasLength(2000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.ContractNoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.OverProductionNoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.CustShortNameProperty).ColumnMeta.HasLength(2000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.WeavingTypeNotMapProperty).ColumnMeta.HasLength(2000);
            // Remark, requirement and production batch fields get 4000-character columns, twice
            // the size of the group above.
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.SpecialRequirementProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.TuftingRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.AdhesiveRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.PlanRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.StraightProdBatchProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.CurveProdBatchProperty).ColumnMeta.HasLength(4000);

            // From here on, each listed property stays on the entity but gets no column in
            // PROD_NOTE_ORDER. The list mixes properties declared on TuftingProdNote with
            // properties from ProductionNote. To store one of them, remove its line here and add a
            // matching column.
            Meta.Property(TuftingProdNote.WorkOrderNosDontMapProperty).DontMapColumn();//【选择工单】  only
            Meta.Property(CYVIVO.MES.ProductionNotes.ProductionNote.WorkOrderNoProperty).DontMapColumn();//【选择工单】  only
            Meta.Property(ProductionNote.SilkModelProperty).DontMapColumn();//丝线规格  only
            Meta.Property(ProductionNote.WireMachineNameProperty).DontMapColumn();//拉丝机台
            Meta.Property(ProductionNote.ColorProperty).DontMapColumn();//颜色
            Meta.Property(TuftingProdNote.BackAdheWayDontMapProperty).DontMapColumn();//背胶方式  only
            // The dry blank order number and the two tube counts are not stored in this table.
            Meta.Property(TuftingProdNote.DryProdNoProperty).DontMapColumn();//干坯工单号
            Meta.Property(TuftingProdNote.PkTubeCountProperty).DontMapColumn();//存储筒子数
            Meta.Property(TuftingProdNote.DispTubeCountProperty).DontMapColumn();//已扫描筒子数
            Meta.Property(ProductionNote.ProductCodeProperty).DontMapColumn();//产品编码
            Meta.Property(ProductionNote.ProductNameProperty).DontMapColumn();//产品名称
            Meta.Property(ProductionNote.ProductModelProperty).DontMapColumn();//产品规格
            Meta.Property(ProductionNote.ScrapSilkCodeProperty).DontMapColumn();//废丝编码
            // Properties whose names contain DontMap are, consistent with that name, left out of
            // the column mapping as well.
            Meta.Property(ProductionNote.ReleaseMachineDontMapProperty).DontMapColumn();//原发放机台  DontMap
            Meta.Property(ProductionNote.SuperFinishQtyProperty).DontMapColumn();//累计超交数 
            Meta.Property(ProductionNote.SuperNgQtyProperty).DontMapColumn();//超发不良数
            Meta.Property(ProductionNote.CurrMachineDontMapIdProperty).DontMapColumn();//现生产机台DontMapId
            Meta.Property(ProductionNote.NoteUnproducedQtyProperty).DontMapColumn();//制造单未生产数     
            Meta.Property(ProductionNote.WaterControlRemarkProperty).DontMapColumn();
            Meta.Property(ProductionNote.TuftingMachineProperty).DontMapColumn();//簇绒机  only
            Meta.Property(ProductionNote.FacCreateProperty).DontMapColumn();//工厂
            Meta.Property(ProductionNote.SelectWorkGroupProperty).DontMapColumn();//班组可见性控制(DontMap)
            Meta.Property(ProductionNote.ProductNameHeadProperty).DontMapColumn();//产品名称，用于表单作为变更历史标题显示。
            Meta.Property(ProductionNote.SilkWeightRangeProperty).DontMapColumn();//丝重范围
            // The machine-head totals for all, produced and left quantities are unmapped, so
            // PROD_NOTE_ORDER has no column that holds them.
            Meta.Property(TuftingProdNote.MachinAllQtyProperty).DontMapColumn();//机头生产数量合计
            Meta.Property(TuftingProdNote.MachinProQtyProperty).DontMapColumn();
            Meta.Property(TuftingProdNote.MachinLeftQtyProperty).DontMapColumn();
            // The remaining-quantity values for straight and curve colour batches are unmapped.
            // The StraightProdBatch and CurveProdBatch text columns above are still stored.
            Meta.Property(ProductionNote.StraightColorBatchProperty).DontMapColumn();//直筒色批剩余数
            Meta.Property(ProductionNote.CurveColorBatchProperty).DontMapColumn();//弧筒色批剩余数
            Meta.Property(TuftingProdNote.ProductTypeDontMapProperty).DontMapColumn();
            Meta.Property(ProductionNote.CusSpecialRequireProperty).DontMapColumn();
            Meta.Property(ProductionNote.SpinPlateTimeProperty).DontMapColumn();//旋盘时间
            Meta.Property(ProductionNote.SpinPlateOverProperty).DontMapColumn();//旋盘是否记录完成

            //初始化默认值
            this.Meta.Property(ProductionNote.ProductionTypeProperty).ColumnMeta.DefaultValue = ProductionType.Normal;
            // All three confirmation states, for flat batch, curve batch and lawn tech, default to
            // 初始状态.
            this.Meta.Property(ProductionNote.FlatBatchConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.初始状态;
            this.Meta.Property(ProductionNote.CurveBatchConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.初始状态;
            this.Meta.Property(ProductionNote.LawnTechConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.初始状态;
            // Sort order, size, area and printed-count columns all default to zero, and IsTop
            // defaults to false.
            this.Meta.Property(ProductionNote.SortIndexProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.IsTopProperty).ColumnMeta.DefaultValue = false;
            this.Meta.Property(ProductionNote.VolumeLongProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.WidthProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.AreaProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.BoxPrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.VolumePrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            // The cut type defaults to Straight, so a row written without a cut type is treated as
            // a straight cut.
            this.Meta.Property(ProductionNote.CutTypeProperty).ColumnMeta.DefaultValue = CutType.Straight;


            // The default must match the property type. IsSampleOrderNew and IsMesh use the YesNo
            // enum, so they take YesNo.No. IsPatternGrass and IsInventory are bool, so they take
            // false.
            this.Meta.Property(ProductionNote.IsSampleOrderNewProperty).ColumnMeta.DefaultValue = YesNo.No;
            this.Meta.Property(ProductionNote.IsPatternGrassProperty).ColumnMeta.DefaultValue = false;

            // Single-piece area and chip count default to zero, the same as the other numeric
            // columns.
            this.Meta.Property(ProductionNote.SinglePieceAreaProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.ChipNumbersProperty).ColumnMeta.DefaultValue = 0;
            this.Meta.Property(ProductionNote.IsInventoryProperty).ColumnMeta.DefaultValue = false;
            this.Meta.Property(ProductionNote.IsMeshProperty).ColumnMeta.DefaultValue = YesNo.No;

            // This is called last and is given the Meta instance explicitly, so it works on the
            // metadata after every mapping and default above has been set.
            EntityMetaPhantomExtension.EnablePhantoms(Meta);

        }
    }
}
