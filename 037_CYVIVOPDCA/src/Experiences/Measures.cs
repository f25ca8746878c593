/*
 * Defines the improvement measure, a child entity of an experience. It holds the measure text, a
 * flag for measures that came from question or weekly-meeting write-back, and a composition
 * reference to the owning Experience. MeasuresConfig maps it to table PDCA_MEASURE, gives the
 * measure column a length of 4000 to match the MaxLength attribute, and enables phantoms.
 */
using System;
using System.Reflection;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.PDCA.Experiences
{
    /// <summary>
    /// 改善对策
    /// </summary>
    [DisplayMember(MemberNames = new[] { "Measure" })]

    [CYVIVO.ObjectModel.Label("改善对策")]
    [Serializable]
    [ChildEntity]
    public class Measures : DataEntity
    {
        #region 属性及其访问器
        /// <summary>
        /// 具体措施
        /// </summary>
        [CYVIVO.ObjectModel.Label("改善对策")]
        [MaxLength(4000)]
        public static readonly CYVIVO.Domain.Property<string> MeasureProperty = P<Measures>.Register(e => e.Measure);
        public string Measure
        {
            get { return this.GetProperty(MeasureProperty); }
            set { this.SetProperty(MeasureProperty, value); }
        }

        /// <summary>
        /// 是否来源于问题回写或周会回写
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否来源于回写")]
        public static readonly CYVIVO.Domain.Property<bool> IsWriteBackProperty = P<Measures>.Register(e => e.IsWriteBack);
        public bool IsWriteBack
        {
            get { return this.GetProperty(IsWriteBackProperty); }
            set { this.SetProperty(IsWriteBackProperty, value); }
        }

        /// <summary>
        /// 经验
        /// </summary>
        [CYVIVO.ObjectModel.Label("改善经验库")]
        public static readonly IRefIdProperty ExperienceIdProperty = P<Measures>.RegisterRefId<double>(e => e.ExperienceId, ReferenceType.Composition);
        // Composition: each measure belongs to one Experience; ExperienceController.GetMeasures
        // loads measures by this id.
        public double ExperienceId
        {
            get { return (double)this.GetRefId(ExperienceIdProperty); }
            set { this.SetRefId(ExperienceIdProperty, value); }
        }
        public static readonly RefEntityProperty<Experience> ExperienceProperty = P<Measures>.RegisterRef<Experience>(e => e.Experience, ExperienceIdProperty);
        public Experience Experience
        {
            get { return GetRefEntity(ExperienceProperty); }
            set { SetRefEntity(ExperienceProperty, value); }
        }
        #endregion
    }

    //配置
    internal
 class MeasuresConfig : EntityConfig<Measures>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PDCA_MEASURE").MapAllProperties();
            // Runs after MapAllProperties so that the mapped measure column is set to hold up to
            // 4000 characters.
            this.Meta.Property(Measures.MeasureProperty).ColumnMeta.HasLength(4000);
            //启用幻象
            this.Meta.EnablePhantoms();
        }
    }
}
