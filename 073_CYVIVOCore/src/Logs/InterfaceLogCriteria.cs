/*
 * Carries the filter values for an interface log query as registered properties. It answers the
 * query by handing itself whole to InterfaceLogController.GetInterfaceLogs. Text filters are plain
 * strings, the two enum filters are nullable, and the creation date is a DateRange. How each
 * filter is applied is decided by the controller, not in this class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Core.Logs
{
    /// <summary>
    /// 接口日志查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("接口日志查询实体")]
    public class InterfaceLogCriteria : Criteria
    {

        #region 单据号


        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<InterfaceLogCriteria>.Register(e => e.BillNo);

        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo
        {
            // BillNo is a free string; this class does no trimming or format check on it.
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        #endregion

        #region 单据类型


        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<BillType?> BillTypeProperty = P<InterfaceLogCriteria>.Register(e => e.BillType);

        /// <summary>
        /// 单据类型
        /// </summary>
        public BillType? BillType
        {
            // Nullable, so the criteria can hold no bill type, a state distinct from every
            // BillType value.
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }

        #endregion

        #region 接口名称


        /// <summary>
        /// 接口名称
        /// </summary>
        [Label("接口名称")]
        public static readonly Property<string> NameProperty = P<InterfaceLogCriteria>.Register(e => e.Name);

        /// <summary>
        /// 接口名称
        /// </summary>
        public string Name
        {
            // Name is a plain string filter. When a log is written, SaveInfLog takes a name
            // argument that defaults to null.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion

        #region 描述


        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DesProperty = P<InterfaceLogCriteria>.Register(e => e.Des);

        /// <summary>
        /// 描述
        /// </summary>
        public string Des
        {
            get { return GetProperty(DesProperty); }
            set { SetProperty(DesProperty, value); }
        }

        #endregion

        #region 任务方向


        /// <summary>
        /// 任务方向
        /// </summary>
        [Label("任务方向")]
        public static readonly Property<JobDirection?> JobDirectionProperty = P<InterfaceLogCriteria>.Register(e => e.JobDirection);

        /// <summary>
        /// 任务方向
        /// </summary>
        public JobDirection? JobDirection
        {
            // Nullable for the same reason as BillType. SaveInfLog receives the direction as an
            // int, while the criteria uses the JobDirection enum.
            get { return GetProperty(JobDirectionProperty); }
            set { SetProperty(JobDirectionProperty, value); }
        }

        #endregion

        #region 请求内容


        /// <summary>
        /// 请求内容
        /// </summary>
        [Label("请求内容")]
        public static readonly Property<string> RequestContentProperty = P<InterfaceLogCriteria>.Register(e => e.RequestContent);

        /// <summary>
        /// 请求内容
        /// </summary>
        public string RequestContent
        {
            get { return GetProperty(RequestContentProperty); }
            set { SetProperty(RequestContentProperty, value); }
        }

        #endregion

        #region 响应内容


        /// <summary>
        /// 响应内容
        /// </summary>
        [Label("响应内容")]
        public static readonly Property<string> ResponseContentProperty = P<InterfaceLogCriteria>.Register(e => e.ResponseContent);

        /// <summary>
        /// 响应内容
        /// </summary>
        public string ResponseContent
        {
            get { return GetProperty(ResponseContentProperty); }
            set { SetProperty(ResponseContentProperty, value); }
        }

        #endregion

        #region 创建日期

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<InterfaceLogCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
            // CreateDate is a DateRange rather than a single date, so one filter value can carry
            // both a start and an end.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region 备注


        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InterfaceLogCriteria>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion


        /// <summary>
        /// 查询数据
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // Fetch resolves InterfaceLogController on each call and passes this whole criteria
            // object, so every property set above reaches GetInterfaceLogs together. The resulting
            // list is returned unchanged.
            return AppRuntime.Service.Resolve<InterfaceLogController>().GetInterfaceLogs(this);
        }

    }
}
