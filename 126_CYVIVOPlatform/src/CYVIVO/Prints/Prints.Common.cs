using System;

namespace CYVIVO.Prints
{
    /// <summary>
    /// 打印模板（打印服务按模板 Id 取得的模板实体）
    /// </summary>
    public interface IPrintTemplate
    {
    }

    /// <summary>
    /// 打印服务（由通用模块的打印控制器实现并登记为单例）
    /// </summary>
    public interface IPrintsSerivce
    {
    }
}
