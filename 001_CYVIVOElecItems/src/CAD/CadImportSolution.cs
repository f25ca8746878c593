/*
 * Defines a named, reusable import layout as a root data entity stored in ELEC_CAD_SOLUTION. A
 * solution gives a start row and the column numbers for point, board face, angle, X and Y values.
 * It also holds two marker strings, one for the front face and one for the back. The validation
 * attributes require a unique Name, a Description, and every row and column number, each at least
 * 1. IsDefault and both markers carry no such rule. Name is set as the display member, and
 * CadImportRecord links here through a nullable ImportSolutionId and shows this Name in its
 * ImportSolutionName view.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD导入方案
    /// </summary>
    [RootEntity]
    [Serializable]
    [DisplayMember("Name")]
    [Label("CAD导入方案")]
    public class CadImportSolution : DataEntity
    {
        #region 属性
        /// <summary>
        /// 方案名称
        /// </summary>
        [Label("方案名称")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> NameProperty = P<CadImportSolution>.Register(e => e.Name);

        /// <summary>
        /// Required and NotDuplicate together mean that a name which is empty, or already used by
        /// another solution, fails validation.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 方案描述
        /// </summary>
        [Label("方案描述")]
        [Required]
        public static readonly Property<string> DescriptionProperty = P<CadImportSolution>.Register(e => e.Description);

        /// <summary>
        /// Required, so a solution without a description fails validation.
        /// </summary>
        public string Description
        {
            get { return this.GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 是否缺省
        /// </summary>
        [Label("是否缺省")]
        public static readonly Property<bool> IsDefaultProperty = P<CadImportSolution>.Register(e => e.IsDefault);

        /// <summary>
        /// No attribute here keeps IsDefault unique, so several solutions may each have it set to
        /// true.
        /// </summary>
        public bool IsDefault
        {
            get { return this.GetProperty(IsDefaultProperty); }
            set { this.SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// 开始行
        /// </summary>
        [Label("开始行")]
        [Required]
        [MinValue(1)]
        public static readonly Property<int?> BeginRowProperty = P<CadImportSolution>.Register(e => e.BeginRow);

        /// <summary>
        /// Declared int? but marked Required with MinValue(1). Required rejects null and MinValue
        /// rejects 0 or below, so 1 passes and 0 fails.
        /// </summary>
        public int? BeginRow
        {
            get { return this.GetProperty(BeginRowProperty); }
            set { this.SetProperty(BeginRowProperty, value); }
        }

        /// <summary>
        /// 点位列
        /// </summary>
        [Label("点位列")]
        [Required]
        [MinValue(1)]
        public static readonly Property<int?> PointColumnProperty = P<CadImportSolution>.Register(e => e.PointColumn);

        /// <summary>
        /// Same Required and MinValue(1) rule as BeginRow, and each column field below repeats it.
        /// </summary>
        public int? PointColumn
        {
            get { return this.GetProperty(PointColumnProperty); }
            set { this.SetProperty(PointColumnProperty, value); }
        }

        /// <summary>
        /// 板面列
        /// </summary>
        [Label("板面列")]
        [Required]
        [MinValue(1)]
        public static readonly Property<int?> DeckColumnProperty = P<CadImportSolution>.Register(e => e.DeckColumn);

        public int? DeckColumn
        {
            get { return this.GetProperty(DeckColumnProperty); }
            set { this.SetProperty(DeckColumnProperty, value); }
        }

        /// <summary>
        /// 角度列
        /// </summary>
        [Label("角度列")]
        [Required]
        [MinValue(1)]
        public static readonly Property<int?> AngleColumnProperty = P<CadImportSolution>.Register(e => e.AngleColumn);

        public int? AngleColumn
        {
            get { return this.GetProperty(AngleColumnProperty); }
            set { this.SetProperty(AngleColumnProperty, value); }
        }

        /// <summary>
        /// X坐标列
        /// </summary>
        [Label("X坐标列")]
        [Required]
        [MinValue(1)]
        public static readonly Property<int?> XCoordsColumnProperty = P<CadImportSolution>.Register(e => e.XCoordsColumn);

        /// <summary>
        /// No attribute compares the columns with one another, so two column fields may hold the
        /// same number.
        /// </summary>
        public int? XCoordsColumn
        {
            get { return this.GetProperty(XCoordsColumnProperty); }
            set { this.SetProperty(XCoordsColumnProperty, value); }
        }

        /// <summary>
        /// Y坐标列
        /// </summary>
        [Label("Y坐标列")]
        [Required]
        [MinValue(1)]
        public static readonly Property<int?> YCoordsColumnProperty = P<CadImportSolution>.Register(e => e.YCoordsColumn);

        public int? YCoordsColumn
        {
            get { return this.GetProperty(YCoordsColumnProperty); }
            set { this.SetProperty(YCoordsColumnProperty, value); }
        }

        /// <summary>
        /// 正面标识
        /// </summary>
        [Label("正面标识")]
        public static readonly Property<string> HeadMarkingProperty = P<CadImportSolution>.Register(e => e.HeadMarking);

        /// <summary>
        /// An optional string with no Required attribute, unlike the row and column settings.
        /// TailMarking below is handled the same way.
        /// </summary>
        public string HeadMarking
        {
            get { return this.GetProperty(HeadMarkingProperty); }
            set { this.SetProperty(HeadMarkingProperty, value); }
        }

        /// <summary>
        /// 反面标识
        /// </summary>
        [Label("反面标识")]
        public static readonly Property<string> TailMarkingProperty = P<CadImportSolution>.Register(e => e.TailMarking);

        public string TailMarking
        {
            get { return this.GetProperty(TailMarkingProperty); }
            set { this.SetProperty(TailMarkingProperty, value); }
        }
        #endregion

    }

    /// <summary>
    /// Follows the same configuration pattern as the other entities in this namespace.
    /// </summary>
    internal class CadImportSolutionConfig : EntityConfig<CadImportSolution>
    {
        protected override void ConfigMeta()
        {
            // Maps to ELEC_CAD_SOLUTION. The validation rules come from the attributes on the
            // properties above, not from this config.
            this.Meta.MapTable("ELEC_CAD_SOLUTION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
