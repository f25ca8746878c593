/*
 * Describes a check-code algorithm as a root entity with three strings: Name, DllName and
 * AlgorithmClass. Each CLR property only forwards to its registered static Property field through
 * GetProperty and SetProperty, so those fields hold the values the framework tracks. NumberRule
 * refers to this entity by id, and NumberCheckConfig maps it to storage.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    /// 校验码
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Name")]
    [Label("校验码")]
    public class NumberCheck : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<NumberCheck>.Register(e => e.Name);

        /// <summary>
        /// DLL名称
        /// </summary>
        [Label("Dll名称")]
        public static readonly Property<string> DllNameProperty = P<NumberCheck>.Register(e => e.DllName);
        /// <summary>
        /// 算法类名称
        /// </summary>
        [Label("算法类名")]
        [MaxLength(200)]
        public static readonly Property<string> AlgorithmClassProperty = P<NumberCheck>.Register(e => e.AlgorithmClass);

        /// <summary>
        /// 构造器
        /// </summary>
        public NumberCheck()
        {

        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// DLL名称
        /// </summary>
        public string DllName
        {
            get { return GetProperty(DllNameProperty); }
            set { SetProperty(DllNameProperty, value); }
        }

        /// <summary>
        /// 算法类名称
        /// </summary>
        public string AlgorithmClass
        {
            // AlgorithmClass is capped at 200 characters twice, by MaxLength on the property and
            // by the column length in NumberCheckConfig, so both limits should be changed
            // together.
            get { return GetProperty(AlgorithmClassProperty); }
            set { SetProperty(AlgorithmClassProperty, value); }
        }
        
    }
}
