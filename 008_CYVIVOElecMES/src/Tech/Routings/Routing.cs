/*
 * Defines the routing master entity with a code and a name and maps it to table TECH_ROUTING; Name
 * is its display member, and both fields are query members.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Routings
{
    /// <summary>
    /// 工艺路线
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [QueryMembers(nameof(Code), nameof(Name))]
    [Label("工艺路线")]
    public class Routing : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Routing>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// RoutingController.GetRoutingByName matches this exact value and takes the first hit if
        /// names repeat.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Routing>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class RoutingConfig : EntityConfig<Routing>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TECH_ROUTING").MapAllProperties();
        }
    }
}
