/*
 * Describes one row of equipment-parameter detail under a process step, read from a database view
 * rather than its own table. The config class below builds that view as one query. It starts from
 * step accounts and inner-joins each equipment account, its equipment model and its enterprise
 * links. It then left-joins the model's parameters, the enterprise and the production resource
 * with the same Code. Every mapped property is filled from the query's aliases, except Val, which
 * has no column.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Equipments.EquipModels;
using EquipModel = CYVIVO.Equipments.EquipModels.EquipModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.MES.ProcessEquipParams
{
    /// <summary>
    /// 工序设备参数视图
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工序设备参数视图")]
    public class ProcessEquipParamDtlViewModel : Entity<string>
    {
        #region 属性定义
        
        ///<summary>属性名</summary>
        [Label("属性名")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<ProcessEquipParamDtlViewModel>.RegisterRefId<Double>(e => e.ProcessStepId, ReferenceType.Strong);
        
        /// <summary>
        /// The parent link: the id above is registered with ReferenceType.Strong, unlike the other
        /// references in this class, and points at the ProcessEquipParamViewModel row for the same
        /// step.
        /// </summary>
        public static readonly RefEntityProperty<ProcessEquipParamViewModel> ProcessStepProperty = P<ProcessEquipParamDtlViewModel>.RegisterRef<ProcessEquipParamViewModel>(e => e.ProcessStep, ProcessStepIdProperty);
        
        /// <summary>
        /// Filled from the step account's ProcessStepDurationId in the view, not from a column
        /// named after the step itself.
        /// </summary>
        public Double ProcessStepId
        {
            get { return (Double)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }
        
        public ProcessEquipParamViewModel ProcessStep
        {
            get { return GetRefEntity<ProcessEquipParamViewModel>(ProcessStepProperty); }
            set { SetRefEntity(ProcessStepProperty, value); }
        }

        

        ///<summary>属性名</summary>
        [Label("属性名")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<ProcessEquipParamDtlViewModel>.RegisterRefId<Double>(e => e.EquipAccountId);
        
        /// <summary>
        /// Pairs with EquipAccountIdProperty, so setting either the id or the entity keeps the
        /// other in step through the framework's reference accessors.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<ProcessEquipParamDtlViewModel>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        
        public Double EquipAccountId
        {
            get { return (Double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity<EquipAccount>(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        ///<summary>设备型号Id</summary>
        [Label("设备型号Id")]
        public static readonly Property<Double> EquipModelIdProperty = P<ProcessEquipParamDtlViewModel>.Register(e => e.EquipModelId);

        /// <summary>
        /// 设备型号Id
        /// </summary>
        public Double EquipModelId
        {
            // A plain value rather than a reference, so there is no EquipModel navigation property
            // here; the view fills it from the joined model's Id.
            get { return GetProperty(EquipModelIdProperty); }
            set { SetProperty(EquipModelIdProperty, value); }
        }
        

        ///<summary>设备参数</summary>
        [Label("设备参数")]
        public static readonly IRefIdProperty EquipModelParamIdProperty = P<ProcessEquipParamDtlViewModel>.RegisterRefId<Double>(e => e.EquipModelParamId);
        
        public static readonly RefEntityProperty<EquipModelParam> EquipModelParamProperty = P<ProcessEquipParamDtlViewModel>.RegisterRef<EquipModelParam>(e => e.EquipModelParam, EquipModelParamIdProperty);
        
        /// <summary>
        /// Nullable because the parameter table is left-joined: a model with no parameters still
        /// yields one row, with this id empty.
        /// </summary>
        public Double? EquipModelParamId
        {
            get { return (Double?)GetRefId(EquipModelParamIdProperty); }
            set { SetRefId(EquipModelParamIdProperty, value); }
        }
        
        public EquipModelParam EquipModelParam
        {
            get { return GetRefEntity<EquipModelParam>(EquipModelParamProperty); }
            set { SetRefEntity(EquipModelParamProperty, value); }
        }

        /// <summary>
        /// 生产资源Id（不映射列）
        /// </summary>
        public double? WipResourceId { get; set; }

        ///<summary>产线</summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<ProcessEquipParamDtlViewModel>.RegisterRefId<Double>(e => e.ResourceId);
        
        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<ProcessEquipParamDtlViewModel>.RegisterRef<Enterprise>(e => e.Resource, ResourceIdProperty);
        
        /// <summary>
        /// Taken from the enterprise link row's ResourceId, not from the left-joined Enterprise,
        /// and read through the nullable id accessors.
        /// </summary>
        public Double? ResourceId
        {
            get { return (Double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        
        public Enterprise Resource
        {
            get { return GetRefEntity<Enterprise>(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        ///<summary>参数值</summary>
        [Label("参数值")]
        public static readonly Property<String> ValProperty = P<ProcessEquipParamDtlViewModel>.Register(e => e.Val);

        /// <summary>
        /// 参数值
        /// </summary>
        public String Val
        {
            // The configuration marks Val as unmapped, so no query result fills it; it holds only
            // what a caller sets after loading.
            get { return GetProperty(ValProperty); }
            set { SetProperty(ValProperty, value); }
        }
        

        ///<summary>参数名称</summary>
        [Label("参数名称")]
        public static readonly Property<String> EquipModelParamNameProperty = P<ProcessEquipParamDtlViewModel>.Register(e => e.EquipModelParamName);

        /// <summary>
        /// 参数名称
        /// </summary>
        public String EquipModelParamName
        {
            // Comes from the left-joined parameter's Name, so it is empty on rows whose model has
            // no parameters.
            get { return GetProperty(EquipModelParamNameProperty); }
            set { SetProperty(EquipModelParamNameProperty, value); }
        }
        
        ///<summary>是否显示流程卡</summary>
        [Label("是否显示流程卡")]
        public static readonly Property<Boolean> IsShowProperty = P<ProcessEquipParamDtlViewModel>.Register(e => e.IsShow);

        /// <summary>
        /// 是否显示流程卡
        /// </summary>
        public Boolean IsShow
        {
            // Copied from the parameter's IsShow in the view; rows without a parameter have no
            // source value for it.
            get { return GetProperty(IsShowProperty); }
            set { SetProperty(IsShowProperty, value); }
        }

        ///<summary>是否预装</summary>
        [Label("是否预装")]
        public static readonly Property<Boolean> IsPreloadProperty = P<ProcessEquipParamDtlViewModel>.Register(e => e.IsPreload);

        /// <summary>
        /// 是否预装
        /// </summary>
        public Boolean IsPreload
        {
            // Read from the WipResource whose Code equals the enterprise's Code; when no such
            // resource exists, the left join leaves no source value.
            get { return GetProperty(IsPreloadProperty); }
            set { SetProperty(IsPreloadProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Maps the detail entity onto a query-defined view instead of a table.
    /// </summary>
    internal class ProcessEquipParamDtlViewModelEntityConfig : EntityConfig<ProcessEquipParamDtlViewModel>
    {
        /// <summary>
        /// The query is wrapped in a Func, so MapView receives a way to build it rather than a
        /// built query.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Inner joins drop any step account whose equipment account has no model or no
            // enterprise link; left joins keep rows without parameters, enterprise or production
            // resource. For example, step account 12 with enterprise link 3 and no parameter gets
            // Id "12_3_0", and two parameters 7 and 8 give "12_3_7" and "12_3_8".
            Func<IQuery> defineQuery = () => DB.Query<StepAccount>().
                Join<Equipments.EquipAccounts.EquipAccount>((e, f) => e.EquipAccountId == f.Id).
                Join<EquipAccount, EquipModel>((c, d) => c.EquipModelId == d.Id).
                Join<EquipAccount, EquipAccountEnterprise>((acc, ent) => acc.Id == ent.EquipAccountId).
                LeftJoin<EquipModel, EquipModelParam>((a, b) => a.Id == b.EquipModelId).
                LeftJoin<EquipAccountEnterprise, Enterprise>((g, h) => g.ResourceId == h.Id).
                LeftJoin<Enterprise, WipResource>((i, j) => i.Code == j.Code).
                Select<EquipModel, EquipAccount, EquipModelParam, WipResource, EquipAccountEnterprise>((p, equipModel, equipAccount, param, wip, ent) => new
                {
                    // One row per step account, enterprise link and model parameter, so the Id
                    // joins all three.
                    Id = p.Id + "_" + ent.Id + "_" + ((double?)param.Id ?? 0),
                    Process_Step_Id = p.ProcessStepDurationId,
                    Equip_Model_Id = equipModel.Id,
                    Equip_Account_Id = equipAccount.Id,
                    Equip_Model_Param_Id = param.Id,
                    Equip_Model_Param_Name = param.Name,
                    Resource_Id = ent.ResourceId,
                    Is_Show =  param.IsShow,
                    Is_Preload= wip.IsPreload,
                }).ToQuery();

            // Each alias in the select is the column form of a property name above, so
            // MapAllProperties binds every mapped property to that alias.
            this.Meta.MapView(defineQuery).MapAllProperties();
            // Must follow MapAllProperties, since it removes Val's column mapping that the call
            // above just added; the query has no Val alias.
            this.Meta.Property(ProcessEquipParamDtlViewModel.ValProperty).DontMapColumn();
        }
    }
}
