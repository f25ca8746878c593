/*
 * Records which custom permission type a user code holds. The controller looks a record up by user
 * code and type only after the shared authentication has succeeded. Password, Tips and IsError are
 * registered like the other properties, but the config keeps them out of the table. They therefore
 * carry values only while an object is held in memory and are not saved with the record.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.BasicAuth
{
    /// <summary>
    /// Entity : BasicAuth
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("客制权限管控")]
    public class BasicAuth : DataEntity
    {
        public BasicAuth()
        {

        }

        /// <summary>
        /// 用户编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("用户编码")]
        public static readonly Property<string> UserCodeProperty = P<BasicAuth>.Register(e => e.UserCode);

        /// <summary>
        /// 用户密码
        /// </summary>
        [Label("用户密码")]
        public static readonly Property<string> PasswordProperty = P<BasicAuth>.Register(e => e.Password);

        /// <summary>
        /// 权限类型
        /// </summary>
        [Label("权限类型")]
        public static readonly Property<BasicAuthTypeEnum?> BasicAuthTypeProperty = P<BasicAuth>.Register(e => e.BasicAuthType);

        /// <summary>
        /// 提示信息
        /// </summary>
        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<BasicAuth>.Register(e => e.Tips);

        /// <summary>
        /// 是否异常
        /// </summary>
        [Label("是否异常")]
        public static readonly Property<bool> IsErrorProperty = P<BasicAuth>.Register(e => e.IsError);

        /// <summary>
        /// Carries the Required and NotDuplicate attributes. The controller matches this code
        /// together with the permission type, never by code alone.
        /// </summary>
        public string UserCode
        {
            get { return GetProperty(UserCodeProperty); }
            set { SetProperty(UserCodeProperty, value); }
        }

        /// <summary>
        /// Excluded from the table by the config, so a value set here is not saved with the record.
        /// The controller authenticates with the password it receives as an argument, not with this
        /// property.
        /// </summary>
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }

        /// <summary>
        /// 权限类型
        /// </summary>
        public BasicAuthTypeEnum? BasicAuthType
        {
            // Nullable, so a record can exist without a type. The controller compares this with a
            // non-null type, so such a record never satisfies its lookup.
            get { return GetProperty(BasicAuthTypeProperty); }
            set { SetProperty(BasicAuthTypeProperty, value); }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        /// <summary>
        /// 是否异常
        /// </summary>
        public bool IsError
        {
            // Not stored in the table, like Tips and Password; as a bool it defaults to false.
            get { return GetProperty(IsErrorProperty); }
            set { SetProperty(IsErrorProperty, value); }
        }
    }
}
