/*
 * Extends the WIP resource entity with a nullable inventory organization id for SCADA use. Its
 * config maps every registered property to a table whose name is left to the framework.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Elec.Core.PCB
{
    /// <summary>
    /// SCADA 接口的生产资源（带库存组织）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [Label("SCADA生产资源")]
    public class ScadaWipResource : WipResource
    {
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<int?> InvOrgIdProperty = P<ScadaWipResource>.Register(e => e.InvOrgId);
        /// <summary>
        /// Nullable, so a resource can have no inventory organization at all.
        /// </summary>
        public int? InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }
    }

    internal class ScadaWipResourceConfig : EntityConfig<ScadaWipResource>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
