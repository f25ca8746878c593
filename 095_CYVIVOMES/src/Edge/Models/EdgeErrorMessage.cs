/*
 * Defines the root entity, mapped to MES_EDGE_ERROR_MESSAGE, for an edge message that failed: its
 * message id, name, error text, JSON body and an error count. EdgeWipController passes the id,
 * exception message, name and body to IEdgeErrorMessageDao.CreateErrorMessage when publishing
 * fails; this entity only declares the stored shape and column lengths.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Edge.Models
{
    /// <summary>
    /// 边缘端处理失败的消息（每个消息Id一条）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("边缘消息异常")]
    public class EdgeErrorMessage : DataEntity
    {
        [Label("消息Id")]
        public static readonly Property<string> MsgIdProperty = P<EdgeErrorMessage>.Register(e => e.MsgId);
        /// <summary>
        /// 消息Id
        /// </summary>
        public string MsgId
        {
            get { return GetProperty(MsgIdProperty); }
            set { SetProperty(MsgIdProperty, value); }
        }

        [Label("消息名称")]
        public static readonly Property<string> NameProperty = P<EdgeErrorMessage>.Register(e => e.Name);
        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("异常内容")]
        public static readonly Property<string> ErrorContentProperty = P<EdgeErrorMessage>.Register(e => e.ErrorContent);
        /// <summary>
        /// 异常内容
        /// </summary>
        public string ErrorContent
        {
            get { return GetProperty(ErrorContentProperty); }
            set { SetProperty(ErrorContentProperty, value); }
        }

        [Label("消息体")]
        public static readonly Property<string> BodyProperty = P<EdgeErrorMessage>.Register(e => e.Body);
        /// <summary>
        /// 消息体
        /// </summary>
        public string Body
        {
            get { return GetProperty(BodyProperty); }
            set { SetProperty(BodyProperty, value); }
        }

        /// <summary>
        /// An int count; nothing in this entity increments it, so it changes only where callers set
        /// it.
        /// </summary>
        [Label("异常次数")]
        public static readonly Property<int> ErrorTimesProperty = P<EdgeErrorMessage>.Register(e => e.ErrorTimes);
        /// <summary>
        /// 异常次数
        /// </summary>
        public int ErrorTimes
        {
            get { return GetProperty(ErrorTimesProperty); }
            set { SetProperty(ErrorTimesProperty, value); }
        }
    }

    /// <summary>
    /// EdgeErrorMessageConfig
    /// </summary>
    internal class EdgeErrorMessageConfig : EntityConfig<EdgeErrorMessage>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_EDGE_ERROR_MESSAGE").MapAllProperties();
            // ErrorContent and Body are given 4000 characters, as they hold an exception message
            // and a whole serialized body; MsgId and Name keep the default length.
            Meta.Property(EdgeErrorMessage.ErrorContentProperty).ColumnMeta.HasLength(4000);
            Meta.Property(EdgeErrorMessage.BodyProperty).ColumnMeta.HasLength(4000);
        }
    }
}
