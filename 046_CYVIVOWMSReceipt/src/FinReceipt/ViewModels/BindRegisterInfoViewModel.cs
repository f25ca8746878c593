/*
 * Holds the product, registration certificate and ASN detail id used when binding a certificate,
 * as its label says. Each reference is a pair: an id property registered with RegisterRefId, and
 * an entity property registered with RegisterRef on that id. Both are read and written only
 * through the ref accessors. EffectDay is a read-only view property over RegisterInfo.EffectDay.
 * AsnDetailId is a plain double property.
 */
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Receipt.FinReceipt.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("绑定注册证")]
    public class BindRegisterInfoViewModel:ViewModel
    {
        public BindRegisterInfoViewModel()
        {

        }
        /// <summary>
        /// 产品Id
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<BindRegisterInfoViewModel>.RegisterRefId(e => e.ProductId,
        ReferenceType.Default);

        /// <summary>
        /// The getter casts the stored ref id to double. Product resolves its Item from this same
        /// id property.
        /// </summary>
        public double ProductId
        {
            get
            {
                return (double)this.GetRefId(ProductIdProperty);
            }
            set
            {
                this.SetRefId(ProductIdProperty, value);
            }
        }

        /// <summary>
        /// Registered on ProductIdProperty, so Product is the Item whose id ProductId holds.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<BindRegisterInfoViewModel>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get
            {
                return this.GetRefEntity(ProductProperty);
            }
            set
            {
                this.SetRefEntity(ProductProperty, value);
            }
        }

        /// <summary>
        /// 注册证Id
        /// </summary>
        [Label("注册证")]
        public static readonly IRefIdProperty RegisterInfoIdProperty = P<BindRegisterInfoViewModel>.RegisterRefId(e => e.RegisterInfoId,
            ReferenceType.Default);

        public double RegisterInfoId
        {
            get
            {
                return (double)this.GetRefId(RegisterInfoIdProperty);
            }
            set
            {
                this.SetRefId(RegisterInfoIdProperty, value);
            }
        }

        /// <summary>
        /// Registered on RegisterInfoIdProperty, so RegisterInfo is the entity whose id
        /// RegisterInfoId holds.
        /// </summary>
        public static readonly RefEntityProperty<RegisterInfo> RegisterInfoProperty = P<BindRegisterInfoViewModel>.RegisterRef(e => e.RegisterInfo, RegisterInfoIdProperty);
        public RegisterInfo RegisterInfo
        {
            get
            {
                return this.GetRefEntity(RegisterInfoProperty);
            }
            set
            {
                this.SetRefEntity(RegisterInfoProperty, value);
            }
        }

        /// <summary>
        /// 使用年限
        /// </summary>
        [Label("使用年限")]
        public static readonly Property<string> EffectDayProperty = P<BindRegisterInfoViewModel>.RegisterView(e => e.EffectDay, p => p.RegisterInfo.EffectDay);

        /// <summary>
        /// Getter only. The value comes through the view registration from RegisterInfo's
        /// EffectDay, so it can't be set on this model.
        /// </summary>
        public string EffectDay
        {
            get
            {
                return this.GetProperty(EffectDayProperty);
            }
        }



        /// <summary>
        ///  Asn明细ID
        /// </summary>
        [Label("Asn明细ID")]
        public static readonly Property<double> AsnDetailIdProperty = P<BindRegisterInfoViewModel>.Register(e => e.AsnDetailId);

        /// <summary>
        /// A plain value property, not a reference, so no entity is loaded from this id.
        /// </summary>
        public double AsnDetailId
        {
            get
            {
                return this.GetProperty(AsnDetailIdProperty);
            }
            set
            {
                this.SetProperty(AsnDetailIdProperty, value);
            }
        }
    }
}
