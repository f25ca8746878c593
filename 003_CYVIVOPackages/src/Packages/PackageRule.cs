/*
 * Declares the generic package rule entity, whose code and name are both plain strings. The config
 * maps all its properties onto the PACKAGE_RULE table. Code is the display member, and
 * PackageController.GetPackageRules looks rules up by it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 包装规则（通用的包装方案）：物料包装规则按 PackageRuleId 引用它
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("包装规则")]
    [DisplayMember(nameof(Code))]
    public class PackageRule : DataEntity
    {
        #region 属性

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<PackageRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PackageRule>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion
    }

    internal class PackageRuleConfig : EntityConfig<PackageRule>
    {
        protected override void ConfigMeta()
        {
            // No phantom or data-sync setting is changed here, unlike
            // ItemPackageRuleWithDeleteConfig.
            Meta.MapTable("PACKAGE_RULE").MapAllProperties();
        }
    }
}
