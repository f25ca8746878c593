using System.Collections;

namespace CYVIVO.Wpf.Security
{
    /// <summary>
    /// 当前用户在客户端的身份服务：可用的菜单、收藏的菜单、找回与修改密码（权限模块实现并登记它）
    /// </summary>
    public interface IIdentityService
    {
        /// <summary>当前用户可用的菜单</summary>
        IList GetMenu();

        /// <summary>当前用户收藏的菜单</summary>
        IList GetFavorityList();

        /// <summary>收藏模块的菜单</summary>
        void AddFavority(string moduleKey);

        /// <summary>取消收藏模块的菜单</summary>
        void RemoveFavority(string moduleKey);

        /// <summary>找回密码</summary>
        void RetrievePwd();

        /// <summary>修改用户的密码</summary>
        void ChangePwd(double id);
    }
}
