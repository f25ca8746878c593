/*
 * Defines the critical event flow root entity and its table mapping. Each value is declared as a
 * static registered property and read or written through GetProperty and SetProperty rather than a
 * backing field. The entity holds a code, a name, an event count, an enable flag, a remark, a
 * layout string, pre-production and post-production offset totals, a flow type and a child list of
 * CriticalEventFlowNode. CriticalEventFlowConfig maps these properties to the
 * APS_CriticalEventFlow table and sets the string column lengths.
 */
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections;
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.APS.CriticalEvents.Configs;
using CYVIVO.APS.CriticalEvents;

namespace CYVIVO.APS.CriticalEvents
{
    /// <summary>
    /// 关键事件流程
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("关键事件流程")]
    [EntityWithConfig(typeof(CriticalEventFlowNoConfig))]
    [EntityWithConfig(typeof(CriticalEventFlowNodeNoConfig))]
    [DisplayMember(nameof(Code))]
    public class CriticalEventFlow : DataEntity
    {
        #region 属性

        #region Code 关键事件流程编号

        /// <summary>
        /// 关键事件流程编号 属性定义
        /// </summary>
        [Required, NotDuplicate]
        [Label("关键事件流程编号")]
        public static readonly Property<string> CodeProperty = P<CriticalEventFlow>.Register(e => e.Code);

        /// <summary>
        /// 关键事件流程编号
        /// </summary>
        public string Code
        {
            // Code is marked Required and NotDuplicate, and the config below limits its column to
            // 160 characters, so longer values will not fit the mapped column.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        #endregion

        #region Name 关键事件流程名称
        /// <summary>
        /// 关键事件流程名称 属性定义
        /// </summary>
        [Required, NotDuplicate]
        [Label("关键事件流程名称")]
        public static readonly Property<string> NameProperty = P<CriticalEventFlow>.Register(e => e.Name);

        /// <summary>
        /// 关键事件流程名称
        /// </summary>
        public string Name
        {
            // Name carries the same Required and NotDuplicate rules and the same 160-character
            // column length as Code.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion

        #region EventCount 事件数

        /// <summary>
        /// 事件数 属性定义
        /// </summary>
        [Label("事件数")]
        public static readonly Property<int> EventCountProperty = P<CriticalEventFlow>.Register(e => e.EventCount);

        /// <summary>
        /// 事件数
        /// </summary>
        public int EventCount
        {
            // Nothing in this class ties EventCount to the number of items in
            // CriticalEventFlowNodeList, so code that adds or removes nodes has to keep this count
            // in step itself.
            get { return GetProperty(EventCountProperty); }
            set { SetProperty(EventCountProperty, value); }
        }
        #endregion

        #region 关键事件流程启用状态 IsEnable
        /// <summary>
        /// 关键事件流程启用状态 属性定义
        /// </summary>
        [Label("启用状态")]
        public static readonly Property<Boolean> IsEnableProperty = P<CriticalEventFlow>.Register(e => e.IsEnable);
        /// <summary>
        /// 关键事件流程启用状态
        /// </summary>
        public Boolean IsEnable
        {
            // IsEnable has no validation attribute, so a flow is saved whether it is enabled or
            // not.
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }
        #endregion

        #region Remark 备注

        /// <summary>
        /// 备注 属性定义
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CriticalEventFlow>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Remark is optional and its column is limited to 4000 characters by the config below.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion


        #region Layout 布局

        /// <summary>
        /// 布局 属性定义
        /// </summary>
        [Label("布局")]
        public static readonly Property<string> LayoutProperty = P<CriticalEventFlow>.Register(e => e.Layout);

        /// <summary>
        /// 布局
        /// </summary>
        public string Layout
        {
            // Layout is mapped with length "MAX" rather than a number, so unlike the other strings
            // it has no fixed size limit set in this file.
            get { return GetProperty(LayoutProperty); }
            set { SetProperty(LayoutProperty, value); }
        }
        #endregion

        #region BeforeOffsetTime 产前总偏移时间

        /// <summary>
        /// 产前总偏移时间 属性定义
        /// </summary>
        [Label("产前总偏移时间")]
        public static readonly Property<decimal> BeforeOffsetTimeProperty = P<CriticalEventFlow>.Register(e => e.BeforeOffsetTime);

        /// <summary>
        /// 产前总偏移时间
        /// </summary>
        public decimal BeforeOffsetTime
        {
            // No range or sign check is applied to BeforeOffsetTime here, so negative or zero
            // totals are stored as given.
            get { return GetProperty(BeforeOffsetTimeProperty); }
            set { SetProperty(BeforeOffsetTimeProperty, value); }
        }

        #endregion

        #region AfterOffsetTime 产后总偏移时间

        /// <summary>
        /// 产后总偏移时间 属性定义
        /// </summary>
        [Label("产后总偏移时间")]
        public static readonly Property<decimal> AfterOffsetTimeProperty = P<CriticalEventFlow>.Register(e => e.AfterOffsetTime);

        /// <summary>
        /// 产后总偏移时间
        /// </summary>
        public decimal AfterOffsetTime
        {
            // AfterOffsetTime is likewise unchecked, and nothing in this class derives it from the
            // nodes, so callers must set it themselves.
            get { return GetProperty(AfterOffsetTimeProperty); }
            set { SetProperty(AfterOffsetTimeProperty, value); }
        }

        #endregion


        #region IList<CriticalEventFlowNode> 关键事件节点列表

        /// <summary>
        /// 关键事件节点列表 属性定义
        /// </summary>
        public static readonly ListProperty<EntityList<CriticalEventFlowNode>> CriticalEventFlowNodeListProperty = P<CriticalEventFlow>.RegisterList(e => e.CriticalEventFlowNodeList);

        /// <summary>
        /// 关键事件节点列表
        /// </summary>
        public EntityList<CriticalEventFlowNode> CriticalEventFlowNodeList => GetLazyList(CriticalEventFlowNodeListProperty);
        #endregion

        #region 流程类型 CriticalEventFlowType

        /// <summary>
        /// 流程类型 属性定义
        /// </summary>
        [Label("流程类型")]
        public static readonly Property<Enums.CriticalEventFlowType> CriticalEventFlowTypeProperty = P<CriticalEventFlow>.Register(e => e.CriticalEventFlowType);
        /// <summary>
        /// 流程类型
        /// </summary>
        public Enums.CriticalEventFlowType CriticalEventFlowType
        {
            // The flow type is stored as a value of the Enums.CriticalEventFlowType enum, with no
            // validation attribute attached.
            get { return GetProperty(CriticalEventFlowTypeProperty); }
            set { SetProperty(CriticalEventFlowTypeProperty, value); }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// 关键事件流程[配置]
    /// </summary>
    internal class CriticalEventFlowConfig : EntityConfig<CriticalEventFlow>
    {
        /// <summary>
        /// 配置处理方法
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties to the table first. The per-property
            // length settings that follow then adjust those mappings.
            this.Meta.MapTable("APS_CriticalEventFlow").MapAllProperties();
            this.Meta.Property(CriticalEventFlow.CodeProperty).ColumnMeta.HasLength(160);
            this.Meta.Property(CriticalEventFlow.NameProperty).ColumnMeta.HasLength(160);
            this.Meta.Property(CriticalEventFlow.RemarkProperty).ColumnMeta.HasLength(4000);
            // HasLength also accepts the string "MAX" here, where the other columns take integer
            // limits.
            this.Meta.Property(CriticalEventFlow.LayoutProperty).ColumnMeta.HasLength("MAX");
            this.Meta.EnablePhantoms();

        }
    }

}
