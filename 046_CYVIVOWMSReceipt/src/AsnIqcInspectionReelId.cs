using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Images;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Asnms;
using CYVIVO.Resources.Attachments;
using CYVIVO.Packages.ItemLabels;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// One reel row under an IQC inspection, holding its RID, quantity and whether that reel was
    /// inspected destructively.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label(Text = "IQC检验ReelId")]
    public class AsnIqcInspectionReelId : DataEntity
    {
        /// <summary>
        /// Parent reference: each reel row belongs to exactly one AsnIqcInspection. Ids are double
        /// here, so the getter casts the stored ref id.
        /// </summary>
        [Label(Text = "IQC检验单")]
        public static readonly IRefIdProperty AsnIqcInspectionIdProperty = P<AsnIqcInspectionReelId>.RegisterRefId(e => e.AsnIqcInspectionId, ReferenceType.Parent);

        public double AsnIqcInspectionId
        {
            get { return (double)this.GetRefId(AsnIqcInspectionIdProperty); }
            set { this.SetRefId(AsnIqcInspectionIdProperty, value); }
        }

        public static readonly RefEntityProperty<AsnIqcInspection> AsnIqcInspectionProperty = P<AsnIqcInspectionReelId>.RegisterRef(e => e.AsnIqcInspection, AsnIqcInspectionIdProperty);

        public AsnIqcInspection AsnIqcInspection
        {   
            get { return GetRefEntity(AsnIqcInspectionProperty); }
            set { this.SetRefEntity(AsnIqcInspectionProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label(Text ="上级条码")]
        public static readonly Property<string> PackageNoProperty = P<AsnIqcInspectionReelId>.Register(e=>e.PackageNo);

        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// Normal reference, so the reel does not own the Item it points to.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<AsnIqcInspectionReelId>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<AsnIqcInspectionReelId>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {   
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
      
        [Label(Text = "物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnIqcInspectionReelId>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get {return GetProperty(ItemCodeProperty);}
            set { this.SetProperty(ItemCodeProperty,value); }
        }

        [Label(Text = "RID")]
        public static readonly Property<string> SnProperty = P<AsnIqcInspectionReelId>.Register(e=>e.Sn);
        public string Sn
        {
            get {return GetProperty(SnProperty);}
             set { this.SetProperty(SnProperty,value); }
        }

        [Label(Text = "数量")]
        public static readonly Property<decimal> QtyProperty = P<AsnIqcInspectionReelId>.Register(e=>e.Qty);
        public decimal Qty
        {
            get {return GetProperty(QtyProperty);}
             set { this.SetProperty(QtyProperty,value); }
        }

        [Label(Text = "是否破坏性检验")]
        public static readonly Property<bool> IsBrokenInspProperty = P<AsnIqcInspectionReelId>.Register(e => e.IsBrokenInsp);
        public bool IsBrokenInsp
        {
            get { return GetProperty(IsBrokenInspProperty); }
            set { this.SetProperty(IsBrokenInspProperty, value); }
        }
       

    }


    /// <summary>
    /// Stores reel rows in ASN_IQC_REELID with every registered property mapped as a column, and
    /// enables phantoms for this entity.
    /// </summary>
    internal class AsnIqcInspectionReelIdConfig : EntityConfig<AsnIqcInspectionReelId>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ASN_IQC_REELID").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
