/*
 * Persisted smart-light master record with a required code and a required name, each stored as a
 * managed property. It is marked as a root entity available to criteria queries and is displayed
 * by AndonCode. Its table mapping comes from AndonBaseConfig.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.SmartLights
{
    /// <summary>
    /// 智能灯
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery] 
    [Label("智能灯基础数据")]
    [DisplayMember(nameof(AndonCode))]
    public class SmartLight : DataEntity
    {  
        /// <summary> 
        /// 智能灯编码
        /// </summary>
        [Label("智能灯编码"), Required]
        public static readonly Property<string> AndonCodeProperty = P<SmartLight>.Register(e => e.AndonCode);
        /// <summary>
        /// AndonCode is the DisplayMember, so it is the value shown for a SmartLight.
        /// </summary>
        public string AndonCode
        {
            get { return GetProperty(AndonCodeProperty); }
            set { SetProperty(AndonCodeProperty, value); }
        } 

        /// <summary> 
        /// 智能灯名称 
        /// </summary>
        [Label("智能灯名称"), Required]
        public static readonly Property<string> AndonNameProperty = P<SmartLight>.Register(e => e.AndonName);
        /// <summary>
        /// AndonName is also Required, so a record missing either value fails validation.
        /// </summary>
        public string AndonName
        {
            get { return GetProperty(AndonNameProperty); }
            set { SetProperty(AndonNameProperty, value); }
        } 
    }
}
