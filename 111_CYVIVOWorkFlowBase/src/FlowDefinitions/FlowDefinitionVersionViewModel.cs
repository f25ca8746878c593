/*
 * View model for one version of a workflow definition: the definition's logical ID, a string
 * version ID and an integer version number. DefinitionId and Version mirror the FlowDefinition
 * properties of the same names, and the controller looks those up and updates them by
 * DefinitionId.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{
    /// <summary>
    /// 工作流定义版本视图模型
    /// </summary>
    [RootEntity]
    [Label("流程定义版本")]
    [Serializable]
    public class FlowDefinitionVersionViewModel : ViewModel
    {
        /// <summary>
        /// 流程定义ID
        /// </summary>
        [Label("工作流逻辑ID")]
        public static readonly Property<string> DefinitionIdProperty = P<FlowDefinitionVersionViewModel>.Register(e => e.DefinitionId);
        /// <summary>
        /// 流程定义ID
        /// </summary>
        [Label("工作流逻辑ID")]
        public string DefinitionId
        {
            // Same logical ID as FlowDefinition.DefinitionId: a string, kept apart from the
            // numeric entity Id.
            get { return GetProperty(DefinitionIdProperty); }
            set { SetProperty(DefinitionIdProperty, value); }
        }

        /// <summary>
        /// 版本ID
        /// </summary>
        [Label("版本Id")]
        public static readonly Property<string> VersionIdProperty = P<FlowDefinitionVersionViewModel>.Register(e => e.VersionId);
        /// <summary>
        /// 版本Id
        /// </summary>
        [Label("版本Id")]
        public string VersionId
        {
            // A string identifier, held separately from the integer Version below.
            get { return GetProperty(VersionIdProperty); }
            set { SetProperty(VersionIdProperty, value); }
        }

        /// <summary>
        /// 工作流发布的版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<FlowDefinitionVersionViewModel>.Register(e => e.Version);
        /// <summary>
        /// 工作流发布的版本
        /// </summary>
        [Label("版本")]
        public int Version
        {
            // The integer version number, as stored in FlowDefinition.Version.
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }
    }
}
