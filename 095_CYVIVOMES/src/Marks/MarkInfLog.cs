/*
 * Records one call of the marking interface as a root entity that can be queried by criteria: when
 * the request was made and answered, its status, the work order and SN involved, the user, a
 * remark, and the raw request and response text. As in the other mark entities, each value lives
 * in a registered static property accessed through GetProperty/SetProperty. The character limits
 * set here pair with the column lengths in MarkInfLogConfig.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.MES.Marks
{
    /// <summary>
    /// 刻标接口日志
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Serializable]
    [Label("刻标接口日志")]
    public class MarkInfLog : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 请求时间
        /// </summary>
        [Label("请求时间")]
        public static readonly Property<DateTime> RequestTimeProperty = P<MarkInfLog>.Register(e => e.RequestTime);
        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestTime
        {
            // RequestTime is a non-nullable DateTime and cannot hold null.
            get { return GetProperty(RequestTimeProperty); }
            set { SetProperty(RequestTimeProperty, value); }
        }

        /// <summary>
        /// 响应时间
        /// </summary>
        [Label("响应时间")]
        public static readonly Property<DateTime> ResponseTimeProperty = P<MarkInfLog>.Register(e => e.ResponseTime);
        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime ResponseTime
        {
            // ResponseTime is also non-nullable; ResponseTime minus RequestTime gives the call's
            // duration, e.g. 10:00:02 minus 10:00:00 is two seconds.
            get { return GetProperty(ResponseTimeProperty); }
            set { SetProperty(ResponseTimeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<MarkInfLogStatus> StatusProperty = P<MarkInfLog>.Register(e => e.Status);
        /// <summary>
        /// 状态
        /// </summary>
        public MarkInfLogStatus Status
        {
            // Status is stored through StatusProperty like the scalar fields, so MapAllProperties
            // maps it to a column.
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }
        #endregion

        #region 引用类属性

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty =
        P<MarkInfLog>.RegisterRefId(e => e.WorkOrderId);

        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<MarkInfLog>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId
        {
            // Unlike MarkRecordId in MarkDetail, WorkOrderId is a nullable double, so a log entry
            // can exist without a work order; WorkOrderIdProperty is registered with no explicit
            // ReferenceType.
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // This WorkOrder is the CYVIVO.Core.WorkOrders type, resolved through
            // WorkOrderProperty over the same id.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        #region 内容属性定义

        /// <summary>
        /// SN
        /// </summary>
        [MaxLength(100)]
        [Label("SN")]
        public static readonly Property<String> SNProperty = P<MarkInfLog>.Register(e => e.SN);
        /// <summary>
        /// SN
        /// </summary>
        public String SN
        {
            // SN is limited to 100 characters on the entity, and its column length is 200.
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 用户
        /// </summary>
        [MaxLength(255)]
        [Label("用户")]
        public static readonly Property<String> UsernameProperty = P<MarkInfLog>.Register(e => e.Username);
        /// <summary>
        /// 用户
        /// </summary>
        public String Username
        {
            // Username allows 255 characters against a 510-length column.
            get { return GetProperty(UsernameProperty); }
            set { SetProperty(UsernameProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<MarkInfLog>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            // Remark allows 2000 characters against a 4000-length column.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 请求内容
        /// </summary>
        [MaxLength(5000)]
        [Label("请求内容")]
        public static readonly Property<String> RequestContentProperty = P<MarkInfLog>.Register(e => e.RequestContent);
        /// <summary>
        /// 请求内容
        /// </summary>
        public String RequestContent
        {
            // RequestContent holds the request text, up to 5000 characters, in a column of length
            // 10000.
            get { return GetProperty(RequestContentProperty); }
            set { SetProperty(RequestContentProperty, value); }
        }

        /// <summary>
        /// 响应内容
        /// </summary>
        [MaxLength(5000)]
        [Label("响应内容")]
        public static readonly Property<String> ResponseContentProperty = P<MarkInfLog>.Register(e => e.ResponseContent);
        /// <summary>
        /// 响应内容
        /// </summary>
        public String ResponseContent
        {
            // ResponseContent matches RequestContent: 5000 characters on the entity and 10000 on
            // the column.
            get { return GetProperty(ResponseContentProperty); }
            set { SetProperty(ResponseContentProperty, value); }
        }
        #endregion
    }
}
