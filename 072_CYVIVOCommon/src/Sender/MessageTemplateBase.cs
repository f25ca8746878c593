/*
 * Abstract base entity for message templates. It stores one Message string as a managed property
 * and leaves each subclass to fill itself from a string through Initialize.
 */
using System;
using System.Xml.Serialization;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using CYVIVO.MetaModel;
using CYVIVO.Context;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Sender
{
    [Serializable]
    [Label("信息模板基类")]
    public abstract class MessageTemplateBase : DataEntity
    {
        #region 属性

        /// <summary>
        /// 属性：信息
        /// </summary>
        [Label("信息")]
        public static readonly Property<string> MessageProperty = P<MessageTemplateBase>.Register(e => e.Message);
        public string Message
        {
            get { return GetProperty(MessageProperty); }
            set { SetProperty(MessageProperty, value); }
        }
        #endregion

        /// <summary>
        /// Each subclass defines how the value argument is turned into its own state.
        /// </summary>
        public abstract void Initialize(string value);
    }
}
