/*
 * Stores one row of control-chart constants for a single subgroup size, owned by an MSA constant
 * set through a strong reference id, and maps it to table MSA_CONST_CTRL_CHT. Every property is a
 * registered managed property, so reads and writes go through GetProperty and SetProperty rather
 * than fields. MsaControlChartService.GetChartConst reads the parent's ListControlChart, keys the
 * rows by SampleQty and spreads each constant into an array indexed by subgroup size.
 * ControlChartConstDao looks rows up by parent id and SampleQty.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MSA.Const
{
    /// <summary>
    /// 控制图参数 - 聚合子根
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("控制图参数")]
    public class ControlChartConst : MasConstValueBase
    {
        /// <summary>
        /// Subgroup size n that this row's constants apply to. It is the lookup key, so two rows
        /// under the same parent with the same value make ToDictionary in GetChartConst throw an
        /// ArgumentException.
        /// </summary>
        [Label("n")]
        public static readonly Property<int> SampleQtyProperty = P<ControlChartConst>.Register(e => e.SampleQty);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public int SampleQty
        {
            get { return this.GetProperty(SampleQtyProperty); }
            set { this.SetProperty(SampleQtyProperty, value); }
        }

        /// <summary>
        /// Required marks the constants as mandatory for validation, though the type still allows
        /// null; GetChartConst copies whatever value is held, null included.
        /// </summary>
        [Label("A₂")]
        [Required]
        public static readonly Property<double?> A2Property = P<ControlChartConst>.Register(e => e.A2);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? A2
        {
            get { return this.GetProperty(A2Property); }
            set { this.SetProperty(A2Property, value); }
        }

        /// <summary>
        /// In standard SPC tables d₂ turns an average range into a sigma estimate, while A₂, D₃ and
        /// D₄ give X-bar and range limits from that range.
        /// </summary>
        [Label("d₂")]
        [Required]
        public static readonly Property<double?> D2Property = P<ControlChartConst>.Register(e => e.D2);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? D2
        {
            get { return this.GetProperty(D2Property); }
            set { this.SetProperty(D2Property, value); }
        }

        [Label("D₃")]
        [Required]
        public static readonly Property<double?> D3Property = P<ControlChartConst>.Register(e => e.D3);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? D3
        {
            get { return this.GetProperty(D3Property); }
            set { this.SetProperty(D3Property, value); }
        }

        [Label("D₄")]
        [Required]
        public static readonly Property<double?> D4Property = P<ControlChartConst>.Register(e => e.D4);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? D4
        {
            get { return this.GetProperty(D4Property); }
            set { this.SetProperty(D4Property, value); }
        }

        /// <summary>
        /// A₃, c₄, B₃ and B₄ are the standard counterparts used when limits are built from subgroup
        /// standard deviations instead of ranges.
        /// </summary>
        [Label("A₃")]
        [Required]
        public static readonly Property<double?> A3Property = P<ControlChartConst>.Register(e => e.A3);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? A3
        {
            get { return this.GetProperty(A3Property); }
            set { this.SetProperty(A3Property, value); }
        }

        [Label("c₄")]
        [Required]
        public static readonly Property<double?> C4Property = P<ControlChartConst>.Register(e => e.C4);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? C4
        {
            get { return this.GetProperty(C4Property); }
            set { this.SetProperty(C4Property, value); }
        }

        [Label("B₃")]
        [Required]
        public static readonly Property<double?> B3Property = P<ControlChartConst>.Register(e => e.B3);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? B3
        {
            get { return this.GetProperty(B3Property); }
            set { this.SetProperty(B3Property, value); }
        }

        [Label("B₄")]
        [Required]
        public static readonly Property<double?> B4Property = P<ControlChartConst>.Register(e => e.B4);
        /// <summary>
        /// 注意：该属性名称不能修改
        /// </summary>
        public double? B4
        {
            get { return this.GetProperty(B4Property); }
            set { this.SetProperty(B4Property, value); }
        }

        /// <summary>
        /// Strong reference id to the owning MsaConst; the DAO filters on this value to collect one
        /// parent's rows.
        /// </summary>
        public static readonly IRefIdProperty MsaConstIdProperty = P<ControlChartConst>.RegisterRefId(e => e.MsaConstId, ReferenceType.Strong);
        /// <summary>
        /// 引用变量
        /// </summary>
        public double MsaConstId
        {
            // The stored id is returned as a double, matching the double msaConstId parameters of
            // the DAO queries.
            get { return (double)this.GetRefId(MsaConstIdProperty); }
            set { this.SetRefId(MsaConstIdProperty, value); }
        }

        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<ControlChartConst>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return this.GetRefEntity(MsaConstProperty); }
            set { this.SetRefEntity(MsaConstProperty, value); }
        }
    }

    /// <summary>
    /// 控制图参数配置
    /// </summary>
    class ControlChartConstConfig : EntityConfig<ControlChartConst>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST_CTRL_CHT").MapAllProperties().EnablePhantoms();
        }
    }
}
