/*
 * Holds one row of the routing staging table. Each row carries routing-level fields, the routing
 * code and name, beside one operation's fields: operation number, work code and work name. So the
 * routing code and name sit next to every operation stored with them. All five values are strings
 * registered as managed properties through P<RoutingProcessInf>.Register. Each CLR property only
 * forwards to GetProperty or SetProperty with its static Property key, so no backing field exists.
 * RoutingProcessInfConfig maps the class to INF_ROUTING.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.RoutingProcess
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * ----------------------------	*
    * 类型名：   RoutingProcessInf 	    *
    * 父类型：   DownloadBaseEntity *
    ******************************/
    /// <summary>
    /// 工艺路线数据中间表实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("工艺路线中间表")]
    public class RoutingProcessInf : DownloadBaseEntity
    {
        #region Label属性

        /// <summary>
        /// 工艺路线编码
        /// </summary>
        [Label("工艺路线编码")]
        public static readonly Property<string> FNumberProperty = P<RoutingProcessInf>.Register(e => e.FNumber);
        /// <summary>
        /// 工艺路线名称
        /// </summary>
        [Label("工艺路线名称")]
        public static readonly Property<string> FNameProperty = P<RoutingProcessInf>.Register(e => e.FName);
        /// <summary>
        /// 工序号
        /// </summary>
        [Label("工序号")]
        public static readonly Property<string> FSubEntity_FOperNumberProperty = P<RoutingProcessInf>.Register(e => e.FSubEntity_FOperNumber);
        /// <summary>
        /// 工作编码
        /// </summary>
        [Label("工作编码")]
        public static readonly Property<string> FProcessFNumberProperty = P<RoutingProcessInf>.Register(e => e.FProcessFNumber);
        /// <summary>
        /// 工作名称
        /// </summary>
        [Label("工作名称")]
        public static readonly Property<string> FProcessNameProperty = P<RoutingProcessInf>.Register(e => e.FProcessName);

        #endregion


        /// <summary>
        /// 工艺路线编码
        /// </summary>
        public string FNumber
        {
            // Routing code for this row; rows of the same routing share it.
            get { return this.GetProperty(FNumberProperty); }
            // The value is stored in the entity's managed property store under FNumberProperty,
            // not in a field.
            set { this.SetProperty(FNumberProperty, value); }
        }

        /// <summary>
        /// 工艺路线名称
        /// </summary>
        public string FName
        {
            // Routing name, carried on the row beside the code.
            get { return this.GetProperty(FNameProperty); }
            set { this.SetProperty(FNameProperty, value); }
        }

        /// <summary>
        /// 工序号
        /// </summary>
        public string FSubEntity_FOperNumber
        {
            // Operation numbers are strings, so ordering by this property is textual: "10" sorts
            // before "9".
            get { return this.GetProperty(FSubEntity_FOperNumberProperty); }
            // No numeric check is made, so any text is accepted.
            set { this.SetProperty(FSubEntity_FOperNumberProperty, value); }
        }

        /// <summary>
        /// 工作编码
        /// </summary>
        public string FProcessFNumber
        {
            // Code of the work done at this operation step.
            get { return this.GetProperty(FProcessFNumberProperty); }
            set { this.SetProperty(FProcessFNumberProperty, value); }
        }

        /// <summary>
        /// 工作名称
        /// </summary>
        public string FProcessName
        {
            // Name matching FProcessFNumber for this step.
            get { return this.GetProperty(FProcessNameProperty); }
            set { this.SetProperty(FProcessNameProperty, value); }
        }
    }
}
