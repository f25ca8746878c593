using System.Runtime.CompilerServices;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Domain;

namespace CYVIVO.WorkFlow.Base.Common
{
    /// <summary>
    /// 实体数据提供者
    /// </summary>
    public interface IActivityEntityProvider
    {
        /// <summary>
        /// 取得单据实体类(标准单据可以缺省，不实现接口，用通用的Activity ...)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        Entity GetActivityEntity(GetActivityEntityInput input);
    }
}
