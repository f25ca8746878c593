/*
 * Describes one push plugin as a root entity stored in AL_PUSH_PLUG. It holds a display name, the
 * DLL and class name of the push implementation, a free-form configuration string and a sender
 * type. Pusher records refer to a plugin by id, and PushPlugNoReferencedRuleConfig blocks deleting
 * a plugin while a Pusher still points to it. Condition queries use PushPlugCriteria.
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
    /// <summary>
    /// Name is the display member, so lists and reference pickers show it in place of the id.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PushPlugCriteria))]
    [Label("推送插件")]
    [DisplayMember("Name")]
    public class PushPlug : DataEntity
    {
        #region 属性
        /// <summary>
        /// 属性：名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PushPlug>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 属性：DLL名称
        /// </summary>
        [Label("DLL名称")]
        [MaxLength(200)]
        public static readonly Property<string> DllNameProperty = P<PushPlug>.Register(e => e.DllName);
        /// <summary>
        /// The MaxLength attribute caps validation at 200 characters, while PushPlugConfig sizes
        /// the column at 500.
        /// </summary>
        public string DllName
        {
            get { return GetProperty(DllNameProperty); }
            set { SetProperty(DllNameProperty, value); }
        }

        /// <summary>
        /// 属性：推送类全名
        /// </summary>
        [Label("推送类")]
        [MaxLength(200)]
        public static readonly Property<string> PushClassProperty = P<PushPlug>.Register(e => e.PushClass);
        public string PushClass
        {
            get { return GetProperty(PushClassProperty); }
            set { SetProperty(PushClassProperty, value); }
        }

        /// <summary>
        /// 属性：配置信息
        /// </summary>
        [MaxLength(4000)]
        [Label("配置信息")]
        public static readonly Property<string> ConfigProperty = P<PushPlug>.Register(e => e.Config);
        /// <summary>
        /// Validated and mapped at 4000 characters; this entity does not parse or check the
        /// content.
        /// </summary>
        public string Config
        {
            get { return GetProperty(ConfigProperty); }
            set { SetProperty(ConfigProperty, value); }
        }

        /// <summary>
        /// 属性：类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<SenderType> SenderTypeProperty = P<PushPlug>.Register(e => e.SenderType);
        public SenderType SenderType
        {
            get { return GetProperty(SenderTypeProperty); }
            set { SetProperty(SenderTypeProperty, value); }
        }
        #endregion
    }
}
