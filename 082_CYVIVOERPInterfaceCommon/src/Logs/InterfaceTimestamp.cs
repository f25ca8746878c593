/*
 * Holds a name and the last data update time reached for each interface code, as a root row that
 * InterfaceTimestampConfig maps to storage.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Logs
{
    /// <summary>
    /// 接口时间戳：每个接口（编码）最后一次成功下载到的数据更新时间
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("接口时间戳")]
    public class InterfaceTimestamp : DataEntity
    {
        /// <summary>
        /// 接口编码
        /// </summary>
        [Label("接口编码")]
        public static readonly Property<string> CodeProperty = P<InterfaceTimestamp>.Register(e => e.Code);
        /// <summary>
        /// Nothing in this class keeps Code unique.
        /// </summary>
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 接口名称
        /// </summary>
        [Label("接口名称")]
        public static readonly Property<string> NameProperty = P<InterfaceTimestamp>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        [Label("最后更新时间")]
        public static readonly Property<DateTime> LastUpdateDateProperty = P<InterfaceTimestamp>.Register(e => e.LastUpdateDate);
        /// <summary>
        /// Non-nullable, unlike DownloadJobTime.LastDownloadDate, so every row carries a concrete
        /// time and there is no null to signal that nothing has been downloaded yet.
        /// </summary>
        public DateTime LastUpdateDate { get => GetProperty(LastUpdateDateProperty); set => SetProperty(LastUpdateDateProperty, value); }
    }

    internal class InterfaceTimestampConfig : EntityConfig<InterfaceTimestamp>
    {
        protected override void ConfigMeta()
        {
            // One chain maps the table and all three properties.
            Meta.MapTable().MapAllProperties();
        }
    }
}
