/*
 * Resource is a root entity that carries an inventory organization, a code and a name.
 * ResourceConfig maps it onto the enterprise table, so its rows come from the same storage as
 * Enterprise nodes.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Enterprises
{
    /// <summary>
    /// 企业资源（产线等），与企业模型共用一张表
    /// </summary>
    [RootEntity, Label("企业资源"), DisplayMember(nameof(Name))]
    [Serializable]
    public class Resource : DataEntity
    {
        [Label("库存组织")]
        public static readonly Property<Int32?> InvOrgIdProperty = P<Resource>.Register(e => e.InvOrgId);
        /// <summary>
        /// Nullable integer, so a row without an inventory organization holds null here.
        /// </summary>
        public Int32? InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Resource>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Resource>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class ResourceConfig : EntityConfig<Resource>
    {
        /// <summary>
        /// MapAllProperties maps every registered property, so a property added to Resource expects
        /// a matching column in the shared table.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 与 Enterprise、PartShopLine 共用 RES_ENTERPRISE 表
            Meta.MapTable("RES_ENTERPRISE").MapAllProperties();
        }
    }
}
