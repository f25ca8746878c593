/*
 * Portal version of AsnDisk: a child entity of PtAsn that is displayed by its Lpn. AsnId and Asn
 * redeclare the parent link against PtAsn. Two read-only view properties pull the item's
 * specification model and its unit name through the Item reference.
 */
using CYVIVO.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.Inventory;
using CYVIVO.Resources;

namespace CYVIVO.WMS.Portal.Receipt
{
    [Serializable]
    [ChildEntity]
    [Label("码盘明细(门户)")]
    [DisplayMember("Lpn")]
    public class PtAsnDisk : AsnDisk
    {
        #region Override ORM Properties
        [Label("ASN管理")]
        public static readonly IRefIdProperty AsnIdProperty = P<PtAsnDisk>.RegisterRefId(e => e.AsnId, ReferenceType.Implicit);
        /// <summary>
        /// Non-nullable, unlike PtAsnSchedule.AsnId: the getter casts GetRefId straight to double.
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<PtAsn> PtAsnProperty = P<PtAsnDisk>.RegisterRef(e => e.Asn, AsnIdProperty);
        public PtAsn Asn
        {
            get { return GetRefEntity<PtAsn>(PtAsnProperty); }
            set { SetRefEntity(PtAsnProperty, value); }
        }


        #endregion

        #region Override View Properties

        [Label("规格型号")]
        public static readonly Property<string> ItemShortDescriptionProperty = P<PtAsnDisk>.RegisterView(e => e.ItemShortDescription, p => p.Item.SpecificationModel);
        public string ItemShortDescription
        {
            get { return GetProperty(ItemShortDescriptionProperty); }
        }

        [Label("主单位(主)")]
        public static readonly Property<string> ItemUnitNameProperty = P<PtAsnDisk>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }








        #endregion
    }
}
