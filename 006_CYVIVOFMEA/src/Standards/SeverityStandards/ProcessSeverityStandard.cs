/*
 * Declares the PFMEA severity-standard entity as a partial class, adding a Standard text property
 * to SeverityStandard. That property is registered through the entity's property system and
 * labelled for display.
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
    public partial class ProcessSeverityStandard : SeverityStandard
    {
        #region 属性
        /// <summary>
        /// 严重度标准
        /// </summary>
        [Label("严重度标准")]
        [MaxLength(1000)]
        public static readonly Property<string> StandardProperty = P<ProcessSeverityStandard>.Register(e => e.Standard);
        /// <summary>
        /// 严重度标准
        /// </summary>
        public string Standard
        {
            // Reads and writes go through the registered StandardProperty rather than a backing
            // field.
            get { return GetProperty(StandardProperty); }
            set { SetProperty(StandardProperty, value); }
        }
        #endregion
    }
}
