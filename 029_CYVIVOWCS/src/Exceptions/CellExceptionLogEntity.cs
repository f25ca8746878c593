/*
 * Stores a warehouse cell exception record that needs manual handling: the pallet LPN, the raw
 * request message, a processing state and free remarks. Each field is a static registered property
 * descriptor paired with an instance accessor, and the accessor reads and writes through
 * GetProperty and SetProperty rather than a backing field. CellExceptionConfig then maps these
 * registered properties onto the WCS_CELL_EXCE_LOG table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WCS.Exceptions
{
    /// <summary>
    /// 出入库仓位异常记录,用于需要人工干预的异常记录
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("出入库仓位异常记录")]
    [Serializable]
    public class CellExceptionLog : DataEntity
    {
        /// <summary>
        /// LPN条码
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LPNProperty = P<CellExceptionLog>.Register(e => e.LPN);
        public string LPN
        {
            get { return GetProperty(LPNProperty); }
            set { SetProperty(LPNProperty, value); }
        }
        /// <summary>
        /// 请求报文
        /// </summary>
        [Label("请求报文")]
        [MaxLength(4000)]
        public static readonly Property<string> RequestMessageProperty = P<CellExceptionLog>.Register(e => e.RequestMessage);
        public string RequestMessage
        {
            get { return GetProperty(RequestMessageProperty); }
            set { SetProperty(RequestMessageProperty, value); }
        }
        /// <summary>
        /// 异常处理状态
        /// </summary>
        [Label("处理状态")]
        public static readonly Property<ExceptionProcessState> ProcessStateProperty = P<CellExceptionLog>.Register(e => e.ProcessState);
        public ExceptionProcessState ProcessState
        {
            get { return GetProperty(ProcessStateProperty); }
            set { SetProperty(ProcessStateProperty, value); }
        }
        /// <summary>
        /// 异常备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarksProperty = P<CellExceptionLog>.Register(e => e.Remarks);
        public string Remarks
        {
            get { return GetProperty(RemarksProperty); }
            set { SetProperty(RemarksProperty, value); }
        }

    }


    internal class CellExceptionConfig : EntityConfig<CellExceptionLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WCS_CELL_EXCE_LOG").MapAllProperties();
            // These two lines follow the table mapping and set the RequestMessage and Remarks
            // columns to 4000 characters each, independent of the MaxLength attributes declared on
            // the properties.
            Meta.Property(CellExceptionLog.RequestMessageProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CellExceptionLog.RemarksProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
