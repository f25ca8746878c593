/*
 * Holds one row of the unit staging table, with a code and a name, both strings registered as
 * managed properties. DisplayMember names Code, and nameof keeps that attribute tied to the
 * property if it is renamed. The CLR properties only forward to GetProperty or SetProperty.
 * UnitInfConfig maps the class to INF_UNIT and sets a 2000-length Name column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Reflection;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Units
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * ----------------------------	*
    * 类型名：   UnitInf 	        *
    * 父类型：   DownloadBaseEntity *
    ******************************/
    /// <summary>
    /// 单位数据中间表实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember(nameof(Code))]
    [Label("单位中间表")]
    public class UnitInf : DownloadBaseEntity
    {
        #region Label属性

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<UnitInf>.Register(e => e.Code);
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [MaxLength(1000)]
        public static readonly Property<string> NameProperty = P<UnitInf>.Register(e => e.Name);

        #endregion
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            // Code is the display member named in the class attribute, so it is the value shown
            // for a unit row.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // Name carries MaxLength(1000) on its Property, while its column length is set to 2000
            // in UnitInfConfig.
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
    }
}
