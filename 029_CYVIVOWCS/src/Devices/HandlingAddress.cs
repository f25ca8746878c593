/*
 * Entity storing, per equipment account, the handling addresses used by inbound, outbound and move
 * instructions. Each address list is one string of up to 4000 characters, and
 * HandlingAddressConfig maps the entity to its table. DeviceCode is read-only and is taken through
 * the EquipAccount reference.
 */
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WCS.Devices
{
    [Serializable]
    [RootEntity]
    [Label("搬运地址")]
    [CriteriaQuery]
    public class HandlingAddress : DataEntity
    {
        [Label("入库指令的搬运地址集合")]
        [MaxLength(4000)]
        public static readonly Property<string> InInstructAddrsProperty = P<HandlingAddress>.Register(e => e.InInstructAddrs);
        public string InInstructAddrs
        {
            get { return GetProperty(InInstructAddrsProperty); }
            set { SetProperty(InInstructAddrsProperty, value); }
        }

        [Label("出库指令的搬运地址集合")]
        [MaxLength(4000)]
        public static readonly Property<string> OutInstructAddrsProperty = P<HandlingAddress>.Register(e => e.OutInstructAddrs);
        public string OutInstructAddrs
        {
            get { return GetProperty(OutInstructAddrsProperty); }
            set { SetProperty(OutInstructAddrsProperty, value); }
        }

        [Label("移库指令的搬运地址集合")]
        [MaxLength(4000)]
        public static readonly Property<string> MoveInstructAddrsProperty = P<HandlingAddress>.Register(e => e.MoveInstructAddrs);
        public string MoveInstructAddrs
        {
            get { return GetProperty(MoveInstructAddrsProperty); }
            set { SetProperty(MoveInstructAddrsProperty, value); }
        }

        /// <summary>
        /// NotDuplicate on the reference id means no two HandlingAddress rows may point at the same
        /// equipment account.
        /// </summary>
        [NotDuplicate()]
        [Label("设备编码")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<HandlingAddress>.RegisterRefId(e => e.EquipAccountId);
        /// <summary>
        /// The reference id is exposed as a double and cast from GetRefId on every read.
        /// </summary>
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// Shares EquipAccountIdProperty with the id property, so setting either the entity or the
        /// id changes the same link.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<HandlingAddress>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }


        /// <summary>
        /// View property: its value is EquipAccount.Code, and there is no setter, so it changes
        /// only when the referenced account changes.
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> DeviceCodeProperty = P<HandlingAddress>.RegisterView(e => e.DeviceCode, p => p.EquipAccount.Code);
        public string DeviceCode
        {
            get { return GetProperty(DeviceCodeProperty); }
        }
        public HandlingAddress() : base() { }
    }
}
