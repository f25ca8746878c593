using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 内置对象：系统预置、非用户创建的实体（如内置角色、内置的用户角色关系）。
    /// </summary>
    public interface IInternalEntity
    {
        /// <summary>
        /// 是否内置对象。
        /// </summary>
        bool IsInternal { get; set; }
    }
}

namespace System
{
    /// <summary>
    /// 异常的扩展方法
    /// </summary>
    public static class MiscExceptionExtension
    {
        /// <summary>
        /// 异常的原因信息：取最内层（引发异常的根源）异常的消息。
        /// </summary>
        public static string GetExceptionMessage(this Exception exception)
        {
            if (exception == null) return string.Empty;
            return exception.GetBaseException().Message;
        }
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 按主键取实体的扩展方法（id.GetById&lt;T&gt;()）
    /// </summary>
    public static class MiscIdExtension
    {
        /// <summary>
        /// 按主键取实体；没有该实体时返回 null。
        /// </summary>
        public static T GetById<T>(this double id, EagerLoadOptions eagerLoad = null) where T : Entity
        {
            return RepositoryFactory.GetById<T>(id, eagerLoad);
        }

        /// <summary>
        /// 按主键取实体；主键为空或没有该实体时返回 null。
        /// </summary>
        public static T GetById<T>(this double? id, EagerLoadOptions eagerLoad = null) where T : Entity
        {
            return id.HasValue ? RepositoryFactory.GetById<T>(id.Value, eagerLoad) : null;
        }
    }
}

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// JSON 字符串的扩展方法（json.ToJsonObjectCore&lt;T&gt;()，同 JsonHelper.ToJsonObjectCore）
    /// </summary>
    public static class MiscJsonStringExtension
    {
        /// <summary>
        /// JSON 反序列化为 <typeparamref name="T"/>；空串或空白时为 default。
        /// </summary>
        public static T ToJsonObjectCore<T>(this string json)
        {
            return JsonHelper.ToJsonObjectCore<T>(json);
        }
    }
}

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

namespace CYVIVO.Core.Images
{
    /// <summary>
    /// 图片数据的扩展方法
    /// </summary>
    public static class MiscImageExtension
    {
        /// <summary>
        /// 图片内容的 Base64 字符串；没有图片时为空串。
        /// </summary>
        public static string ImageBase64String(this byte[] image)
        {
            if (image == null || image.Length == 0) return string.Empty;
            return Convert.ToBase64String(image);
        }
    }
}
