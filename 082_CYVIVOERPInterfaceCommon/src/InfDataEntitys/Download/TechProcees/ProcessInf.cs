/*
 * Holds one row of the operation staging table, with a code and a name. Both are strings
 * registered as managed properties, and the CLR properties only forward to GetProperty or
 * SetProperty. UnitInfConfig in this namespace maps it to INF_PROCESS and gives Name a 2000-length
 * column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.TechProcees
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * ----------------------------	*
    * 类型名：   ProcessInf 	        *
    * 父类型：   DownloadBaseEntity *
    ******************************/
    /// <summary>
    /// 工序数据中间表实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("工序中间表")]
    public class ProcessInf : DownloadBaseEntity
    {
        #region Label属性

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ProcessInf>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [MaxLength(1000)]
        public static readonly Property<string> NameProperty = P<ProcessInf>.Register(e => e.Name);

        #endregion

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Operation code, read from the managed property store under CodeProperty.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Name carries MaxLength(1000) on its Property, while its column length is set to 2000
            // in the config.
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
    }
}
