/*
 * Base for entities that are declared with managed properties but have no table mapping.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 视图模型：用托管属性声明、但不映射到数据表的实体（界面、接口与查询结果的数据载体）。
    /// 主键可以是任意值（如字符串）。
    /// </summary>
    [Serializable]
    public abstract class ViewModel : Entity
    {
        protected ViewModel()
        {
        }
    }
}
