/*
 * Stores one call to the Feishu multi-dimensional table API as a persisted root entity: request
 * and response bodies, request status, start and end times, error text, interface type, operation
 * status and sync type. Each value is backed by a static registered property and read or written
 * through GetProperty and SetProperty, so the field itself holds no data. The link to its
 * SmomFeishuSyncConfig has two parts: configIdProperty keeps the raw id, and configProperty
 * resolves the entity from that id. SmomFeishuSyncLogController saves these rows in
 * AddSmomFeishuApiLog and loads them by Id in GetSmomFeishuApiLog.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.FeiShu.Trancefer.Category;
using CYVIVO.FeiShu.Trancefer.Trancefers;
using System;

namespace CYVIVO.FeiShu.Trancefer.Log
{
    ///<summary>
    ///SMOM回传飞书多维表格接口日志表
    ///</summary>
    [Serializable][RootEntity][Label("SMOM回传飞书多维表格接口日志表")][CriteriaQuery]
    public partial class SmomFeishuApiLog : DataEntity
    {
        ///<summary>
        ///回传类型
        ///</summary>
        [Label("回传类型")]
         public static readonly Property<SyncTypeCategory> SyncTypeProperty = P<SmomFeishuApiLog>.Register(e => e.SyncType);
        /// <summary>
        /// Marks which kind of sync produced this call, using the SyncTypeCategory values.
        /// </summary>
        public SyncTypeCategory SyncType
        {
            get { return GetProperty(SyncTypeProperty); }
            set { SetProperty(SyncTypeProperty,value);}
        }




        ///<summary>
        ///飞书配置Id
        ///</summary>
        [Label("飞书配置Id")]
        public static readonly IRefIdProperty configIdProperty = P<SmomFeishuApiLog>.RegisterRefId(e => e.configId, ReferenceType.Normal);
        /// <summary>
        /// The config id is exposed as a double and read with a cast from GetRefId. Setting it
        /// changes which config the config property resolves to.
        /// </summary>
        public double configId
        {
            get { return (double)GetRefId(configIdProperty); }
            set { SetRefId(configIdProperty,value);}
        }

/// <summary>
/// Registered against configIdProperty, so the reference and the id share one stored value.
/// Assigning an entity here also sets configId, and reading it loads the config that matches
/// configId.
/// </summary>
public static readonly RefEntityProperty<SmomFeishuSyncConfig> configProperty = P<SmomFeishuApiLog>.RegisterRef(e => e.config, configIdProperty);
        public SmomFeishuSyncConfig config
        {
            get { return GetRefEntity(configProperty); }
            set { SetRefEntity(configProperty, value);}
        }






        ///<summary>
        ///请求体
        ///</summary>
        [Label("请求体")]
         public static readonly Property<string> RequestBodyProperty = P<SmomFeishuApiLog>.Register(e => e.RequestBody);
        /// <summary>
        /// Holds the full text sent to the API as a plain string; this class sets no length limit.
        /// </summary>
        public string RequestBody
        {
            get { return GetProperty(RequestBodyProperty); }
            set { SetProperty(RequestBodyProperty,value);}
        }




        ///<summary>
        ///响应体
        ///</summary>
        [Label("响应体")]
         public static readonly Property<string> ResponseBodyProperty = P<SmomFeishuApiLog>.Register(e => e.ResponseBody);
        /// <summary>
        /// Holds the text the API returned, stored beside RequestBody so that one row shows both
        /// sides of the call.
        /// </summary>
        public string ResponseBody
        {
            get { return GetProperty(ResponseBodyProperty); }
            set { SetProperty(ResponseBodyProperty,value);}
        }




        ///<summary>
        ///请求状态
        ///</summary>
        [Label("请求状态")]
         public static readonly Property<SuccessFaildCategory> RequestStatusProperty = P<SmomFeishuApiLog>.Register(e => e.RequestStatus);
        /// <summary>
        /// Unlike the nullable status on SmomFeishuSyncLog, this status is non-nullable, so a new
        /// row starts with the enum's default value.
        /// </summary>
        public SuccessFaildCategory RequestStatus
        {
            get { return GetProperty(RequestStatusProperty); }
            set { SetProperty(RequestStatusProperty,value);}
        }




        ///<summary>
        ///开始时间
        ///</summary>
        [Label("开始时间")]
         public static readonly Property<DateTime?> StartTimeProperty = P<SmomFeishuApiLog>.Register(e => e.StartTime);
        /// <summary>
        /// Start and end times are nullable, and nothing in this class sets them; the code that
        /// writes the log must fill them.
        /// </summary>
        public DateTime? StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty,value);}
        }




        ///<summary>
        ///结束时间
        ///</summary>
        [Label("结束时间")]
         public static readonly Property<DateTime?> EndTimeProperty = P<SmomFeishuApiLog>.Register(e => e.EndTime);
        public DateTime? EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty,value);}
        }




        ///<summary>
        ///属性名
        ///</summary>
        [Label("属性名")]
         public static readonly Property<string> ErrorMsgProperty = P<SmomFeishuApiLog>.Register(e => e.ErrorMsg);
        /// <summary>
        /// Free text describing a failed call.
        /// </summary>
        public string ErrorMsg
        {
            get { return GetProperty(ErrorMsgProperty); }
            set { SetProperty(ErrorMsgProperty,value);}
        }




        ///<summary>
        ///属性名
        ///</summary>
        [Label("属性名")]
         public static readonly Property<string> InterfaceTypeProperty = P<SmomFeishuApiLog>.Register(e => e.InterfaceType);
        /// <summary>
        /// Plain string naming the interface called, so it is not limited to a fixed set of values.
        /// </summary>
        public string InterfaceType
        {
            get { return GetProperty(InterfaceTypeProperty); }
            set { SetProperty(InterfaceTypeProperty,value);}
        }




        ///<summary>
        ///操作状态
        ///</summary>
        [Label("操作状态")]
         public static readonly Property<OperationStatusCategory> OperaStatusProperty = P<SmomFeishuApiLog>.Register(e => e.OperaStatus);
        /// <summary>
        /// Operation status is kept apart from RequestStatus, so a call's transport result and its
        /// operation result are recorded separately.
        /// </summary>
        public OperationStatusCategory OperaStatus
        {
            get { return GetProperty(OperaStatusProperty); }
            set { SetProperty(OperaStatusProperty,value);}
        }




    }

}
