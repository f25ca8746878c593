using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    ///  发送配方给设备信息实体类
    /// </summary>
    [Serializable]
    public class RecipeDistributeData
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string AssetsCode { get; set; }

        /// <summary>
        /// 配方集合
        /// </summary>
        public List<MiItem> Mi { get; set; } = new List<MiItem>();
    }
}
