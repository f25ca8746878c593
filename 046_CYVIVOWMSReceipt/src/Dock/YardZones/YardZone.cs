/*
 * Defines the yard-zone root entity, a code plus a name, which dock appointments reference through
 * YardZoneId. Its configuration maps it to its own table with all properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Dock.YardZones
{
    /// <summary>
    /// 园区（月台）区域：到货预约指定车辆停靠的区域
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("园区区域")]
    [DisplayMember(nameof(Name))]
    public class YardZone : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<YardZone>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<YardZone>.Register(e => e.Name);
        /// <summary>
        /// Name is the DisplayMember, so it is what appears wherever a zone is displayed, for
        /// example the zone chosen on a dock appointment.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    /// <summary>
    /// 园区区域映射到表
    /// </summary>
    internal class YardZoneConfig : EntityConfig<YardZone>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
