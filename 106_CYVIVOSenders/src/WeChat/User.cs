/*
 * Defines a WeChat user entity whose code, name and mobile values are each read and written
 * through a static registered property rather than a backing field, plus a config class that maps
 * the entity to the AL_WC_USER table. Code and name carry Required and NotDuplicate attributes,
 * while mobile carries neither.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Senders.WeChat
{
    /// <summary>
    /// 微信用户。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("微信用户")]
    [DisplayMember("Code")]
    public class WeChatUser : DataEntity
    {
        /// <summary>
        /// 编号。
        /// </summary>
        [Label("编号")]
        [Required, NotDuplicate]
        public static readonly Property<string> CodeProperty = P<WeChatUser>.Register(e => e.Code);
        /// <summary>
        /// 名称。
        /// </summary>
        [Label("名称")]
        [Required, NotDuplicate]
        public static readonly Property<string> NameProperty = P<WeChatUser>.Register(e => e.Name);
        /// <summary>
        /// 手机号。
        /// </summary>
        [Label("手机号")]
        public static readonly Property<string> MobileProperty = P<WeChatUser>.Register(e => e.Mobile);
        /// <summary>
        /// 编号。
        /// </summary>
        public string Code
        {
            // The label and validation attributes sit on CodeProperty, so any new rule for Code
            // belongs on that field, not on this accessor.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称。
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 手机号。
        /// </summary>
        public string Mobile
        {
            // Unlike Code and Name, MobileProperty has no Required or NotDuplicate attribute.
            get { return this.GetProperty(MobileProperty); }
            set { this.SetProperty(MobileProperty, value); }
        }
    }

    class WeChatUserConfig : EntityConfig<WeChatUser>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained onto the result of MapTable, so the property mapping is
            // set up on the AL_WC_USER table mapping.
            Meta.MapTable("AL_WC_USER").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.DisableInvOrg();
        }
    }
}
