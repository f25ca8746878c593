/*
 * Defines the cost center root entity. Five values (code, name, ERP key, type and disabled state)
 * are registered as static Property descriptors. Each CLR property reads and writes through
 * GetProperty/SetProperty with its descriptor and keeps no backing field of its own.
 * CostCenterConfig maps the entity to the COST_CEN table with all properties and enables phantoms.
 * CostCenterType lists the six cost center categories with display labels.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.CostCenters
{
    /// <summary>
    /// 成本中心
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Name")]
    [CYVIVO.ObjectModel.Label("成本中心")]
    public class CostCenter : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty =
            P<CostCenter>.Register(e => e.Code);
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CostCenter>.Register(e => e.Name);
        /// <summary>
        /// 内码
        /// </summary>
        [Label("内码")]
        public static readonly Property<string> ErpKeyProperty = P<CostCenter>.Register(e => e.ErpKey);
        /// <summary>
        /// 类型
        /// </summary>
        [Label("属性")]
        public static readonly Property<CostCenterType> TypeProperty = P<CostCenter>.Register(e => e.Type);
        /// <summary>
        /// 是否禁用
        /// </summary>
        [Label("禁用状态")]
        public static readonly Property<State> StateProperty = P<CostCenter>.Register(e => e.State);

        /// <summary>
        /// Among the five properties, only Code carries Required and NotDuplicate, so it is the one
        /// value declared mandatory and unique across cost centers.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty,value); }
        }

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty,value); }
        }

        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty,value); }
        }

        public CostCenterType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty,value); }
        }

        /// <summary>
        /// State reuses the shared State enum from the referenced namespaces and is not defined
        /// alongside CostCenterType.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty,value); }
        }
    }

    internal class CostCenterConfig : EntityConfig<CostCenter>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained onto the table mapping, so no property is named
            // individually in this config.
            Meta.MapTable("COST_CEN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Members have explicit numbers 0 to 5. Changing a number changes which member an existing
    /// numeric value converts to, so add new members with new numbers.
    /// </summary>
    public enum CostCenterType
    {
        [CYVIVO.ObjectModel.Label("采购")]
        Purchase = 0,
        [CYVIVO.ObjectModel.Label("销售")]
        Sale = 1,
        [CYVIVO.ObjectModel.Label("研发")]
        RAndD = 2,
        [CYVIVO.ObjectModel.Label("管理")]
        Manage = 3,
        [CYVIVO.ObjectModel.Label("基本生产")]
        BasicProduction = 4,
        [CYVIVO.ObjectModel.Label("辅助生产")]
        AssistProduction=5,
    }
}
