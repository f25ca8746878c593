/*
 * Defines the appointment record of a purchase receipt ASN. The record holds a nullable
 * composition reference to its PurAsn and a view of that ASN's goods-prepare state. The config
 * maps it to ASN_SCHEDULE and sets lengths for address, company and cancel-reason columns. A rule
 * checks the driver phone format whenever a schedule is new or modified.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Configs;
using CYVIVO.WMS.Receipt.Receipt.Configs;
using System;
using CYVIVO.WMS.Configs;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [ChildEntity]
    [Label("ASN(采购入库)预约信息")]
    public class PurAsnSchedule : BaseAsnSchedule
    {


        /// <summary>
        /// ASN主表Id
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<PurAsnSchedule>.RegisterRefId(e => e.AsnId, ReferenceType.Composition);
        /// <summary>
        /// Nullable, so a schedule can exist with no ASN id set.
        /// </summary>
        public double? AsnId
        {
            get { return (double?)GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }

        public static readonly RefEntityProperty<PurAsn> AsnProperty = P<PurAsnSchedule>.RegisterRef(e => e.Asn, AsnIdProperty);
        public PurAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }


        /// <summary>
        /// Read through Asn.PrepareState; there is no setter, so the prepare state is changed only
        /// on the ASN.
        /// </summary>
        [LabelAttribute("备货进度")]
        public static readonly Property<GoodsPrepareState> AsnPrepareStateProperty = P<PurAsnSchedule>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState AsnPrepareState => GetProperty(AsnPrepareStateProperty);
    }


    internal class PurAsnScheduleConfig : EntityConfig<PurAsnSchedule>
    {
        protected override void ConfigMeta()
        {

            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();

            //仓库的收货地址
            Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            //仓库收货公司
            Meta.Property(BaseAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            //送货公司
            Meta.Property(BaseAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            //取消原因
            Meta.Property(BaseAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// 司机电话格式校验 规则 
    /// </summary> 
    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class PurAsnScheduleTelNumRule : EntityRule<PurAsnSchedule>
    {
        public PurAsnScheduleTelNumRule()
        {
            Scope = EntityStatusScopes.Modified | EntityStatusScopes.New;
        }
        /// <summary>
        /// An empty or null Phone is accepted; only a filled-in value is checked against the
        /// pattern.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var purAsnSchedule = entity as PurAsnSchedule;
            #region 司机电话格式校验
            if (!purAsnSchedule.Phone.IsNullOrEmpty())
            {
                // Accepts a landline such as "010-1234567" (0, 2–3 digits, dash, 7–8 digits) or an
                // 11-digit mobile such as "13812345678" (1, then one of 3/5/8/4/7, then 9 digits);
                // "12345678901" fails because its second digit is 2.
                string regex = @"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$";
                // A new Regex is built on every validation call.
                var myRegex = new System.Text.RegularExpressions.Regex(regex);
                if (!myRegex.IsMatch(purAsnSchedule.Phone))
                    e.BrokenDescription = "司机电话格式不正确".L10N();
            }
            #endregion
        }

    }
}
