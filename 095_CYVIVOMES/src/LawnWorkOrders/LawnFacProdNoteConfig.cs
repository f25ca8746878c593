/*
 * Defines how the lawn factory production note entity is stored in the PROD_NOTE_ORDER table. All
 * properties are mapped first, and then individual properties are adjusted. Long text fields get
 * wider columns. A set of properties is kept out of the table. Enum, numeric and flag properties
 * get default values.
 */
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.Core.Lib;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.LawnWorkOrders
{
	/// <summary>
	/// 草坪加工厂的生产通知实体配置
	/// </summary>
	internal class LawnFacProdNoteConfig:EntityConfig<LawnFacProdNote>
	{
        /// <summary>
        /// Builds the mapping as one fluent chain on Meta. Each .Property call selects a property,
        /// and the call after it applies a setting to that property only.
        /// </summary>
        protected override void ConfigMeta() {
			// MapAllProperties gives every property a column, so any property with no column in
			// PROD_NOTE_ORDER must be excluded below with DontMapColumn. A new property added to
			// the entity also gets a column unless it is listed there. Lengths are 2000 for
			// contract, customer and similar identifier lists, and 4000 for remark, requirement
			// and batch text. Defaults set enum states to Normal, No or None, numbers such as
			// width, area and printed quantities to 0, and flags to false.
			Meta.MapAllProperties().MapTable("PROD_NOTE_ORDER")
				.Property(ProductionNote.AuxiliaryMaterialProperty).HasLength(2000)
				.Property(ProductionNote.ContractNoProperty).HasLength(2000)
				.Property(ProductionNote.OverProductionNoProperty).HasLength(2000)
				.Property(ProductionNote.CustShortNameProperty).HasLength(2000)
				.Property(ProductionNote.WeavingTypeNotMapProperty).HasLength(2000)
				.Property(ProductionNote.RemarkProperty).HasLength(4000)
				.Property(ProductionNote.SpecialRequirementProperty).HasLength(4000)
				.Property(ProductionNote.TuftingRemarkProperty).HasLength(4000)
				.Property(ProductionNote.AdhesiveRemarkProperty).HasLength(4000)
				.Property(ProductionNote.PlanRemarkProperty).HasLength(4000)
				.Property(ProductionNote.StraightProdBatchProperty).HasLength(4000)
				.Property(ProductionNote.CurveProdBatchProperty).HasLength(4000)
				.Property(LawnFacProdNote.WorkOrderNosDontMapProperty).DontMapColumn()
				.Property(LawnFacProdNote.SpecModelDontMapProperty).DontMapColumn()
				.Property(LawnFacProdNote.BackAdheWayDontMapProperty).DontMapColumn()
				.Property(LawnFacProdNote.ProductTypeDontMapProperty).DontMapColumn()
				.Property(ProductionNote.WorkOrderNoProperty).DontMapColumn()
				.Property(ProductionNote.SilkModelProperty).DontMapColumn()
				.Property(ProductionNote.WireMachineNameProperty).DontMapColumn()
				.Property(ProductionNote.ColorProperty).DontMapColumn()
				.Property(ProductionNote.ProductCodeProperty).DontMapColumn()
				.Property(ProductionNote.ProductNameProperty).DontMapColumn()
				.Property(ProductionNote.ProductModelProperty).DontMapColumn()
				.Property(ProductionNote.ScrapSilkCodeProperty).DontMapColumn()
				.Property(ProductionNote.ReleaseMachineDontMapProperty).DontMapColumn()
				.Property(ProductionNote.SuperFinishQtyProperty).DontMapColumn()
				.Property(ProductionNote.SuperNgQtyProperty).DontMapColumn()
				.Property(ProductionNote.CurrMachineDontMapIdProperty).DontMapColumn()
				.Property(ProductionNote.NoteUnproducedQtyProperty).DontMapColumn()
				.Property(ProductionNote.WaterControlRemarkProperty).DontMapColumn()
				.Property(ProductionNote.TuftingMachineProperty).DontMapColumn()
				.Property(ProductionNote.FacCreateProperty).DontMapColumn()
				.Property(ProductionNote.SelectWorkGroupProperty).DontMapColumn()
				.Property(ProductionNote.ProductNameHeadProperty).DontMapColumn()
				.Property(ProductionNote.SilkWeightRangeProperty).DontMapColumn()
				.Property(ProductionNote.StraightColorBatchProperty).DontMapColumn()
				.Property(ProductionNote.CurveColorBatchProperty).DontMapColumn()
				.Property(ProductionNote.CusSpecialRequireProperty).DontMapColumn()
				.Property(ProductionNote.SpinPlateTimeProperty).DontMapColumn()
				.Property(ProductionNote.SpinPlateOverProperty).DontMapColumn()
                .Property(ProductionNote.ProductionTypeProperty).DefaultValue(ProductionType.Normal)
                .Property(ProductionNote.FlatBatchConfirmProperty).DefaultValue(ConfirmState.No)
                .Property(ProductionNote.CurveBatchConfirmProperty).DefaultValue(ConfirmState.No)
                .Property(ProductionNote.LawnTechConfirmProperty).DefaultValue(ConfirmState.No)
                .Property(ProductionNote.SortIndexProperty).DefaultValue(0)
                .Property(ProductionNote.IsTopProperty).DefaultValue(false)
                .Property(ProductionNote.VolumeLongProperty).DefaultValue(0)
                .Property(ProductionNote.WidthProperty).DefaultValue(0)
                .Property(ProductionNote.AreaProperty).DefaultValue(0)
                .Property(ProductionNote.BoxPrintedQtyProperty).DefaultValue(0)
                .Property(ProductionNote.VolumePrintedQtyProperty).DefaultValue(0)
                .Property(ProductionNote.CutTypeProperty).DefaultValue(CutType.None)
                .Property(ProductionNote.IsSampleOrderNewProperty).DefaultValue(YesNo.No)
                .Property(ProductionNote.IsPatternGrassProperty).DefaultValue(false)
                .Property(ProductionNote.SinglePieceAreaProperty).DefaultValue(0)
                .Property(ProductionNote.ChipNumbersProperty).DefaultValue(0)
                .Property(ProductionNote.IsInventoryProperty).DefaultValue(false)
                .Property(ProductionNote.IsMeshProperty).DefaultValue(YesNo.No)
                .EnablePhantoms();
        }

    }
}
