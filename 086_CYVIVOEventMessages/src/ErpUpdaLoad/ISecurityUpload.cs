using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad
{
    /// <summary>
    /// 防伪系统上传接口
    /// </summary>
    public interface ISecurityUpload
    {
        /// <summary>
        /// 向防伪系统添加条码（防伪信息），返回上传的数据
        /// </summary>
        List<T> AddSecutity<T>(List<T> datas);
    }
}
