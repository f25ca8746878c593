/*
 * Defines the anti-counterfeit handle entry rule as a root data entity with a code, name, prefix,
 * suffix and length, stored in table MES_SC_HANDLE_RULE. Code and Name are required and at most
 * 100 characters, and Code must not repeat among rules. List queries go through
 * WOSecurityHandleRuleCriteria, which the ConditionQueryType attribute names as this entity's
 * condition type.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.Securitys
{
    /// <summary>防伪手柄录入规则</summary>
    [RootEntity]
    [Label("防伪手柄录入规则")]
    [DisplayMember("Code")]
    [Serializable]
    [QueryMembers("Code", "Name")]
    [ConditionQueryType(typeof(WOSecurityHandleRuleCriteria))]
    public class WOSecurityHandleRule : DataEntity
    {
        #region 属性
        /// <summary>编码</summary>
        [Label("编码")]
        [Required]
        [MaxLength(100)]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<WOSecurityHandleRule>.Register(e => e.Code);
        /// <summary>编码</summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>名称</summary>
        [Label("名称")]
        [Required]
        [MaxLength(100)]
        public static readonly Property<string> NameProperty = P<WOSecurityHandleRule>.Register(e => e.Name);
        /// <summary>名称</summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>前缀</summary>
        [Label("前缀")]
        public static readonly Property<string> PrefixProperty = P<WOSecurityHandleRule>.Register(e => e.Prefix);
        /// <summary>前缀</summary>
        public string Prefix
        {
            get { return this.GetProperty(PrefixProperty); }
            set { this.SetProperty(PrefixProperty, value); }
        }

        /// <summary>后缀</summary>
        [Label("后缀")]
        public static readonly Property<string> SuffixProperty = P<WOSecurityHandleRule>.Register(e => e.Suffix);
        /// <summary>后缀</summary>
        public string Suffix
        {
            get { return this.GetProperty(SuffixProperty); }
            set { this.SetProperty(SuffixProperty, value); }
        }

        /// <summary>长度</summary>
        [Label("长度")]
        public static readonly Property<int?> LengthProperty = P<WOSecurityHandleRule>.Register(e => e.Length);
        /// <summary>长度</summary>
        public int? Length
        {
            // Length is nullable, so a rule with no length set stays null rather than reading as
            // 0.
            get { return this.GetProperty(LengthProperty); }
            set { this.SetProperty(LengthProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// Internal configuration class that sets WOSecurityHandleRule's persistence metadata.
    /// </summary>
    class WOSecurityHandleRuleConfig : EntityConfig<WOSecurityHandleRule>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, from Code through Length, to a
            // column of MES_SC_HANDLE_RULE, so a newly registered property is mapped as well.
            Meta.MapTable("MES_SC_HANDLE_RULE").MapAllProperties();
            // Turns on the framework's phantom support in the same metadata, after the table
            // mapping.
            Meta.EnablePhantoms();
        }
    }
}
