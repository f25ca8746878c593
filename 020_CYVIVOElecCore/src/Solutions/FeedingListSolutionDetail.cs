/*
 * Defines the child entity for one mapping row of a feeding list import scheme. It says which
 * target property a value fills (PropertyName). It gives the Excel column, and optionally the
 * Excel row, that the value comes from. It also holds a default value, a flag for whether the
 * value is a material property, and a placeholder type. Each row belongs to exactly one
 * FeedingListImportSolution through a required strong reference. The config maps the entity to
 * table ELEC_FL_SOL_DTL.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Solutions
{
    ///料站表方案详情
    [ChildEntity]
    [Label("料站表导入方案明细")]
    [Serializable]
    public class FeedingListSolutionDetail : DataEntity
    {
        public FeedingListSolutionDetail()
        {
        }

        /// <summary>
        /// PropertyName is required, so every mapping row must name its target.
        /// </summary>
        [Required, Label("属性名称")]
        public static readonly Property<string> PropertyNameProperty = P<FeedingListSolutionDetail>.Register(e => e.PropertyName);
        public string PropertyName
        {
            get { return GetProperty(PropertyNameProperty); }
            set { SetProperty(PropertyNameProperty, value); }
        }

        /// <summary>
        /// ExcelRow is a nullable int, unlike the required ExcelColumn. A row may give only a
        /// column and leave the row empty.
        /// </summary>
        [Label("Excel行")]
        public static readonly Property<int?> ExcelRowProperty = P<FeedingListSolutionDetail>.Register(e => e.ExcelRow);
        public int? ExcelRow
        {
            get { return GetProperty(ExcelRowProperty); }
            set { SetProperty(ExcelRowProperty, value); }
        }

        /// <summary>
        /// The column is kept as a string and required, so every mapping must name a column.
        /// </summary>
        [Required, Label("Excel列")]
        public static readonly Property<string> ExcelColumnProperty = P<FeedingListSolutionDetail>.Register(e => e.ExcelColumn);
        public string ExcelColumn
        {
            get { return GetProperty(ExcelColumnProperty); }
            set { SetProperty(ExcelColumnProperty, value); }
        }

        [Label("默认值")]
        public static readonly Property<string> DefaultProperty = P<FeedingListSolutionDetail>.Register(e => e.Default);
        public string Default
        {
            get { return GetProperty(DefaultProperty); }
            set { SetProperty(DefaultProperty, value); }
        }

        /// <summary>
        /// IsProperty is a plain bool, so it defaults to false when not set.
        /// </summary>
        [Label("是否物料属性")]
        public static readonly Property<bool> IsPropertyProperty = P<FeedingListSolutionDetail>.Register(e => e.IsProperty);
        public bool IsProperty
        {
            get { return GetProperty(IsPropertyProperty); }
            set { SetProperty(IsPropertyProperty, value); }
        }

        [Label("占位符类型")]
        public static readonly Property<PlaceholderType> PlaceholderTypeProperty = P<FeedingListSolutionDetail>.Register(e => e.PlaceholderType);
        public PlaceholderType PlaceholderType
        {
            get { return GetProperty(PlaceholderTypeProperty); }
            set { SetProperty(PlaceholderTypeProperty, value); }
        }

        /// <summary>
        /// ReferenceType.Strong and a non-nullable SolutionId make the parent scheme mandatory. The
        /// getter casts the stored Id straight to double.
        /// </summary>
        public static readonly IRefIdProperty SolutionIdProperty = P<FeedingListSolutionDetail>.RegisterRefId(e => e.SolutionId, ReferenceType.Strong);
        public double SolutionId
        {
            get { return (double)GetRefId(SolutionIdProperty); }
            set { SetRefId(SolutionIdProperty, value); }
        }

        /// <summary>
        /// Paired with SolutionIdProperty, so assigning Solution or SolutionId changes the same
        /// parent link used by the parent's DetailList.
        /// </summary>
        public static readonly RefEntityProperty<FeedingListImportSolution> SolutionProperty = P<FeedingListSolutionDetail>.RegisterRef(e => e.Solution, SolutionIdProperty);
        public FeedingListImportSolution Solution
        {
            get { return GetRefEntity(SolutionProperty); }
            set { SetRefEntity(SolutionProperty, value); }
        }
    }

    internal class FeedingListSolutionDetailConfig : EntityConfig<FeedingListSolutionDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ELEC_FL_SOL_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
