using System;

namespace CYVIVO.Elec.MES.Wip.AgeingManages
{
    /// <summary>
    /// 设备参数信息。用于描述设备参数的键值对，key=Name，value=Content
    /// </summary>	
    [Serializable]
    public class EquipParameterInfo
    {
        /// <summary>
        /// 参数名称。
        /// 通过DALConstValue.ParmName可以取得对应的设备参数的配置项。
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public string Content { get; set; }
    }
}
