/*
 * Defines one line of a BOM import solution: which ProductBomDetail property is filled from which
 * spreadsheet column, an optional fixed row, and a default for empty cells. Each detail belongs to
 * a ProductBomImportSolution through SolutionId and is stored in ELEC_PROD_BOM_SOL_DTL.
 * ProductBomDataHandle reads these fields to size-check and type-check the imported table. The
 * NotDuplicate rules keep property names and columns unique within one solution.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Items.ProductBoms
{
    /// <summary>
    /// ProductBomSolutionDetail
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("BOM导入方案明细")]
    public class ProductBomSolutionDetail : DataEntity
    {
        /// <summary>
        /// PropertyNameProperty
        /// </summary>
        [Required]
        [Label("属性名称")]
        public static readonly Property<string> PropertyNameProperty = P<ProductBomSolutionDetail>.Register(e => e.PropertyName);
        /// <summary>
        /// ExcelRowProperty
        /// </summary>
        [Label("Excel行")]
        public static readonly Property<int?> ExcelRowProperty = P<ProductBomSolutionDetail>.Register(e => e.ExcelRow);
        /// <summary>
        /// ExcelColumnProperty
        /// </summary>
        [Required]
        [Label("Excel列")]
        public static readonly Property<string> ExcelColumnProperty = P<ProductBomSolutionDetail>.Register(e => e.ExcelColumn);
        /// <summary>
        /// DefaultProperty
        /// </summary>
        [Label("默认值")]
        public static readonly Property<string> DefaultProperty = P<ProductBomSolutionDetail>.Register(e => e.Default);

        /// <summary>
        /// IsPropertyProperty
        /// </summary>
        [Label("是否物料属性")]
        public static readonly Property<bool> IsPropertyProperty = P<ProductBomSolutionDetail>.Register(e => e.IsProperty);

        /// <summary>
        /// PlaceholderTypeProperty
        /// </summary>
        [Label("占位符类型")]
        public static readonly Property<PlaceholderType> PlaceholderTypeProperty = P<ProductBomSolutionDetail>.Register(e => e.PlaceholderType);

        /// <summary>
        /// SolutionIdProperty
        /// </summary>
        public static readonly IRefIdProperty SolutionIdProperty = P<ProductBomSolutionDetail>.RegisterRefId<double>(e => e.SolutionId, ReferenceType.Tight);
        /// <summary>
        /// SolutionProperty
        /// </summary>
        public static readonly RefEntityProperty<ProductBomImportSolution> SolutionProperty = P<ProductBomSolutionDetail>.RegisterRef(e => e.Solution, SolutionIdProperty);

        /// <summary>
        /// 构造器
        /// </summary>
	    public ProductBomSolutionDetail()
        {
        }

        /// <summary>
        /// PropertyNameProperty
        /// </summary>
        public string PropertyName
        {
            // Must match a ProductBomDetail property name for type checking on import, unless
            // IsProperty is set or it is one of the names the import skips.
            get { return GetProperty(PropertyNameProperty); }
            set { SetProperty(PropertyNameProperty, value); }
        }

        /// <summary>
        /// ExcelRowProperty
        /// </summary>
        public int? ExcelRow
        {
            // One-based row of a single fixed cell. When null, the column is read for every data
            // row from the solution's BeginRow. When set, only that one cell is read, and the
            // update rule rejects values below 1.
            get { return GetProperty(ExcelRowProperty); }
            set { SetProperty(ExcelRowProperty, value); }
        }

        /// <summary>
        /// ExcelColumnProperty
        /// </summary>
        public string ExcelColumn
        {
            // Column given as uppercase letters, which the update rule enforces. During import,
            // ExcelConvert.ToIndex turns it into a table column index.
            get { return GetProperty(ExcelColumnProperty); }
            set { SetProperty(ExcelColumnProperty, value); }
        }

        /// <summary>
        /// DefaultProperty
        /// </summary>
        public string Default
        {
            // Written into any DBNull cell of this column before the cell's type is checked, so it
            // has to convert to the target property's type.
            get { return GetProperty(DefaultProperty); }
            set { SetProperty(DefaultProperty, value); }
        }

        /// <summary>
        /// IsPropertyProperty
        /// </summary>
        public bool IsProperty
        {
            // When true, the column is treated as a material attribute and skipped by the import's
            // type check.
            get { return GetProperty(IsPropertyProperty); }
            set { SetProperty(IsPropertyProperty, value); }
        }

        /// <summary>
        /// PlaceholderTypeProperty
        /// </summary>
        public PlaceholderType PlaceholderType
        {
            get { return GetProperty(PlaceholderTypeProperty); }
            set { SetProperty(PlaceholderTypeProperty, value); }
        }

        /// <summary>
        /// SolutionIdProperty
        /// </summary>
        public double SolutionId
        {
            // Id of the owning solution, stored as a double like the ids in ProductBomImportInfo.
            // It forms one half of both uniqueness rules.
            get
            {
                return (double)GetRefId(SolutionIdProperty);
            }
            set
            {
                SetRefId(SolutionIdProperty, value);
            }
        }

        /// <summary>
        /// 方案
        /// </summary>
        public ProductBomImportSolution Solution
        {
            // Entity view of the same reference that SolutionId holds as a raw id.
            get { return GetRefEntity(SolutionProperty); }
            set { SetRefEntity(SolutionProperty, value); }
        }
    }

    internal class ProductBomSolutionDetailConfig : EntityConfig<ProductBomSolutionDetail>
    {
        protected override void ConfigMeta()
        {
            // Detail rows live in ELEC_PROD_BOM_SOL_DTL, with phantoms enabled as for the parent
            // solution.
            Meta.MapTable("ELEC_PROD_BOM_SOL_DTL").MapAllProperties();

            // 开启预置属性功能
            Meta.EnablePhantoms();
        }
    }
}
