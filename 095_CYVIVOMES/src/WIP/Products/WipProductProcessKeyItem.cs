/*
 * Links a key item to the collection pass that bound it. WipProductProcessId is a reference id to
 * WipProductProcess, and WipProductProcessProperty exposes the entity itself. Unbinding is
 * recorded on the row through IsUnbound. WipProductVersionController.GetWipKeyItems loads these
 * rows by Id, and the config maps them to table WIP_PRODUCT_PROCESS_KEY_ITEM.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品关键件：工序记录上绑定的关键件，可解绑
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品关键件")]
    public class WipProductProcessKeyItem : DataEntity
    {
        [Label("在制品工序记录")]
        public static readonly IRefIdProperty WipProductProcessIdProperty = P<WipProductProcessKeyItem>.RegisterRefId<double>(e => e.WipProductProcessId, ReferenceType.Normal);
        /// <summary>
        /// 在制品工序记录Id
        /// </summary>
        public double WipProductProcessId
        {
            get { return (double)GetRefId(WipProductProcessIdProperty); }
            set { SetRefId(WipProductProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipProductProcess> WipProductProcessProperty = P<WipProductProcessKeyItem>.RegisterRef(e => e.WipProductProcess, WipProductProcessIdProperty);
        /// <summary>
        /// 在制品工序记录
        /// </summary>
        public WipProductProcess WipProductProcess
        {
            get { return GetRefEntity(WipProductProcessProperty); }
            set { SetRefEntity(WipProductProcessProperty, value); }
        }

        /// <summary>
        /// True once the key item is unbound. The flag sits on the same row as the link to the
        /// pass, so readers that want only bound items must filter on it.
        /// </summary>
        [Label("是否解绑")]
        public static readonly Property<bool> IsUnboundProperty = P<WipProductProcessKeyItem>.Register(e => e.IsUnbound);
        /// <summary>
        /// 是否解绑
        /// </summary>
        public bool IsUnbound
        {
            get { return GetProperty(IsUnboundProperty); }
            set { SetProperty(IsUnboundProperty, value); }
        }
    }

    internal class WipProductProcessKeyItemConfig : EntityConfig<WipProductProcessKeyItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PRODUCT_PROCESS_KEY_ITEM").MapAllProperties();
        }
    }
}
