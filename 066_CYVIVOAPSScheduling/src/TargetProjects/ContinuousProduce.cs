/*
 * Persistent root entity holding one continuous-production parameter for a factory and a process
 * tech. Each reference is stored as an id property, with a paired entity property registered
 * against that id. Two read-only view properties expose the factory code and the process tech name
 * through those references. ContinuousProduceCriteria supplies its condition query.
 * ContinuousProdeceRule checks that the factory, process tech and ContinueParam combination is not
 * repeated.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects
{

    /// <summary>
    /// 连续生产参数表
    /// </summary>
    [Serializable]
	[RootEntity]
    [ConditionQueryType(typeof(ContinuousProduceCriteria))]
    [Label("连续生产参数表")]
	public class ContinuousProduce : DataEntity
	{
        #region 属性定义

        #region 内部属性
         

        #region ProcessTechId

        public static readonly IRefIdProperty ProcessTechIdProperty =
            P<ContinuousProduce>.RegisterRefId<double>(e => e.ProcessTechId, Domain.ReferenceType.Association);

        /// <summary>
        /// Non-nullable id, and the getter casts the stored value straight to double, unlike
        /// FactoryId, which allows a record with no factory.
        /// </summary>
        public double ProcessTechId
        {
            get
            {
                return (double)GetRefId(ProcessTechIdProperty);
            }
            set
            {
                SetRefId(ProcessTechIdProperty, value);
            }
        }
        #endregion
         

        #region ProcessTech

        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty =
            P<ContinuousProduce>.RegisterRef<ProcessTech>(e => e.ProcessTech, ProcessTechIdProperty);

        /// <summary>
        /// Registered on ProcessTechIdProperty, so this reference and ProcessTechId describe the
        /// same link.
        /// </summary>
        public ProcessTech ProcessTech
        {
            get
            {
                return GetRefEntity<ProcessTech>(ProcessTechProperty);
            }
            set
            {
                SetRefEntity(ProcessTechProperty, value);
            }
        }
        #endregion

        #region FactoryId

        public static readonly IRefIdProperty FactoryIdProperty =
              P<ContinuousProduce>.RegisterRefId<double>(e => e.FactoryId, Domain.ReferenceType.Association);

        /// <summary>
        /// Nullable, so a record may have no factory; the uniqueness rule then passes null as the
        /// factory id in its lookup.
        /// </summary>
        public double? FactoryId
        {
            get
            {
                return (double?)GetRefNullableId(FactoryIdProperty);
            }
            set
            {
                SetRefNullableId(FactoryIdProperty, value);
            }
        }
        #endregion
         

        #region Factory

        public static readonly RefEntityProperty<Enterprise> FactoryProperty =
            P<ContinuousProduce>.RegisterRef<Enterprise>(e => e.Factory, FactoryIdProperty);

        public Enterprise Factory
        {
            get
            {
                return GetRefEntity<Enterprise>(FactoryProperty);
            }
            set
            {
                SetRefEntity(FactoryProperty, value);
            }
        }
        #endregion
         

        #region ContinueParam

        [Label("连续生产参数")]
        public static readonly Property<ContinueParam> ContinueParamProperty =
            P<ContinuousProduce>.Register<ContinueParam>(e => e.ContinueParam);

        /// <summary>
        /// Third part of the combination that ContinuousProdeceRule checks for repeats, alongside
        /// FactoryId and ProcessTechId.
        /// </summary>
        public ContinueParam ContinueParam
        {
            get
            {
                return GetProperty(ContinueParamProperty);
            }
            set
            {
                SetProperty(ContinueParamProperty, value);
            }
        }
        #endregion

        #region FactoryCode
        
        [Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty =
              P<ContinuousProduce>.RegisterView<string>(e => e.FactoryCode, p => p.Factory.Code);

        /// <summary>
        /// View property with no setter; its value comes from Factory.Code, reached through the
        /// FactoryId reference.
        /// </summary>
        public string FactoryCode
        {
            get
            {
                return GetProperty(FactoryCodeProperty);
            }
        }
        #endregion

        #region ProcessTechName
        
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty =
                  P<ContinuousProduce>.RegisterView<string>(e => e.ProcessTechName, p => p.ProcessTech.Name);

        /// <summary>
        /// Read-only like FactoryCode, and taken from ProcessTech.Name through the ProcessTechId
        /// reference.
        /// </summary>
        public string ProcessTechName
        {
            get
            {
                return GetProperty(ProcessTechNameProperty);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
