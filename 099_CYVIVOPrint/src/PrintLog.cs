/*
 * Defines the print log entity that PrintController writes after each send to a printer endpoint.
 * Each row holds a type label, message content, an optional remark and a time, and is linked to
 * its PrintConfig by id. Every value lives in a registered managed property read and written
 * through GetProperty and SetProperty, so the Required and MaxLength rules sit on the static
 * property definitions.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Common.Prints;

namespace CYVIVO.Print
{
    /// <summary>
    /// 打印日志
    /// </summary>
    [Serializable]
    [DisplayMember(nameof(PrintLog.Type))]
    [RootEntity]
    [Label("打印日志")]
    public class PrintLog : DataEntity
    {
        #region 属性

        /// <summary>
        /// 日志类型
        /// </summary>
        [Label("日志类型")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> TypeProperty = P<PrintLog>.Register(e => e.Type);
        /// <summary>
        /// 日志类型
        /// </summary>
        public string Type
        {
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 打印时间
        /// </summary>
        [Label("打印时间")]
        public static readonly Property<DateTime> PrintTimeProperty = P<PrintLog>.Register(e => e.PrintTime);
        /// <summary>
        /// 打印时间
        /// </summary>
        public DateTime PrintTime
        {
            get { return this.GetProperty(PrintTimeProperty); }
            set { this.SetProperty(PrintTimeProperty, value); }
        }

        /// <summary>
        /// 内容
        /// </summary>
        [Label("内容")]
        [Required]
        [MaxLength(4000)]
        public static readonly Property<string> ContentProperty = P<PrintLog>.Register(e => e.Content);
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return this.GetProperty(ContentProperty); }
            set { this.SetProperty(ContentProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(240)]
        public static readonly Property<string> RemarkProperty = P<PrintLog>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 打印机ID
        /// </summary>
        public static readonly IRefIdProperty PrintConfigIdProperty = P<PrintLog>.RegisterRefId(e => e.PrintConfigId);
        /// <summary>
        /// 打印机ID
        /// </summary>
        public double PrintConfigId
        {
            // The stored reference id is read as an object and cast to double.
            get { return (double)GetRefId(PrintConfigIdProperty); }
            set { SetRefId(PrintConfigIdProperty, value); }
        }
        /// <summary>
        /// 打印机
        /// </summary>
        public static readonly RefEntityProperty<PrintConfig> PrintConfigProperty = P<PrintLog>.RegisterRef(e => e.PrintConfig, PrintConfigIdProperty);
        /// <summary>
        /// 打印机
        /// </summary>
        public PrintConfig PrintConfig
        {
            get { return GetRefEntity(PrintConfigProperty); }
            set { SetRefEntity(PrintConfigProperty, value); }
        }
        #endregion

        #region 扩展
        /// <summary>
        /// 初始化一个<see cref="PrintLog"/>类型的新实例。
        /// </summary>
        public PrintLog()
        {
            // PrintTime defaults to the creation time, so a log saved without setting it still
            // carries a time.
            this.PrintTime = DateTime.Now;
        }
        #endregion

    }
}
