/*
 * Stores one IPN number as a child row under a LawnWOProdNote parent. The parent is kept both as a
 * stored id and as an entity reference built on that id, and the config maps the entity to a
 * table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// 干坯工单IPN（草坪工单通知单关联下的干坯料号）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("干坯工单IPN")]
    public class BlankWOIpn : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent marks LawnWOProdNote as the owner of this child entity.
        /// </summary>
        [Label("草坪工单通知单")]
        public static readonly IRefIdProperty LawnWOProdNoteIdProperty = P<BlankWOIpn>.RegisterRefId(e => e.LawnWOProdNoteId, ReferenceType.Parent);
        public double LawnWOProdNoteId
        {
            get { return (double)GetRefId(LawnWOProdNoteIdProperty); }
            set { SetRefId(LawnWOProdNoteIdProperty, value); }
        }

        /// <summary>
        /// This reference is registered on LawnWOProdNoteIdProperty, so it resolves through that
        /// stored id.
        /// </summary>
        public static readonly RefEntityProperty<LawnWOProdNote> LawnWOProdNoteProperty = P<BlankWOIpn>.RegisterRef(e => e.LawnWOProdNote, LawnWOProdNoteIdProperty);
        public LawnWOProdNote LawnWOProdNote
        {
            get { return GetRefEntity(LawnWOProdNoteProperty); }
            set { SetRefEntity(LawnWOProdNoteProperty, value); }
        }

        /// <summary>
        /// IPN号
        /// </summary>
        [Label("IPN号")]
        public static readonly Property<string> IpnNoProperty = P<BlankWOIpn>.Register(e => e.IpnNo);
        public string IpnNo
        {
            get { return GetProperty(IpnNoProperty); }
            set { SetProperty(IpnNoProperty, value); }
        }
    }

    internal class BlankWOIpnConfig : EntityConfig<BlankWOIpn>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to table columns, including IpnNo
            // and the parent id.
            Meta.MapTable().MapAllProperties();
        }
    }
}
