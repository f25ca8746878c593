/*
 * Stores one favourite per record: a module key, a user ID and a platform. FavoriteConfig maps the
 * properties to SYS_FAVORITE and sets the module key column to 500 characters. It adds an index
 * over user, platform and the inventory-organization ID that InvOrgIdExtension supplies. It also
 * declares a duplicate check that runs across user, module key and platform together.
 */
using CYVIVO.Common;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.Menus
{
    [RootEntity]    
    [DisplayMember("ModeuleKey")]
    [Label("收藏项")]
    [Serializable]
    public class Favorite : DataEntity
    {
        /// <summary>
        /// 模块Key
        /// </summary>
        [Label("模快唯一键")]
        [MaxLength(200)]
        public static readonly Property<string> ModeuleKeyProperty = P<Favorite>.Register(e => e.ModeuleKey);
        public string ModeuleKey
        {
            get { return GetProperty(ModeuleKeyProperty); }
            set { this.SetProperty(ModeuleKeyProperty, value); }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        [Label("用户ID")]
        public static readonly Property<double> UserIdProperty = P<Favorite>.Register(e => e.UserId);
        public double UserId
        {
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }

        /// <summary>
        /// 平台
        /// </summary>
        [Label("平台")]
        public static readonly Property<Platform> PlatformProperty = P<Favorite>.Register(e => e.Platform);
        public Platform Platform
        {
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }      
    }

    internal class FavoriteConfig : EntityConfig<Favorite>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The rule covers the three properties as one combination, so another user, or the
            // same user on a different platform, can favourite the same module key. The message
            // builder reads ModeuleKeyProperty from the entity and inserts that key into the text.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { Favorite.UserIdProperty, Favorite.ModeuleKeyProperty, Favorite.PlatformProperty },
                MessageBuilder = e => "重复收藏{0}".FormatArgs(e.GetProperty(Favorite.ModeuleKeyProperty))
            });
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_FAVORITE").MapAllProperties();
            Meta.Property(Favorite.ModeuleKeyProperty).ColumnMeta.HasLength(500);
            // The index leaves out the module key, so it serves lookups by user and platform.
            // INV_ORG_IDProperty is not declared on Favorite and comes from InvOrgIdExtension.
            Meta.IndexGroupOnProperties(Favorite.UserIdProperty, Favorite.PlatformProperty, InvOrgIdExtension.INV_ORG_IDProperty);
            Meta.DisablePhantoms();
        }
    }
}
