/*
 * Persists one record per OA interface call: which OA operation it was, when it began and ended,
 * and the raw request and response text. The entity registers five managed properties, and each
 * accessor reads and writes through GetProperty/SetProperty with its registered Property object.
 * OAInterfaceLogConfig then maps every registered property to a column of the OA_INT_LOG table.
 */
using CYVIVO.Domain;
using CYVIVO.Equipments.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using System;


namespace CYVIVO.Equipments.Common
{
    /// <summary>
    /// OA接口日志
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("OA接口日志")]
    public class OAInterfaceLog : DataEntity
    {
        /// <summary>
        /// OA开模类型
        /// </summary>
        [Label("接口类型")]
        public static readonly Property<OAMoldType> OAMoldTypeProperty = P<OAInterfaceLog>.Register(e => e.OAMoldType);
        /// <summary>
        /// The value lives in the entity's managed property storage under OAMoldTypeProperty, not
        /// in a field of this class.
        /// </summary>
        public OAMoldType OAMoldType
        {
            get { return GetProperty(OAMoldTypeProperty); }
            set { SetProperty(OAMoldTypeProperty, value); }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> BeginDateProperty = P<OAInterfaceLog>.Register(e => e.BeginDate);
        /// <summary>
        /// BeginDate and EndDate are non-nullable DateTime, so a record whose times were never set
        /// holds DateTime's default value rather than null.
        /// </summary>
        public DateTime BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime> EndDateProperty = P<OAInterfaceLog>.Register(e => e.EndDate);
        public DateTime EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// 请求内容
        /// </summary>
        [Label("请求内容")]
        public static readonly Property<string> RequestContentProperty = P<OAInterfaceLog>.Register(e => e.RequestContent);
        public string RequestContent
        {
            get { return GetProperty(RequestContentProperty); }
            set { SetProperty(RequestContentProperty, value); }
        }

        /// <summary>
        /// 响应内容
        /// </summary>
        [Label("响应内容")]
        public static readonly Property<string> ResponseContentProperty = P<OAInterfaceLog>.Register(e => e.ResponseContent);
        public string ResponseContent
        {
            get { return GetProperty(ResponseContentProperty); }
            set { SetProperty(ResponseContentProperty, value); }
        }
    }

    class OAInterfaceLogConfig : EntityConfig<OAInterfaceLog>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps each property registered on the entity, so a property added
            // with P<OAInterfaceLog>.Register gets a column here without further code.
            this.Meta.MapTable("OA_INT_LOG").MapAllProperties();
            // The request and response bodies are stored whole, so their two columns get length
            // MAX. The other string columns keep whatever length the framework gives by default.
            this.Meta.Property(OAInterfaceLog.RequestContentProperty).ColumnMeta.HasLength("MAX");
            this.Meta.Property(OAInterfaceLog.ResponseContentProperty).ColumnMeta.HasLength("MAX");
        }
    }
}
