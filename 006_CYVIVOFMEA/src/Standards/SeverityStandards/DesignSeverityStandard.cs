/*
 * Declares the DFMEA severity-standard entity, which adds a Standard text property to
 * SeverityStandard, together with its mapping config. The config maps every property to the
 * FMEA_DSN_S_STD table and turns on phantoms for the type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    [Serializable]
    [RootEntity]
    [Label("严重度（S）")]
    [DisplayMember("Index")]
    public class DesignSeverityStandard : SeverityStandard
    {
        #region 属性
        /// <summary>
        /// 严重度标准
        /// </summary>
        [Label("严重度标准")]
        [MaxLength(1000)]
        public static readonly Property<string> StandardProperty = P<DesignSeverityStandard>.Register(e => e.Standard);
        /// <summary>
        /// 严重度标准
        /// </summary>
        public string Standard
        {
            get { return GetProperty(StandardProperty); }
            set { SetProperty(StandardProperty, value); }
        }
        #endregion
    }
    internal class DesignSeverityStandardConfig : EntityConfig<DesignSeverityStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_S_STD").MapAllProperties();
            // Sets 3000-character columns for Standard and for the inherited Effect and Example
            // properties, which are reached through this type's statics.
            Meta.Property(DesignSeverityStandard.StandardProperty).ColumnMeta.HasLength(3000);
            Meta.Property(DesignSeverityStandard.EffectProperty).ColumnMeta.HasLength(3000);
            Meta.Property(DesignSeverityStandard.ExampleProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }
}
