/*
 * Records one approval step of a fitting scrap document: the approver's role, the approver and the
 * opinion given. KnifeScrapMainId is registered as the parent reference to FittingScrap, and
 * KnifeScrapMain resolves that document through the same id property. FittingScrapFlowConfig maps
 * the entity to the EMS_FITTING_SCRAP_FLOW table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Fittings.Scraps
{
    /// <summary>
    /// Entity: 配件报废流程记录。
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("配件报废流程记录")]
    public class FittingScrapFlow : DataEntity
    {
        /// <summary>
        /// Property: 审批人角色
        /// </summary>
        [Label("审批人角色")]
        public static readonly Property<string> ApproverRoleProperty = P<FittingScrapFlow>.Register(e => e.ApproverRole);
        /// <summary>
        /// 审批人角色
        /// </summary>
        public string ApproverRole
        {
            get { return GetProperty(ApproverRoleProperty); }
            set { SetProperty(ApproverRoleProperty, value); }
        }

        /// <summary>
        /// Property：审批意见
        /// </summary>
        [Label("审批意见")]
        public static readonly Property<string> ApprovalOpinionProperty = P<FittingScrapFlow>.Register(e => e.ApprovalOpinion);
        /// <summary>
        /// 审批意见
        /// </summary>
        public string ApprovalOpinion
        {
            get { return GetProperty(ApprovalOpinionProperty); }
            set { SetProperty(ApprovalOpinionProperty, value); }
        }

        /// <summary>
        /// Property：审批人
        /// </summary>
        [Label("审批人")]
        public static readonly Property<string> approverProperty = P<FittingScrapFlow>.Register(e => e.Approver);
        /// <summary>
        /// 审批人
        /// </summary>
        public string Approver
        {
            // Backed by the lowercase-named field approverProperty, which every read and write of
            // Approver must use.
            get { return GetProperty(approverProperty); }
            set { SetProperty(approverProperty, value); }
        }

        /// <summary>
        /// Property：配件报废ID
        /// </summary>
        [Label("出库")]
        public static readonly IRefIdProperty KnifeScrapIdProperty = P<FittingScrapFlow>.RegisterRefId(e => e.KnifeScrapMainId, ReferenceType.Parent);
        /// <summary>
        /// 配件报废ID
        /// </summary>
        public double KnifeScrapMainId
        {
            // This id is registered with ReferenceType.Parent and is the key behind
            // KnifeStoreOutProperty, which is typed RefEntityProperty<FittingScrap>, so each flow
            // record hangs under one scrap document.
            get { return GetRefId(KnifeScrapIdProperty); }
            set { SetRefId(KnifeScrapIdProperty, value); }
        }

        /// <summary>
        /// Property：出库
        /// </summary>
        public static readonly RefEntityProperty<FittingScrap> KnifeStoreOutProperty = P<FittingScrapFlow>.RegisterRef(e => e.KnifeScrapMain, KnifeScrapIdProperty);
        /// <summary>
        /// 出库
        /// </summary>
        public FittingScrap KnifeScrapMain
        {
            // Reads the FittingScrap identified by KnifeScrapMainId through KnifeStoreOutProperty.
            get { return GetRefEntity(KnifeStoreOutProperty); }
            set { SetRefEntity(KnifeStoreOutProperty, value); }
        }
    }
    internal class FittingScrapFlowConfig : EntityConfig<FittingScrapFlow>
    {
        /// <summary>
        /// Maps to EMS_FITTING_SCRAP_FLOW with all registered properties and enables phantoms, the
        /// same configuration steps as the detail entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_FITTING_SCRAP_FLOW").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
