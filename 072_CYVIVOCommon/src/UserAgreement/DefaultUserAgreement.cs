/*
 * An IUserAgreement without an agreement: the download gives an empty string and the enabled
 * lookup gives null.
 */
namespace CYVIVO.Common.UserAgreement
{
    public class DefaultUserAgreement : IUserAgreement
    {
        public string DownLoadUserAgreement()
        {
            return "";
        }

        public object GetEnableUserAgreement()
        {
            return null;
        }
    }
}
