/*
 * Maps BasicAuth to table BASIC_AUTH, then excludes Password, IsError and Tips from it. The
 * exclusions come after MapAllProperties, so they narrow the blanket mapping for just those three.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZENNOTIA.BaseData.BasicAuth
{
    /// <summary>
    /// EntityConfig : BasicAuthConfig
    /// </summary>
    internal class BasicAuthConfig : EntityConfig<BasicAuth>
    {
        protected override void ConfigMeta()
        {
            //Table： BASIC_AUTH
            Meta.MapTable("BASIC_AUTH").
                MapAllProperties();
            //密码不映射到数据库
            Meta.Property(BasicAuth.PasswordProperty).DontMapColumn();
            //是否异常不通过数据库维护
            Meta.Property(BasicAuth.IsErrorProperty).DontMapColumn();
            //提示信息 不通过数据库维护
            Meta.Property(BasicAuth.TipsProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
