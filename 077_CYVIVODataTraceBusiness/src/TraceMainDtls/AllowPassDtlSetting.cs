/*
 * A configurable item with a name, an entity type string and a sort index, stored in
 * DTRC_ALLOW_PASS_DTL_SETTING. Its fields match Name, EntityType and SortIndex on TraceMainDtl.
 * Per the summary, each setting becomes one detail when a trace starts, though no copying happens
 * in this class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.TraceMainDtls
{
    /// <summary>
    /// 放行明细设置：发起追溯时为每一项生成一条追溯明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("放行明细设置")]
    public class AllowPassDtlSetting : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<AllowPassDtlSetting>.Register(e => e.Name);
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 单据实体类型
        /// </summary>
        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<AllowPassDtlSetting>.Register(e => e.EntityType);
        /// <summary>
        /// When this value ends up on a TraceMainDtl, it must exactly match the EntityType sent
        /// later in a TraceMainDtlMsg. GetTraceMainDtl compares the two strings directly, so
        /// spelling and casing must agree.
        /// </summary>
        public string EntityType
        {
            get { return this.GetProperty(EntityTypeProperty); }
            set { this.SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 排序
        /// </summary>
        [Label("排序")]
        public static readonly Property<int> SortIndexProperty = P<AllowPassDtlSetting>.Register(e => e.SortIndex);
        public int SortIndex
        {
            get { return this.GetProperty(SortIndexProperty); }
            set { this.SetProperty(SortIndexProperty, value); }
        }
    }

    /// <summary>
    /// 放行明细设置配置
    /// </summary>
    internal class AllowPassDtlSettingConfig : EntityConfig<AllowPassDtlSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_ALLOW_PASS_DTL_SETTING").MapAllProperties();
        }
    }
}
