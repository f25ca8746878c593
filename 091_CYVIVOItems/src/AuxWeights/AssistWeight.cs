/*
 * Root entity for an assist weight record, holding a code, a name, a unit, a standard weight, an
 * assist type and a process. Every value lives in a registered managed property. The CLR
 * properties only forward to GetProperty/SetProperty or, for references, to GetRefId/GetRefEntity.
 * AssistWeightController filters these records by AssistType, ProcessId, Name and Code.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Processs;
using CYVIVO.Items.AssistWeights;

namespace CYVIVO.Items.AuxWeights
{
    /// <summary>
    /// 实体类--辅材重量配置
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("辅材重量配置")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class AssistWeight : DataEntity
    {

        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty =
            P<AssistWeight>.Register(e => e.Code);
        /// <summary>
        /// 编码 
        /// </summary>
        public String Code
        {
            get { return GetProperty( CodeProperty ); }
            set { SetProperty( CodeProperty, value) ;  }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty =
            P<AssistWeight>.Register(e => e.Name);
        /// <summary>
        /// 名称 
        /// </summary>
        public String Name
        {
            get { return GetProperty( NameProperty ); }
            set { SetProperty( NameProperty, value) ;  }
        }

        /// <summary>
        ///  单位 Property
        /// </summary>
        [Label("单位")]
        [Required]
        public static readonly IRefIdProperty UnitIdProperty = P<AssistWeight>.RegisterRefId(e => e.UnitId);
        /// <summary>
        /// Registered against UnitIdProperty, so UnitId and Unit describe the same reference. Only
        /// the id property carries the Required attribute.
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<AssistWeight>.RegisterRef(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 单位
        /// </summary>
        public Double UnitId
        {
            // The id is a Double, matching the double ids that the controller queries compare
            // against.
            get { return GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        ///  标准重量 Property
        /// </summary>
        [Label("标准重量")]
        [Required]
        public static readonly Property<Decimal> WeightProperty =
            P<AssistWeight>.Register(e => e.Weight);
        /// <summary>
        /// 标准重量 
        /// </summary>
        public Decimal Weight
        {
            // Weight is a Decimal and Required, unlike AssistType and Process, which declare no
            // Required attribute here.
            get { return GetProperty( WeightProperty ); }
            set { SetProperty( WeightProperty, value) ;  }
        }

        /// <summary>
        ///  辅材大类 Property
        /// </summary>
        [Label("辅材大类")]
        public static readonly Property<AssistType> AssistTypeProperty =
            P<AssistWeight>.Register(e => e.AssistType);
        /// <summary>
        /// 辅材大类 
        /// </summary>
        public AssistType AssistType
        {
            // GetAssistWeights and GetAssistPartitionWeights filter on this value together with
            // ProcessId.
            get { return GetProperty( AssistTypeProperty ); }
            set { SetProperty( AssistTypeProperty, value) ;  }
        }

        /// <summary>
        ///  工序 Property
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<AssistWeight>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// Same id/entity pairing as Unit. GetAssistWeight matches on ProcessId plus Code and keeps
        /// only the first hit, so records sharing that pair cannot be told apart there.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<AssistWeight>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Double ProcessId
        {
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }



    }

}
