/*
 * Defines the persisted set time rule. Each row links an optional factory and an optional work
 * resource by double ids, and adds a resource type string, a set time category, an environment,
 * required front and behind objects, a duration in minutes and an effective flag. Each reference
 * is an id property with an entity property registered on top of it. Read-only view properties
 * reach the factory code and resource name through those references. SetTimeRule checks the front
 * and behind objects, SetTimeController queries the rows, and only effective rows are copied into
 * SetTimeInfo.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.ObjectModel;
using CYVIVO.APS.SetTimes.Enums;

namespace CYVIVO.APS.SetTimes
{
    /// <summary>设置时间规则表实体</summary>
    [Serializable]
    [RootEntity]
	[ConditionQueryType(typeof(SetTimeCriteria))]
    [Label("设置时间规则表")]
    public class SetTime : DataEntity
    {
        #region ObjectProperty

        /// <summary>枢纽工厂</summary>
        public static readonly IRefIdProperty FactoryIdProperty = P<SetTime>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Local);

        /// <summary>枢纽工厂</summary>
        public double? FactoryId
        {
            // The id is registered as a nullable double reference, so this returns null when no
            // factory is linked.
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>枢纽工厂</summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<SetTime>.RegisterRef(e => e.Factory, FactoryIdProperty);

        /// <summary>枢纽工厂</summary>
        public Enterprise Factory
        {
            // Goes through FactoryProperty, which RegisterRef bound to FactoryIdProperty, so this
            // entity and FactoryId describe the same reference.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>枢纽工厂编码</summary>
        [Label("工厂编码")]
        public static readonly Property<string> FactoryCodeProperty = P<SetTime>.RegisterView(e => e.FactoryCode, p => p.Factory.Code);
        /// <summary>
        /// There is only a getter, because the value comes from the view registration
        /// p.Factory.Code and follows the linked factory. GetDatas asks for view properties when it
        /// loads a page.
        /// </summary>
        public string FactoryCode { get { return GetProperty(FactoryCodeProperty); } }

        /// <summary>资源类型</summary>
        [Label("资源类型")]
        public static readonly Property<string> ResourceTypeProperty = P<SetTime>.Register(e => e.ResourceType);
        /// <summary>
        /// SetTimeController filters this by exact equality, not by substring like the code and
        /// name filters.
        /// </summary>
        public string ResourceType
        {
            get { return GetProperty(ResourceTypeProperty); }
            set { SetProperty(ResourceTypeProperty, value); }
        }

        /// <summary>资源</summary>
        public static readonly IRefIdProperty WipResourceIdProperty = P<SetTime>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Local);

        /// <summary>资源</summary>
        public double? WipResourceId
        {
            get { return GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }

        /// <summary>资源</summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<SetTime>.RegisterRef(e => e.WipResource, WipResourceIdProperty);

        /// <summary>资源</summary>
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>资源名称</summary>
        [Label("资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<SetTime>.RegisterView(e => e.WipResourceName, p => p.WipResource.Name);
        /// <summary>
        /// Read-only and filled through WipResource.Name by its view registration. The controller's
        /// join on WipResource is used only for filtering.
        /// </summary>
        public string WipResourceName { get { return GetProperty(WipResourceNameProperty); } }

        /// <summary>设置类别</summary>      
        [Label("设置类别")]
        public static readonly Property<SetTimeType> SetTimeTypeProperty = P<SetTime>.Register(e => e.SetTimeType);
        public SetTimeType SetTimeType
        {
            get { return GetProperty(SetTimeTypeProperty); }
            set { SetProperty(SetTimeTypeProperty, value); }
        }

        /// <summary>适应环境</summary> 
        [Label("适应环境")]
        public static readonly Property<SetTimeEnvironment> SetEnvironmentProperty = P<SetTime>.Register(e => e.SetEnvironment);
        public SetTimeEnvironment SetEnvironment
        {
            get { return GetProperty(SetEnvironmentProperty); }
            set { SetProperty(SetEnvironmentProperty, value); }
        }

        /// <summary>前对象ID(Object设置ID+枚举值)</summary> 
        [Label("前对象ID")]
        public static readonly Property<double?> FrontObjectIdProperty = P<SetTime>.Register(e => e.FrontObjectId);
        /// <summary>
        /// A nullable number kept beside the FrontObject text. The [Required] attribute applies to
        /// FrontObject, not to this id.
        /// </summary>
        public double? FrontObjectId
        {
            get { return GetProperty(FrontObjectIdProperty); }
            set { SetProperty(FrontObjectIdProperty, value); }
        }

        /// <summary>前对象</summary> 
        [Label("前对象")]
        [Required]
        public static readonly Property<string> FrontObjectProperty = P<SetTime>.Register(e => e.FrontObject);
        /// <summary>
        /// SetTimeRule treats the literal text "NULL" here as empty and checks it together with
        /// BehindObject for the "*", "!" and "=" markers.
        /// </summary>
        public string FrontObject
        {
            get { return GetProperty(FrontObjectProperty); }
            set { SetProperty(FrontObjectProperty, value); }
        }

        /// <summary>后对象ID(Object设置ID+枚举值)</summary> 
        [Label("后对象ID")]
        public static readonly Property<double?> BehindObjectIdProperty = P<SetTime>.Register(e => e.BehindObjectId);
        public double? BehindObjectId
        {
            get { return GetProperty(BehindObjectIdProperty); }
            set { SetProperty(BehindObjectIdProperty, value); }
        }

        /// <summary>后对象</summary> 
        [Label("后对象")]
        [Required]
        public static readonly Property<string> BehindObjectProperty = P<SetTime>.Register(e => e.BehindObject);
        /// <summary>
        /// Checked together with FrontObject. Both being "NULL" is rejected, and two different
        /// markers are rejected, e.g. "*" with "=".
        /// </summary>
        public string BehindObject
        {
            get { return GetProperty(BehindObjectProperty); }
            set { SetProperty(BehindObjectProperty, value); }
        }

        /// <summary>设置时间(分钟)</summary> 
        [Label("设置时间(分钟)")]
        public static readonly Property<decimal> DurationProperty = P<SetTime>.Register(e => e.Duration);
        /// <summary>
        /// Minutes held as a decimal, so fractional values such as 1.5 are kept. GetAllTimeSet
        /// copies it unchanged.
        /// </summary>
        public decimal Duration
        {
            get { return GetProperty(DurationProperty); }
            set { SetProperty(DurationProperty, value); }
        }

        /// <summary>是否有效</summary>
        [Label("是否有效")]
        public static readonly Property<bool> IsEffectiveProperty = P<SetTime>.Register(e => e.IsEffective);
        /// <summary>
        /// GetAllTimeSet returns only rows where this is true, while GetDatas does not filter on
        /// it.
        /// </summary>
        public bool IsEffective
        {
            get { return GetProperty(IsEffectiveProperty); }
            set { SetProperty(IsEffectiveProperty, value); }
        }
        #endregion
    }
}
