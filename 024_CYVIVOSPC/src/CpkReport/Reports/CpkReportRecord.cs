/*
 * Defines a root entity that stores one free-text Content value per log row. The value is read and
 * written through the framework's registered property, not a backing field. It can be queried
 * through a criteria query.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;



namespace CYVIVO.SPC.CpkReport.Reports
{
	/// <summary>
	/// CPK报表日志
	/// </summary>
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("CPK报表日志")]
    public class CpkReportRecord : DataEntity
    {

        #region 属性


        /// <summary>
        /// 日志内容
        /// </summary>        
        [Label("日志内容")]
        public static readonly Property<string> ContentProperty = P<CpkReportRecord>.Register(e => e.Content);
        /// <summary>
        /// Backed by ContentProperty; the config gives its column a length of 2000.
        /// </summary>
        public string Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }
        #endregion

    }
}
