/*
 * Defines a root data entity that ties a tufting production note to an IPN number string. The note
 * is held as a nullable id plus a reference registered on that id. A config class maps all its
 * properties to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes
{
    /// <summary>
    /// 簇绒通知单IPN（簇绒通知单对应的干坯料号）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("簇绒通知单IPN")]
    public class TuftingProdNoteIpn : DataEntity
    {
        [Label("簇绒通知单")]
        public static readonly IRefIdProperty TuftingProdNoteIdProperty = P<TuftingProdNoteIpn>.RegisterRefId(e => e.TuftingProdNoteId);
        /// <summary>
        /// Nullable, so a row may have an IPN number with no note set; the getter casts the stored
        /// nullable ref id to double?.
        /// </summary>
        public double? TuftingProdNoteId
        {
            get { return (double?)GetRefNullableId(TuftingProdNoteIdProperty); }
            set { SetRefNullableId(TuftingProdNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered on TuftingProdNoteIdProperty, so the reference and the id describe one and
        /// the same link.
        /// </summary>
        public static readonly RefEntityProperty<TuftingProdNote> TuftingProdNoteProperty = P<TuftingProdNoteIpn>.RegisterRef(e => e.TuftingProdNote, TuftingProdNoteIdProperty);
        public TuftingProdNote TuftingProdNote
        {
            get { return GetRefEntity(TuftingProdNoteProperty); }
            set { SetRefEntity(TuftingProdNoteProperty, value); }
        }

        /// <summary>
        /// IPN号
        /// </summary>
        [Label("IPN号")]
        public static readonly Property<string> IpnNoProperty = P<TuftingProdNoteIpn>.Register(e => e.IpnNo);
        public string IpnNo
        {
            get { return GetProperty(IpnNoProperty); }
            set { SetProperty(IpnNoProperty, value); }
        }
    }

    internal class TuftingProdNoteIpnConfig : EntityConfig<TuftingProdNoteIpn>
    {
        protected override void ConfigMeta()
        {
            // No table name is passed here, unlike the label data configs, which name theirs.
            Meta.MapTable().MapAllProperties();
        }
    }
}
