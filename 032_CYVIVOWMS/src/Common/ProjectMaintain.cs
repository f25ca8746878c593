/*
 * Declares the project-maintenance root entity, queryable by criteria and displayed by Code, and
 * maps every property to the PROJECT_MAINTAIN table with phantoms enabled.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;


namespace CYVIVO.WMS.Common
{
    /// <summary>
    ///项目维护
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Code")]
    [Label("项目维护")]
    public partial class ProjectMaintain : DataEntity, IStateEntity
    {
    }
    internal class ProjectMaintainConfig : EntityConfig<ProjectMaintain>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PROJECT_MAINTAIN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
