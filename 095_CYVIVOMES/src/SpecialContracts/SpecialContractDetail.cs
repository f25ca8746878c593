/*
 * Detail row of a special contract, stored as its own root entity and linked to its parent through
 * a numeric reference id. Each row carries a sequence number, a GroupTypeEnum category, and the
 * free-text fields QuFeng, XiangMu, YaoQiu and Remark. SpecialContractController filters details
 * by that category. All values live in registered managed properties, which
 * SpecialContractDetailConfig maps to columns through MapAllProperties. The detail table is
 * queried directly by SpContractId rather than reached through a child list on the contract.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.MES.SpecialContracts
{
    [RootEntity]
    [Label(@"特殊合同评审明细")]
    [Serializable]
    public class SpecialContractDetail : DataEntity
    {
        #region 属性
        /// <summary>
        /// The raw parent key. GetDetail and GetDetailAll filter on this value.
        /// </summary>
        [Label(@"特殊合同评审")]
        public static readonly IRefIdProperty SpContractIdProperty =
            P<SpecialContractDetail>.RegisterRefId<double>(e => e.SpContractId, ReferenceType.Normal);
        public double SpContractId
        {
            get { return (double)this.GetRefNullableId(SpContractIdProperty); }
            set { this.SetRefNullableId(SpContractIdProperty, value); }
        }

        /// <summary>
        /// Navigation property built on SpContractIdProperty, so it and SpContractId point at the
        /// same parent contract.
        /// </summary>
        public static readonly RefEntityProperty<SpecialContract> SpContractProperty =
            P<SpecialContractDetail>.RegisterRef(e => e.SpContract, SpContractIdProperty);
        public SpecialContract SpContract
        {
            get { return this.GetRefEntity(SpContractProperty); }
            set { this.SetRefEntity(SpContractProperty, value); }
        }

        /// <summary>
        /// 序号
        /// </summary>
        [Label(@"序号")]
        public static readonly Property<int> XuHaoProperty =
            P<SpecialContractDetail>.Register(e => e.XuHao);
        /// <summary>
        /// Sequence number. Detail queries sort by Id, not by this value.
        /// </summary>
        public int XuHao
        {
            get { return this.GetProperty(XuHaoProperty); }
            set { this.SetProperty(XuHaoProperty, value); }
        }

        /// <summary>
        /// 分类
        /// </summary>
        [Label(@"分类")]
        public static readonly Property<GroupTypeEnum> GroupTypeProperty =
            P<SpecialContractDetail>.Register(e => e.GroupType);
        /// <summary>
        /// GetDetail filters on this value, so a row's group decides which detail list it appears
        /// in.
        /// </summary>
        public GroupTypeEnum GroupType
        {
            get { return this.GetProperty(GroupTypeProperty); }
            set { this.SetProperty(GroupTypeProperty, value); }
        }

        /// <summary>
        /// 区分
        /// </summary>
        [Label(@"区分")]
        public static readonly Property<string> QuFengProperty =
            P<SpecialContractDetail>.Register(e => e.QuFeng);
        public string QuFeng
        {
            get { return this.GetProperty(QuFengProperty); }
            set { this.SetProperty(QuFengProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label(@"项目")]
        public static readonly Property<string> XiangMuProperty =
            P<SpecialContractDetail>.Register(e => e.XiangMu);
        public string XiangMu
        {
            get { return this.GetProperty(XiangMuProperty); }
            set { this.SetProperty(XiangMuProperty, value); }
        }

        /// <summary>
        /// 要求
        /// </summary>
        [Label(@"要求")]
        public static readonly Property<string> YaoQiuProperty =
            P<SpecialContractDetail>.Register(e => e.YaoQiu);
        public string YaoQiu
        {
            get { return this.GetProperty(YaoQiuProperty); }
            set { this.SetProperty(YaoQiuProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label(@"备注")]
        public static readonly Property<string> RemarkProperty =
            P<SpecialContractDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        #endregion
    }
}
