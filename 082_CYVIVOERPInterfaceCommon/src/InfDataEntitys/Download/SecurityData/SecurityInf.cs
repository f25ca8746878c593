/*
 * Holds one row of the anti-counterfeit information staging table. The row carries a host code,
 * one or two handle codes, a hidden label code and three association codes. It also carries a
 * production number, an association time, a department, machine and type names and a data id.
 * Every value is a string registered as a managed property through P<SecurityInf>.Register. Each
 * CLR property only forwards to GetProperty or SetProperty with its static Property key, so no
 * field holds data and nothing is parsed or checked here. SecurityInfConfig maps the class to
 * INF_SECURITY.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.SecurityData
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * ----------------------------	*
    * 类型名：   SecurityInf 	    *
    * 父类型：   DownloadBaseEntity *
    ******************************/
    /// <summary>
    /// SecurityInf数据中间表实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("防伪信息中间表")]
    public class SecurityInf : DownloadBaseEntity
    {
        

        #region Label属性

        /// <summary>
        /// 主机号
        /// </summary>
        [Label("主机号")]
        public static readonly Property<string> HostCodeStrProperty = P<SecurityInf>.Register(e => e.HostCodeStr);
        /// <summary>
        /// 手柄号
        /// </summary>
        [Label("手柄号")]
        public static readonly Property<string> HandleCodeStrProperty = P<SecurityInf>.Register(e => e.HandleCodeStr);
        /// <summary>
        /// 双手柄号
        /// </summary>
        [Label("双手柄号")]
        public static readonly Property<string> HandleCodeStrBProperty = P<SecurityInf>.Register(e => e.HandleCodeStrB);
        /// <summary>
        /// 内置标签码
        /// </summary>
        [Label("内置标签码")]
        public static readonly Property<string> HideCodeProperty = P<SecurityInf>.Register(e => e.HideCode);
        /// <summary>
        /// 关联码A
        /// </summary>
        [Label("关联码A")]
        public static readonly Property<string> UnionCodeAProperty = P<SecurityInf>.Register(e => e.UnionCodeA);
        /// <summary>
        ///  关联码B
        /// </summary>
         [Label("关联码B")]
        public static readonly Property<string> UnionCodeBProperty = P<SecurityInf>.Register(e => e.UnionCodeB);
        /// <summary>
        /// 关联码C
        /// </summary>
        [Label("关联码C")]
        public static readonly Property<string> UnionCodeCProperty = P<SecurityInf>.Register(e => e.UnionCodeC);
        /// <summary>
        /// 生产编号
        /// </summary>
         [Label("生产编号")]
        public static readonly Property<string> PutCodeNumProperty = P<SecurityInf>.Register(e => e.PutCodeNum);
        /// <summary>
        /// 关联时间
        /// </summary>
         [Label("关联时间")]
        public static readonly Property<string> UnionTimeProperty = P<SecurityInf>.Register(e => e.UnionTime);
        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> DepartMentNameProperty = P<SecurityInf>.Register(e => e.DepartMentName);
        /// <summary>
        /// 机器名称
        /// </summary>
        [Label("机器名称")]
        public static readonly Property<string> ProdNameProperty = P<SecurityInf>.Register(e => e.ProdName);
        /// <summary>
        /// 机器名称
        /// </summary>
        [Label("机器名称")]
        public static readonly Property<string> ModelTypeNameProperty = P<SecurityInf>.Register(e => e.ModelTypeName);
        /// <summary>
        /// 区分类型
        /// </summary>
        [Label("区分类型")]
        public static readonly Property<string> LanguageTypeNameProperty = P<SecurityInf>.Register(e => e.LanguageTypeName);
        /// <summary>
        /// 数据Id
        /// </summary>
         [Label("Id")]
        public static readonly Property<string> DataUnionIDProperty = P<SecurityInf>.Register(e => e.DataUnionID);

        #endregion


        /// <summary>
        /// 主机号
        /// </summary>
        public string HostCodeStr
        {
            // Host code read from the managed property store under HostCodeStrProperty.
            get { return this.GetProperty(HostCodeStrProperty); }
            // Whatever text is given is stored as is; no trimming or format check happens here.
            set { this.SetProperty(HostCodeStrProperty, value); }
        }

        /// <summary>
        /// 手柄号
        /// </summary>
        public string HandleCodeStr
        {
            // First handle code; HandleCodeStrB holds the second one.
            get { return this.GetProperty(HandleCodeStrProperty); }
            set { this.SetProperty(HandleCodeStrProperty, value); }
        }

        /// <summary>
        /// 双手柄号
        /// </summary>
        public string HandleCodeStrB
        {
            // Second handle code, kept in its own column separate from HandleCodeStr.
            get { return this.GetProperty(HandleCodeStrBProperty); }
            set { this.SetProperty(HandleCodeStrBProperty, value); }
        }

        /// <summary>
        /// 内置标签码
        /// </summary>
        public string HideCode
        {
            // Built-in label code read through HideCodeProperty.
            get { return this.GetProperty(HideCodeProperty); }
            set { this.SetProperty(HideCodeProperty, value); }
        }

        /// <summary>
        /// 关联码A
        /// </summary>
        public string UnionCodeA
        {
            // UnionCodeA, UnionCodeB and UnionCodeC are three independent association codes, each
            // with its own Property key and column.
            get { return this.GetProperty(UnionCodeAProperty); }
            set { this.SetProperty(UnionCodeAProperty, value); }
        }
        /// <summary>
        /// 关联码B
        /// </summary>
        public string UnionCodeB
        {
            get { return this.GetProperty(UnionCodeBProperty); }
            // Reads the second association code from the store.
            set { this.SetProperty(UnionCodeBProperty, value); }
        }

        /// <summary>
        /// 关联码C
        /// </summary>
        public string UnionCodeC
        {
            // Reads the third association code from the store.
            get { return this.GetProperty(UnionCodeCProperty); }
            set { this.SetProperty(UnionCodeCProperty, value); }
        }

        /// <summary>
        /// 生产编号
        /// </summary>
        public string PutCodeNum
        {
            // Production number is text, so leading zeros are kept: "007" and "7" stay distinct
            // values.
            get { return this.GetProperty(PutCodeNumProperty); }
            set { this.SetProperty(PutCodeNumProperty, value); }
        }

        /// <summary>
        /// 关联时间
        /// </summary>
        public string UnionTime
        {
            // The association time is kept as text, not DateTime. Any format sent by the source
            // passes through unchanged, and comparisons on it are string comparisons.
            get { return this.GetProperty(UnionTimeProperty); }
            // No date parsing happens on set, so an invalid time string is stored just like a
            // valid one.
            set { this.SetProperty(UnionTimeProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        public string DepartMentName
        {
            // Name of the production department, stored as plain text rather than a reference to
            // another entity.
            get { return this.GetProperty(DepartMentNameProperty); }
            set { this.SetProperty(DepartMentNameProperty, value); }
        }
        /// <summary>
        /// 机器名称
        /// </summary>
        public string ProdName
        {
            // ProdName and ModelTypeName carry the same label, 机器名称, but they are separate
            // properties with separate columns.
            get { return this.GetProperty(ProdNameProperty); }
            set { this.SetProperty(ProdNameProperty, value); }
        }
        /// <summary>
        /// 机器名称
        /// </summary>
        public string ModelTypeName
        {
            // Second machine-named value, read through ModelTypeNameProperty.
            get { return this.GetProperty(ModelTypeNameProperty); }
            set { this.SetProperty(ModelTypeNameProperty, value); }
        }
        /// <summary>
        /// 区分类型
        /// </summary>
        public string LanguageTypeName
        {
            // Type used to tell rows apart, stored as text.
            get { return this.GetProperty(LanguageTypeNameProperty); }
            set { this.SetProperty(LanguageTypeNameProperty, value); }
        }
        /// <summary>
        /// 数据Id
        /// </summary>
        public string DataUnionID
        {
            // The data id is a string, so matching on it is by exact text, e.g. "12" and "012"
            // differ.
            get { return this.GetProperty(DataUnionIDProperty); }
            // The id is an ordinary settable property, so nothing here stops two rows from holding
            // the same value.
            set { this.SetProperty(DataUnionIDProperty, value); }
        }
    }
}
