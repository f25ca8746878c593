using System;
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.MES.WipResources.Models
{
    /// <summary>
    /// 生产资源信息
    /// </summary>
    [Serializable]
    public class WipResourceInfoDto
    {

        /// <summary>
        /// 资源编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public string WorkShopName { get; set; }

        /// <summary>
        /// 状态名称
        /// </summary>
        public string ResourceState { get; set; }

    }


    /// <summary>
    /// PageResult
    /// </summary>
    [Serializable]
    public class WipResourceInfoPageResult
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 实体集合
        /// </summary>
        public List<WipResourceInfoDto> Data { get; set; }

        /// <summary>
        /// Construction 构造函数
        /// </summary>
        public WipResourceInfoPageResult()
        {
            // Data starts as an empty list, so an empty page serializes as an empty collection and
            // never as null.
            Data = new List<WipResourceInfoDto>() { };
        }
    }

}
