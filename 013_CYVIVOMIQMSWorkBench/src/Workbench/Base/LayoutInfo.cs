/*
 * Defines the layout root entity with the same shape as ComponentInfo, persisted to its own table,
 * BASE_LAYOUTINFO, through LayoutInfoConfig. Code, Description and Content are managed string
 * properties. Each static field is registered against a lambda that names its accessor, and the
 * accessor reads and writes only through that field, so renaming one side means changing the
 * lambda too.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.Base
{
    /// <summary>
    /// 工作台布局：编码、描述和内容（脚本/布局文本）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工作台布局")]
    [DisplayMember("Code")]
    public class LayoutInfo : DataEntity
    {
        /// <summary>
        /// 实体的仓库
        /// </summary>
        public static EntityRepository Repository => RepositoryFactory.Find(typeof(LayoutInfo));

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<LayoutInfo>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<LayoutInfo>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<LayoutInfo>.Register(e => e.Content);
        public string Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }
    }

    internal class LayoutInfoConfig : EntityConfig<LayoutInfo>
    {
        protected override void ConfigMeta()
        {
            // Each Property field registered on LayoutInfo is mapped to table BASE_LAYOUTINFO by
            // MapAllProperties.
            Meta.MapTable("BASE_LAYOUTINFO").MapAllProperties();
        }
    }
}
