/*
 * Defines a record that ties a work order to a registration certificate, persisted in the
 * WO_BIND_REG_LOG table. Each link is kept twice: as a raw id and as an entity reference
 * registered against that same id property, so both accessors read and write one stored value.
 * EffectDay is not stored on the log at all; it is read through the RegisterInfo reference.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.WorkOrders
{
    [Serializable]
    [RootEntity]
    [Label("注册证绑定记录")]
    public class RegisterBindingLog : DataEntity
    {
        #region 域属性&域方法
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<RegisterBindingLog>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// The id comes back from GetRefId as an object and is cast to double, which matches the
        /// numeric id type used by the other entities in this namespace.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// This reference is registered against WorkOrderIdProperty, so assigning a WorkOrder here
        /// and assigning WorkOrderId act on the same link.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<RegisterBindingLog>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 注册证号
        /// </summary>
        [Label("注册证号")]
        public static readonly IRefIdProperty RegisterInfoIdProperty = P<RegisterBindingLog>.RegisterRefId(e => e.RegisterInfoId);
        /// <summary>
        /// This holds the id of the bound RegisterInfo and is the key that RegisterInfoProperty
        /// resolves.
        /// </summary>
        public double RegisterInfoId
        {
            get { return (double)GetRefId(RegisterInfoIdProperty); }
            set { SetRefId(RegisterInfoIdProperty, value); }
        }

        /// <summary>
        /// Like the work order link, the RegisterInfo reference shares its key with
        /// RegisterInfoIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<RegisterInfo> RegisterInfoProperty = P<RegisterBindingLog>.RegisterRef(e => e.RegisterInfo, RegisterInfoIdProperty);
        public RegisterInfo RegisterInfo
        {
            get { return GetRefEntity(RegisterInfoProperty); }
            set { SetRefEntity(RegisterInfoProperty, value); }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        [Label("有效期")]
        public static readonly Property<string> EffectDayProperty = P<RegisterBindingLog>.RegisterView(e => e.EffectDay, p => p.RegisterInfo.EffectDay);
        /// <summary>
        /// This is read-only because the value is a view over RegisterInfo.EffectDay, so a change
        /// to the certificate's validity shows up on every log that points to it.
        /// </summary>
        public string EffectDay
        {
            get { return GetProperty(EffectDayProperty); }
        }

        #endregion 域属性&域方法
    }

    internal class RegisterBindingLogConfig : EntityConfig<RegisterBindingLog>
    {
        protected override void ConfigMeta()
        {
            // The chained calls all configure one Meta: the table name first, then the registered
            // properties, then phantom support.
            Meta.MapTable("WO_BIND_REG_LOG").MapAllProperties().EnablePhantoms();
        }
    }
}
