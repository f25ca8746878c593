/*
 * Configures how AdhesiveBackNote is stored. ConfigMeta first maps the entity to the
 * PROD_NOTE_ORDER table with all of its properties, then refines that mapping one property at a
 * time. Text columns inherited from ProductionNote get explicit lengths of 2000 or 4000. A group
 * of inherited and locally declared properties is taken out of column mapping. Column default
 * values are set for enums, flags and numeric fields. The alias P refers to ProductionNote, so
 * each P.XxxProperty is an inherited property key, while AdhesiveBackNote.XxxProperty names one of
 * the four keys declared on the note itself.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Items;
using CYVIVO.Common.NumberRules;
using CYVIVO.MES.LawnWorkOrders.Configs;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using P = CYVIVO.MES.ProductionNotes.ProductionNote;

namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly; ConfigMeta is its only member.
    /// </summary>
    class AdhesiveBackNoteConfig : EntityConfig<AdhesiveBackNote>
    {
        protected override void ConfigMeta()
        {
            #region 字段映射
            // Maps every property to the table first; the calls below change individual
            // properties, so they must come after this line.
            Meta.MapTable("PROD_NOTE_ORDER")
                .MapAllProperties();

            // Auxiliary material, contract number, overproduction number, short customer name and
            // weaving type get length 2000, and the remark, requirement and batch fields from
            // RemarkProperty onward get 4000.
            Meta.Property(P.AuxiliaryMaterialProperty).ColumnMeta
                .HasLength(2000);

            Meta.Property(P.ContractNoProperty).ColumnMeta
                .HasLength(2000);

            Meta.Property(P.OverProductionNoProperty).ColumnMeta
                .HasLength(2000);

            Meta.Property(P.CustShortNameProperty).ColumnMeta
                .HasLength(2000);

            Meta.Property(P.WeavingTypeNotMapProperty).ColumnMeta
                .HasLength(2000);

            Meta.Property(P.RemarkProperty).ColumnMeta
              .HasLength(4000);

            Meta.Property(P.SpecialRequirementProperty).ColumnMeta
             .HasLength(4000);

            Meta.Property(P.TuftingRemarkProperty).ColumnMeta
                .HasLength(4000);

            Meta.Property(P.AdhesiveRemarkProperty).ColumnMeta
                .HasLength(4000);

            Meta.Property(P.PlanRemarkProperty).ColumnMeta
                .HasLength(4000);

            Meta.Property(P.StraightProdBatchProperty).ColumnMeta
                .HasLength(4000);

            Meta.Property(P.CurveProdBatchProperty).ColumnMeta
                .HasLength(4000);

            // From here to the end of the region, properties are removed from column mapping,
            // mixing keys from ProductionNote with the four DontMap keys of AdhesiveBackNote.
            Meta.Property(AdhesiveBackNote.WorkOrderNosDontMapProperty)
                  .DontMapColumn();

            // WorkOrderNoProperty is declared on ProductionNote, because P is an alias for that
            // class, yet it is still excluded for this entity.
            Meta.Property(P.WorkOrderNoProperty)
                .DontMapColumn();

            Meta.Property(P.SilkModelProperty)
                .DontMapColumn();

            Meta.Property(AdhesiveBackNote.BackAdheWayDontMapProperty)
           .DontMapColumn();

            Meta.Property(P.WireMachineNameProperty)
                .DontMapColumn();

            Meta.Property(P.ColorProperty)
                .DontMapColumn();

            Meta.Property(P.ProductCodeProperty)
                .DontMapColumn();

            Meta.Property(P.ProductNameProperty)
                .DontMapColumn();

            Meta.Property(P.ProductModelProperty)
                .DontMapColumn();

            Meta.Property(P.ScrapSilkCodeProperty)
                .DontMapColumn();

            Meta.Property(P.ReleaseMachineDontMapProperty)
                .DontMapColumn();

            Meta.Property(P.SuperFinishQtyProperty)
                .DontMapColumn();

            Meta.Property(P.SuperNgQtyProperty)
                .DontMapColumn();

            Meta.Property(P.CurrMachineDontMapIdProperty)
                .DontMapColumn();

            Meta.Property(P.NoteUnproducedQtyProperty)
                .DontMapColumn();

            Meta.Property(P.WaterControlRemarkProperty)
                .DontMapColumn();

            Meta.Property(P.TuftingMachineProperty)
                .DontMapColumn();

            Meta.Property(P.FacCreateProperty)
                .DontMapColumn();

            Meta.Property(P.SelectWorkGroupProperty)
                .DontMapColumn();

            Meta.Property(P.ProductNameHeadProperty)
                .DontMapColumn();

            Meta.Property(P.SilkWeightRangeProperty)
                .DontMapColumn();

            Meta.Property(P.StraightColorBatchProperty)
                .DontMapColumn();

            Meta.Property(P.CurveColorBatchProperty)
                .DontMapColumn();

            Meta.Property(AdhesiveBackNote.ProductTypeDontMapProperty)
                .DontMapColumn();

            Meta.Property(AdhesiveBackNote.TuftingScheduDontMapProperty)
                .DontMapColumn();

            Meta.Property(P.CusSpecialRequireProperty)
                .DontMapColumn();

            Meta.Property(P.SpinPlateTimeProperty)
                .DontMapColumn();

            Meta.Property(P.SpinPlateOverProperty)
                .DontMapColumn();
            #endregion

            #region 默认值
            // ProductionType defaults to Normal. The three confirm states use
            // default(ConfirmState), the enum's zero value.
            Meta.Property(P.ProductionTypeProperty).ColumnMeta.DefaultValue = ProductionType.Normal;
            Meta.Property(P.FlatBatchConfirmProperty).ColumnMeta.DefaultValue = default(ConfirmState);
            Meta.Property(P.CurveBatchConfirmProperty).ColumnMeta.DefaultValue = default(ConfirmState);
            Meta.Property(P.LawnTechConfirmProperty).ColumnMeta.DefaultValue = default(ConfirmState);
            // Numeric fields get the int literal 0 as their default: SortIndex, VolumeLong, Width,
            // Area, both printed quantities, SinglePieceArea and ChipNumbers. The boolean flags
            // default to false.
            Meta.Property(P.SortIndexProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.IsTopProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(P.VolumeLongProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.WidthProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.AreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.BoxPrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.VolumePrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            // CutType, IsSampleOrderNew and IsMesh use default(T). That is the enum member with
            // value 0, or a plain 0 if no member has that value.
            Meta.Property(P.CutTypeProperty).ColumnMeta.DefaultValue = default(CutType);
            Meta.Property(P.IsSampleOrderNewProperty).ColumnMeta.DefaultValue = default(YesNo);
            Meta.Property(P.IsPatternGrassProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(P.SinglePieceAreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.ChipNumbersProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(P.IsInventoryProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(P.IsMeshProperty).ColumnMeta.DefaultValue = default(YesNo);
            #endregion

            Meta.EnablePhantoms();
        }
    }
}
