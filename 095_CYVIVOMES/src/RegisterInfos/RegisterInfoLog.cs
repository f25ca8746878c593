/*
 * Defines a log entry for operations on registration information, stored in the SP_REGISTER_LOG
 * table. Each entry holds a reference to a RegisterInfo, the operation type and a text message.
 * The reference has two forms: an Id property registered as a ref-Id, and an entity property
 * registered against that Id property, so both forms read and write the same reference.
 * RegisterInfoLogConfig supplies the table mapping.
 */
using System;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System.Transactions;
using CYVIVO.Commom;
using CYVIVO.Domain;
using System.Linq.Expressions;
namespace CYVIVO.MES.RegisterInfos
{
    /// <summary>
    /// 注册信息操作记录
    /// </summary>
    [Serializable]
    [Label("注册信息操作记录")]
    [RootEntity]
    public class RegisterInfoLog : DataEntity
    {
        /// <summary>
        /// 注册信息属性
        /// </summary>
        [Label("注册信息")]
        public static readonly IRefIdProperty RegisterInfoIdProperty = P<RegisterInfoLog>.RegisterRefId(e => e.RegisterInfoId, ReferenceType.Normal);

        /// <summary>
        /// 注册信息Id
        /// </summary>
        public Double RegisterInfoId
        {
            get
            {
                // The stored reference Id is read through the framework's ref-Id accessor and cast
                // to Double, the Id type this entity uses.
                return (Double)GetRefId(RegisterInfoIdProperty);
            }
            set
            {
                // Setting the Id goes through SetRefId and so changes the reference that the
                // RegisterInfo property also reads.
                this.SetRefId(RegisterInfoIdProperty, value);
            }
        }

        /// <summary>
        /// 注册信息资源
        /// </summary>
        public static readonly RefEntityProperty<RegisterInfo> RegisterInfoProperty = P<RegisterInfoLog>.RegisterRef(e => e.RegisterInfo, RegisterInfoIdProperty);

        /// <summary>
        /// Navigation to the referenced RegisterInfo. It is backed by RegisterInfoProperty, which
        /// is bound to RegisterInfoIdProperty, so reading it follows the stored Id and setting it
        /// updates that reference.
        /// </summary>
        public RegisterInfo RegisterInfo
        {
            get { return GetRefEntity(RegisterInfoProperty); }
            set { SetRefEntity(RegisterInfoProperty, value); }
        }
        /// <summary>
        /// 操作类型属性
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<RegisterInfoLog>.Register(e => e.OperationType);

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { this.SetProperty(OperationTypeProperty, value); }
        }

        /// <summary>
        /// 操作内容属性
        /// </summary>
        [Label("操作内容")]
        public static readonly Property<string> MsgProperty = P<RegisterInfoLog>.Register(e => e.Msg);



        /// <summary>
        /// 操作内容
        /// </summary>
        public string Msg
        {
            // Msg holds free text describing what the operation changed.
            get { return GetProperty(MsgProperty); }
            set { this.SetProperty(MsgProperty, value); }
        }

    }

    internal class RegisterInfoLogConfig : EntityConfig<RegisterInfoLog>
    {
        protected override void ConfigMeta()
        {
            // Every registered property, including the reference Id, OperationType and Msg, is
            // mapped onto SP_REGISTER_LOG.
            Meta.MapTable("SP_REGISTER_LOG").MapAllProperties();
            // Turns on the framework's phantom option, the same setting ProgramfileConfig uses.
            Meta.EnablePhantoms();
        }
    }
}
