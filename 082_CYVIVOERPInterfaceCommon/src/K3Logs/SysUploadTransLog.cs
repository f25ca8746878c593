/*
 * Defines a persisted log record for one interface upload call. It holds the bill and source
 * identifiers, request and response payloads with their times, a request state, a retry count, and
 * a lazily fetched list of detail rows. Each value is declared as a static registered property,
 * and its accessor reads and writes through GetProperty/SetProperty rather than a C# backing
 * field. The config class maps the record to table SYS_UL_TRANS_LOG, widens four text columns to
 * MAX, and turns on phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;

namespace CYVIVO.ERPInterface.Common.K3Logs
{
    /// <summary>
    /// 上传日志主表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("接口上传日志")]
    public class SysUploadTransLog : DataEntity
    {
        /// <summary>
        /// Every property here follows one pattern: a static Property&lt;T&gt; registered with a
        /// lambda naming the instance property, and an accessor pair that passes that same static
        /// field to GetProperty/SetProperty. A new property needs both parts, with the same type T.
        /// </summary>
        [Label("接口编号")]
        public static readonly Property<string> InterfaceCodeProperty = P<SysUploadTransLog>.Register(e => e.InterfaceCode);
        public string InterfaceCode
        {
            get { return GetProperty(InterfaceCodeProperty); }
            set { SetProperty(InterfaceCodeProperty, value); }
        }

        [Label("接口名称")]
        public static readonly Property<string> InterfaceNameProperty = P<SysUploadTransLog>.Register(e => e.InterfaceName);
        public string InterfaceName
        {
            get { return GetProperty(InterfaceNameProperty); }
            set { SetProperty(InterfaceNameProperty, value); }
        }

        [Label("操作类型")]
        public static readonly Property<string> OperationTypeProperty = P<SysUploadTransLog>.Register(e => e.OperationType);
        public string OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }

        [Label("重试次数")]
        public static readonly Property<int> RetryCountProperty = P<SysUploadTransLog>.Register(e => e.RetryCount);
        public int RetryCount
        {
            get { return GetProperty(RetryCountProperty); }
            set { SetProperty(RetryCountProperty, value); }
        }

        /// <summary>
        /// The attribute caps this value at 80 characters. Its column is not among those widened to
        /// MAX in ConfigMeta.
        /// </summary>
        [Label("返回单号")]
        [MaxLength(80)]
        public static readonly Property<string> MBLNRProperty = P<SysUploadTransLog>.Register(e => e.MBLNR);
        public string MBLNR
        {
            get { return GetProperty(MBLNRProperty); }
            set { SetProperty(MBLNRProperty, value); }
        }

        /// <summary>
        /// The attribute caps the bill number at 200 characters.
        /// </summary>
        [Label("单据号")]
        [MaxLength(200)]
        public static readonly Property<string> BillNoProperty = P<SysUploadTransLog>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// The id is stored as a nullable double, so a log can be saved with no bill id set.
        /// </summary>
        [Label("WMS单据Id")]
        public static readonly Property<Nullable<double>> BillIdProperty = P<SysUploadTransLog>.Register(e => e.BillId);
        public Nullable<double> BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// Detail ids are kept together in one string rather than as a list of numbers.
        /// </summary>
        [Label("单据明细Id")]
        public static readonly Property<string> BillDtlIdsProperty = P<SysUploadTransLog>.Register(e => e.BillDtlIds);
        public string BillDtlIds
        {
            get { return GetProperty(BillDtlIdsProperty); }
            set { SetProperty(BillDtlIdsProperty, value); }
        }

        /// <summary>
        /// Like BillId, this is a nullable double and may be left unset.
        /// </summary>
        [Label("来源中间表ID")]
        public static readonly Property<Nullable<double>> SourceIdProperty = P<SysUploadTransLog>.Register(e => e.SourceId);
        public Nullable<double> SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<SysUploadTransLog>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// The value is one of the RequestState enum members from the Common.Enums namespace.
        /// </summary>
        [Label("请求状态")]
        public static readonly Property<RequestState> RequestStateProperty = P<SysUploadTransLog>.Register(e => e.RequestState);
        public RequestState RequestState
        {
            get { return GetProperty(RequestStateProperty); }
            set { SetProperty(RequestStateProperty, value); }
        }

        [Label("ERP Batch ID")]
        public static readonly Property<Nullable<double>> ErpBatchIdProperty = P<SysUploadTransLog>.Register(e => e.ErpBatchId);
        public Nullable<double> ErpBatchId
        {
            get { return GetProperty(ErpBatchIdProperty); }
            set { SetProperty(ErpBatchIdProperty, value); }
        }

        /// <summary>
        /// This property and the three payload properties below carry no MaxLength attribute. Their
        /// column length is set to MAX in ConfigMeta instead.
        /// </summary>
        [Label("返回编码")]
        public static readonly Property<string> ResponseCodeProperty = P<SysUploadTransLog>.Register(e => e.ResponseCode);
        public string ResponseCode
        {
            get { return GetProperty(ResponseCodeProperty); }
            set { SetProperty(ResponseCodeProperty, value); }
        }

        [Label("返回状态说明")]
        public static readonly Property<string> ResponseMessageProperty = P<SysUploadTransLog>.Register(e => e.ResponseMessage);
        public string ResponseMessage
        {
            get { return GetProperty(ResponseMessageProperty); }
            set { SetProperty(ResponseMessageProperty, value); }
        }

        [Label("请求报文")]
        public static readonly Property<string> RequestStrProperty = P<SysUploadTransLog>.Register(e => e.RequestStr);
        public string RequestStr
        {
            get { return GetProperty(RequestStrProperty); }
            set { SetProperty(RequestStrProperty, value); }
        }

        [Label("接收报文")]
        public static readonly Property<string> ResponseStrProperty = P<SysUploadTransLog>.Register(e => e.ResponseStr);
        public string ResponseStr
        {
            get { return GetProperty(ResponseStrProperty); }
            set { SetProperty(ResponseStrProperty, value); }
        }

        /// <summary>
        /// RequestDate and ResponseDate are non-nullable DateTime values, unlike the nullable id
        /// fields above.
        /// </summary>
        [Label("请求时间")]
        public static readonly Property<DateTime> RequestDateProperty = P<SysUploadTransLog>.Register(e => e.RequestDate);
        public DateTime RequestDate
        {
            get { return GetProperty(RequestDateProperty); }
            set { SetProperty(RequestDateProperty, value); }
        }

        [Label("接收时间")]
        public static readonly Property<DateTime> ResponseDateProperty = P<SysUploadTransLog>.Register(e => e.ResponseDate);
        public DateTime ResponseDate
        {
            get { return GetProperty(ResponseDateProperty); }
            set { SetProperty(ResponseDateProperty, value); }
        }

        /// <summary>
        /// Registered with RegisterList rather than Register. The list has no setter: callers get
        /// it from GetLazyList and change the returned list instead of replacing it.
        /// </summary>
        [Label("事务上传记录明细")]
        public static readonly ListProperty<EntityList<SysUploadTransLogDtl>> UploadTransactionLogDtlListProperty = P<SysUploadTransLog>.RegisterList(e => e.UploadTransactionLogDtlList);
        public EntityList<SysUploadTransLogDtl> UploadTransactionLogDtlList
        {
            get { return GetLazyList(UploadTransactionLogDtlListProperty); }
        }
    }

    /// <summary>
    /// Supplies the table mapping and the validation hook for SysUploadTransLog.
    /// </summary>
    internal class SysUploadTransLogConfig : CYVIVO.MetaModel.EntityConfig<SysUploadTransLog>
    {
        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
            // Only the base rules apply here. The detail config, by contrast, adds 4000-character
            // limits on its message fields.
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            // The per-property column overrides come after the whole entity has been mapped to the
            // table.
            Meta.MapTable("SYS_UL_TRANS_LOG")
                .MapAllProperties();
            //设置长度
            Meta.Property(SysUploadTransLog.ResponseCodeProperty).ColumnMeta.HasLength("MAX");
            // The response code, the response message and both raw payloads all get MAX-length
            // columns, because payload size has no fixed bound in the entity.
            Meta.Property(SysUploadTransLog.ResponseMessageProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(SysUploadTransLog.RequestStrProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(SysUploadTransLog.ResponseStrProperty).ColumnMeta.HasLength("MAX");
            //启用影子属性
            Meta.EnablePhantoms();
        }
    }
}
