/*
 * Query object for menus holding Label, LabelTranslate, MoudleKey, Platform, Target, Icon and
 * HelpDirectory. Fetch resolves MenuController and passes the whole object to GetMenu, which
 * decides how each value is used. Every field follows one pattern: a static Property registered
 * from a lambda, plus an instance accessor that reads and writes through GetProperty and
 * SetProperty.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Common.Platform;
using Microsoft.Extensions.Configuration;
using CYVIVO.Common.Configs;
using Newtonsoft.Json;
using MimeKit;
using Microsoft.Extensions.Primitives;
using System.Drawing;
using CYVIVO.Security.Authentications;
using System.IO.Compression;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Menus
{
    /// <summary>
    /// 菜单查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class MenuCriteria : Criteria
    {
        /// <summary>
        /// 菜单
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> LabelProperty = P<MenuCriteria>.Register(e => e.Label);

        /// <summary>
        /// 菜单
        /// </summary>
        public string Label
        {
            // The value is held by the registered managed property rather than by a backing field.
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// 菜单翻译
        /// </summary>
        [Label("翻译名称")]
        public static readonly Property<string> LabelTranslateProperty = P<MenuCriteria>.Register(e => e.LabelTranslate);

        /// <summary>
        /// 菜单翻译
        /// </summary>
        public string LabelTranslate
        {
            get { return GetProperty(LabelTranslateProperty); }
            set { SetProperty(LabelTranslateProperty, value); }
        }

        /// <summary>
        /// 关联模块
        /// </summary>
        [Label("关联模块")]
        public static readonly Property<string> MoudleKeyProperty = P<MenuCriteria>.Register(e => e.MoudleKey);

        /// <summary>
        /// 关联模块
        /// </summary>
        public string MoudleKey
        {
            get { return GetProperty(MoudleKeyProperty); }
            set { SetProperty(MoudleKeyProperty, value); }
        }

        /// <summary>
        /// 平台
        /// </summary>
        [Label("平台")]
        public static readonly Property<Platform?> PlatformProperty = P<MenuCriteria>.Register(e => e.Platform);

        /// <summary>
        /// 平台
        /// </summary>
        public Platform? Platform
        {
            // Platform is nullable, so it can hold null when no platform has been chosen.
            get { return GetProperty(PlatformProperty); }
            set { SetProperty(PlatformProperty, value); }
        }

        /// <summary>
        /// 打开方式
        /// </summary>
        [Label("打开方式")]
        public static readonly Property<ViewTarget> TargetProperty = P<MenuCriteria>.Register(e => e.Target);

        /// <summary>
        /// 打开方式
        /// </summary>
        public ViewTarget Target
        {
            // Target isn't nullable, so it always carries an enum value, which is the enum's
            // default until it is set.
            get { return GetProperty(TargetProperty); }
            set { SetProperty(TargetProperty, value); }
        }

        /// <summary>
        /// 图标
        /// </summary>
        [Label("图标")]
        public static readonly Property<string> IconProperty = P<MenuCriteria>.Register(e => e.Icon);

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon
        {
            get { return GetProperty(IconProperty); }
            set { SetProperty(IconProperty, value); }
        }

        /// <summary>
        /// 帮助文档目录
        /// </summary>
        [Label("帮助文档目录")]
        public static readonly Property<string> HelpDirectoryProperty = P<MenuCriteria>.Register(e => e.HelpDirectory);

        /// <summary>
        /// 帮助文档目录
        /// </summary>
        public string HelpDirectory
        {
            get { return GetProperty(HelpDirectoryProperty); }
            set { SetProperty(HelpDirectoryProperty, value); }
        }

        /// <summary>
        /// 获取菜单列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // The criteria object itself is passed, so the paging and ordering kept by the
            // Criteria base go along with the filter values.
            return AppRuntime.Service.Resolve<MenuController>().GetMenu(this);
        }
    }
}
