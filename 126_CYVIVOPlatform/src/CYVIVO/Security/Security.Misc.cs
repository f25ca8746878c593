using System;

namespace CYVIVO.Security
{
    /// <summary>
    /// 按实体类型找出其所属模块的键（权限按模块判断时使用，由权限模块实现并登记）
    /// </summary>
    public interface IFindModule
    {
        /// <summary>
        /// 实体类型所属模块的键；不属于任何模块时为空串。
        /// </summary>
        string FindModuleKey(Type entityType);
    }

    /// <summary>
    /// 找回密码的提供者（由权限模块实现并登记）：列出可用的推送方式，校验账号并发送新密码。
    /// </summary>
    public interface IRetrievePasswordProvider
    {
        /// <summary>
        /// 推送方式需要用户补充填写的信息
        /// </summary>
        CYVIVO.Domain.ViewModel GetAddition(object pushPlug);

        /// <summary>
        /// 可用的推送方式（名称到推送方式）
        /// </summary>
        System.Collections.Generic.Dictionary<string, object> GetPushPlugs();

        /// <summary>
        /// 发送新密码，返回提示信息
        /// </summary>
        string SendPwd(string account, CYVIVO.Domain.ViewModel addition, object pushPlug);

        /// <summary>
        /// 校验账号与补充信息
        /// </summary>
        void Validate(string account, object pushPlug, CYVIVO.Domain.ViewModel addition);
    }
}

namespace CYVIVO.Security
{
    /// <summary>
    /// 库存组织编码服务（由权限模块的库存组织控制器实现并登记）
    /// </summary>
    public interface IInvOrgCodeService
    {
        /// <summary>
        /// 全部库存组织的编码
        /// </summary>
        System.Collections.Generic.List<int> GetAllInvOrgCode();
    }
}
