/*
 * Defines the stored roll-diameter standard record: for a product model it holds the stitch, the
 * roll length, the minimum and maximum roll diameter, a type, a version and a remark. Each value
 * is a registered managed property, read and written through GetProperty and SetProperty rather
 * than through backing fields. Every property except Remark is marked Required. The
 * ConditionQueryType attribute ties the entity to DiameterStandardCriteria, which
 * DiameterStandardController.GetList uses to filter it. DiameterStandardConfig maps the properties
 * to a table. The controller finds single records by product model alone, or by product model
 * together with roll length.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.QMS.DiameterStandards
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(DiameterStandardCriteria))]
    [Label("卷径标准")]
    public class DiameterStandard:DataEntity
    {

        /// <summary>
        /// Product model is matched by substring in the list query, and by exact equality in both
        /// single-record lookups of DiameterStandardController.
        /// </summary>
        [Label("产品型号")]
        [Required]
        public static readonly Property<string> ProductModelProperty = P<DiameterStandard>.Register(e => e.ProductModel);

        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { this.SetProperty(ProductModelProperty, value); }
        }

        [Label("针距")]
        [Required]
        public static readonly Property<decimal> StitchProperty = P<DiameterStandard>.Register(e => e.Stitch);

        public decimal Stitch
        {
            get { return GetProperty(StitchProperty); }
            set { this.SetProperty(StitchProperty, value); }
        }

        /// <summary>
        /// Roll length is the second part of the exact-match key in the two-argument
        /// GetDiameterStandard lookup, so a model may have one standard per length.
        /// </summary>
        [Label("卷长")]
        [Required]
        public static readonly Property<decimal> VolumeLongProperty = P<DiameterStandard>.Register(e => e.VolumeLong);

        public decimal VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
            set { this.SetProperty(VolumeLongProperty, value); }
        }

        /// <summary>
        /// Lower bound of the roll diameter. The value is stored exactly as given, and nothing in
        /// this class checks it against MaxLimit.
        /// </summary>
        [Label("最小卷径")]
        [Required]
        public static readonly Property<decimal> MinLimitProperty = P<DiameterStandard>.Register(e => e.MinLimit);

        public decimal MinLimit
        {
            get { return GetProperty(MinLimitProperty); }
            set { this.SetProperty(MinLimitProperty, value); }
        }

        [Label("最大卷径")]
        [Required]
        public static readonly Property<decimal> MaxLimitProperty = P<DiameterStandard>.Register(e => e.MaxLimit);

        public decimal MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
            set { this.SetProperty(MaxLimitProperty, value); }
        }

        /// <summary>
        /// The type is held as a DiameterStandardType value, so only members of that enum can be
        /// stored.
        /// </summary>
        [Label("类型")]
        [Required]
        public static readonly Property<DiameterStandardType> TypeProperty = P<DiameterStandard>.Register(e => e.Type);

        public DiameterStandardType Type
        {
            get { return GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        [Label("版本")]
        [Required]
        public static readonly Property<string> VersionProperty = P<DiameterStandard>.Register(e => e.Version);

        public string Version
        {
            get { return GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// Remark is the only property not marked Required, and it is capped at 1000 characters.
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<DiameterStandard>.Register(e => e.Remark);

        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
    }
}
