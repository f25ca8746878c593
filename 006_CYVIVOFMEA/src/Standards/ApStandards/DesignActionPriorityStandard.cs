/*
 * Design-stage action priority standard row, which adds a length-limited Detectivity text to the
 * shared ActionPriorityStandard fields. Its config maps the entity to its own table with every
 * registered property. The managed property is registered first; the CLR wrapper reads and writes
 * through it, so values are stored by the framework rather than in a backing field.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;



namespace CYVIVO.FMEA.Standards.ApStandards
{
    [Serializable]
   [DisplayMember(nameof(DesignActionPriorityStandard.ApLevel))]
   [Label("行动优先级（AP）")]
    [RootEntity]
    public class DesignActionPriorityStandard : ActionPriorityStandard
    {
        ///<summary>
        /// 探测能力
        ///</summary>
        [Label("探测能力")]
        [MaxLength(200)]
        public static readonly Property<string> DetectivityProperty = P<DesignActionPriorityStandard>.Register(e => e.Detectivity);

        public string Detectivity
        {
            get { return GetProperty(DetectivityProperty); }
            set { SetProperty(DetectivityProperty, value); }
        }
    }

    /// <summary>
    /// The table name separates design rows from the process and MSR rows, which map the same base
    /// fields to other tables.
    /// </summary>
    class DesignActionPriorityStandardConfig : EntityConfig<DesignActionPriorityStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_DSN_AP_STD")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
