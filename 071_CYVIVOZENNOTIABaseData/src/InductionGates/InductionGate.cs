/*
 * Defines gate master data as an entity with a code, a name and a type, and a config class that
 * maps it to the INDUCTION_GATE table. Each value is a static Property registered through
 * P<InductionGate>.Register. The matching instance accessor reads and writes through GetProperty
 * and SetProperty with that same key, so each field and its accessor must stay paired.
 */
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.InductionGates
{
    /// <summary>
    /// 感应门基础数据
    /// </summary>
    [Serializable, RootEntity, CriteriaQuery, Label("感应门基础数据"), DisplayMember(nameof(GateCode))]

    public class InductionGate : DataEntity

    {
        /// <summary>
        /// The code is marked both NotDuplicate and Required, and the class-level DisplayMember
        /// points at this property through nameof.
        /// </summary>
        [Label("感应门编码"), NotDuplicate, Required]

        public static readonly Property<string> GateCodeProperty = P<InductionGate>.Register(e => e.GateCode);
        public string GateCode
        {
            get { return GetProperty(GateCodeProperty); }
            set { this.SetProperty(GateCodeProperty, value); }
        }

        [Label("感应门名称"), Required]
        public static readonly Property<string> GateNameProperty = P<InductionGate>.Register(e => e.GateName);
        public string GateName
        {
            get { return GetProperty(GateNameProperty); }
            set { this.SetProperty(GateNameProperty, value); }
        }

        [Label("感应门类型")]
        public static readonly Property<GateTypeEnum> GateTypeProperty = P<InductionGate>.Register(e => e.GateType);
        public GateTypeEnum GateType
        {
            get { return GetProperty(GateTypeProperty); }
            set { this.SetProperty(GateTypeProperty, value); }
        }
    }

    public class GateBaseConfig : EntityConfig<InductionGate>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to a column, and no indexes or
            // column lengths are set here.
            this.Meta.MapTable("INDUCTION_GATE")
                .MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
