using System;

namespace CYVIVO.EMS.Repairs.ApiModels
{
    /// <summary>
    /// One value and name pair of a linked document type, for the app to choose from.
    /// </summary>
    [Serializable]
    public class LinkTableTypeInfo
    {
        /// <summary>
        /// 类型值
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string Name { get; set; }
    }
}
