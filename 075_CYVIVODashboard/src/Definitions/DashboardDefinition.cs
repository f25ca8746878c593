/*
 * Defines the dashboard header entity and its DashboardType enum, where Fixed is only an alias
 * with the same value as Workbranch. A DashboardDefinition carries a unique code and name, a
 * layout scale, a type, and a lazily loaded list of DashboardSettings children.
 * DashboardDefinitionTypeRule limits a Workbranch definition to one settings entry.
 * DashboardModule rows reference a definition by id, and DashboardDefinitionNoReferencedRule uses
 * that reference to block deletion.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.Dashboard.Modules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Dashboard.Definitions {
    /// <summary>
    /// 看板类型
    /// </summary>
    public enum DashboardType {
        /// <summary>
        /// 看板
        /// </summary>
        [Label("看板")]
        Dashboard,
        /// <summary>
        /// 工作台
        /// </summary>
        [Label("工作台")]
        Workbranch,
        /// <summary>
        /// 固定的布局（工作台，只有一个设置）
        /// </summary>
        Fixed = Workbranch
    }
}

namespace CYVIVO.Dashboard.Definitions {
    /// <summary>
    /// 控制台定义
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("控制台定义")]
    [DisplayMember("Code")]
    public class DashboardDefinition : DataEntity {
        /// <summary>
        /// New definitions start at scale 1.0, so an unset scale never reads as 0.
        /// </summary>
        public DashboardDefinition() : base() {
            this.LayoutScale = 1.0;
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required, NotDuplicate, MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<DashboardDefinition>.Register(e => e.Code);
        /// <summary>
        /// Code is required, unique and at most 80 characters, and it is the display member shown
        /// for the entity.
        /// </summary>
        public string Code {
            get {
                return GetProperty(CodeProperty);
            }
            set {
                SetProperty(CodeProperty, value);
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required, NotDuplicate, MaxLength(80)]
        public static readonly Property<string> NameProperty = P<DashboardDefinition>.Register(e => e.Name);
        /// <summary>
        /// Name has the same rules as Code: required, unique and at most 80 characters.
        /// </summary>
        public string Name {
            get {
                return GetProperty(NameProperty);
            }
            set {
                SetProperty(NameProperty, value);
            }
        }
        /// <summary>
        /// 界面配置
        /// </summary>
        [Label("界面配置")]
        public static readonly ListProperty<EntityList<DashboardSettings>> DashboardSettingsListProperty = P<DashboardDefinition>.RegisterList(e => e.DashboardSettingsList);
        /// <summary>
        /// The list is read-only and loaded on first access, so the first read of its Count also
        /// loads the children.
        /// </summary>
        public EntityList<DashboardSettings> DashboardSettingsList {
            get {
                return GetLazyList(DashboardSettingsListProperty);
            }
        }
        /// <summary>
        /// 布局缩放
        /// </summary>
        [Label("布局缩放")]
        public static readonly Property<double> LayoutScaleProperty = P<DashboardDefinition>.Register(e => e.LayoutScale);
        /// <summary>
        /// Unlike DashboardSettings.LayoutScale, this scale has no MinValue limit.
        /// </summary>
        public double LayoutScale {
            get {
                return GetProperty(LayoutScaleProperty);
            }
            set {
                SetProperty(LayoutScaleProperty, value);
            }
        }
        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<DashboardType> TypeProperty = P<DashboardDefinition>.Register(e => e.Type);
        /// <summary>
        /// Comparing with Workbranch or Fixed gives the same result, because both names share one
        /// value.
        /// </summary>
        public DashboardType Type {
            get {
                return GetProperty(TypeProperty);
            }
            set {
                SetProperty(TypeProperty, value);
            }
        }
    }
}
