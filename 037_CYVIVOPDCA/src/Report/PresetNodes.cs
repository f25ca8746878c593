/*
 * Defines a record that stores, for one problem source, four yes/no switches named after PDCA
 * steps: reason analysis, cause countersigning, process confirmation and effect verification. It
 * can be queried by criteria and is shown by its source. The config maps every property to the
 * PDCA_NODE_PRESET table.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

using CYVIVO.Common;

using CYVIVO.QMS;
using CYVIVO.PDCA;
using CYVIVO.PDCA.Common;

using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

using CYVIVO.DataAuth;

using CYVIVO.Warehouses;


using CYVIVO.CSM;

using CYVIVO.Items;

using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Base;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    /// Unlike the child entities in this module, presets are a root entity with no parent
    /// reference, so each row stands on its own.
    /// </summary>
    [CriteriaQuery]
    [RootEntity]
    [Serializable]
    [Label("节点预设")]
    [DisplayMember("Source")]
    public class PresetNodes : DataEntity
    {
        /// <summary>
        /// 原因分析
        /// </summary>
        [Label("原因分析")]
        public static readonly Property<bool> IsReasonAnalysisProperty = P<PresetNodes>.Register( e => e.IsReasonAnalysis );
        /// <summary>
        /// The four flags share one pattern: a registered Property&lt;bool&gt; whose getter and
        /// setter go straight through the entity's property store, with no extra logic.
        /// </summary>
        public bool IsReasonAnalysis
        {
            get { return GetProperty(IsReasonAnalysisProperty); }
            set { SetProperty(IsReasonAnalysisProperty, value); }
        }

        /// <summary>
        /// 原因确认(会签)
        /// </summary>
        [Label("原因会签")]
        public static readonly Property<bool> IsCounterSignatureProperty = P<PresetNodes>.Register(e => e.IsCounterSignature);
        public bool IsCounterSignature
        {
            get { return GetProperty(IsCounterSignatureProperty); }
            set { SetProperty(IsCounterSignatureProperty, value); }
        }

        /// <summary>
        /// 过程确认
        /// </summary>
        [Label("过程确认")]
        public static readonly Property<bool> IsProcessConfirmationProperty = P<PresetNodes>.Register(e => e.IsProcessConfirmation);
        public bool IsProcessConfirmation
        {
            get { return GetProperty(IsProcessConfirmationProperty); }
            set { SetProperty(IsProcessConfirmationProperty, value); }
        }

        /// <summary>
        /// 效果验证
        /// </summary>
        [Label("效果验证")]
        public static readonly Property<bool> IsEffectVerificationProperty = P<PresetNodes>.Register(e => e.IsEffectVerification);
        public bool IsEffectVerification
        {
            get { return GetProperty(IsEffectVerificationProperty); }
            set { SetProperty(IsEffectVerificationProperty, value); }
        }

        /// <summary>
        /// Source is marked NotDuplicate and is the display member, so each preset row is
        /// identified by its problem source.
        /// </summary>
        [Label("问题来源")]
        [NotDuplicate]
        public static readonly Property<ProblemSource> SourceProperty = P<PresetNodes>.Register(e => e.Source);
        public ProblemSource Source
        {
            get { return GetProperty(SourceProperty); }
            set { this.SetProperty(SourceProperty, value); }
        }   
    }

    internal class PresetNodesConfig : EntityConfig<PresetNodes>
    {
        protected override void ConfigMeta()
        {
            // Every flag and Source become columns of PDCA_NODE_PRESET through MapAllProperties.
            this.Meta.MapTable("PDCA_NODE_PRESET").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
