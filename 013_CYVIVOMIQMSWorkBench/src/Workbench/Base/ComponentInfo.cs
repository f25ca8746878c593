/*
 * Declares a serializable root data entity that holds three strings (a code, a description and a
 * content text), plus the metadata config that stores it in table BASE_COMPONENTINFO. Each value
 * lives in a static managed Property registered through P<ComponentInfo>.Register. The matching
 * instance property only forwards to GetProperty and SetProperty with that field. Repository asks
 * RepositoryFactory for the repository on every read rather than caching it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.Base
{
    /// <summary>
    /// 工作台组件：编码、描述和内容（脚本/布局文本）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工作台组件")]
    [DisplayMember("Code")]
    public class ComponentInfo : DataEntity
    {
        /// <summary>
        /// 实体的仓库
        /// </summary>
        public static EntityRepository Repository => RepositoryFactory.Find(typeof(ComponentInfo));

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ComponentInfo>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<ComponentInfo>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Content has no MaxLength or Required attribute, so no length or presence rule is
        /// declared for it here.
        /// </summary>
        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<ComponentInfo>.Register(e => e.Content);
        public string Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }
    }

    internal class ComponentInfoConfig : EntityConfig<ComponentInfo>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("BASE_COMPONENTINFO").MapAllProperties();
        }
    }
}
