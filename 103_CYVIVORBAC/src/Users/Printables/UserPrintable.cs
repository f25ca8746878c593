/*
 * Turns QRLoginInfo records into print data for user QR codes. GetPropertys adds a "QRCode" field
 * name for QRLoginInfo. ConverterData appends the matching encoded value after the base output,
 * terminated by Separator. GetSimpleDatas supplies four sample records for template preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Users.Printables
{
    /// <summary>
    /// 用户信息打印
    /// </summary>
    [Serializable]
    [DisplayName("用户信息打印")]
    public class UserPrintable : BillPrintable<QRLoginInfo>
    {


        /// <summary>
        /// The extra name is added only when the requested type is exactly QRLoginInfo. For any
        /// other type, including null, the base list is returned unchanged.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> baseList = base.GetPropertys(type).ToList();
            if (type == typeof(QRLoginInfo))
            {
                baseList.Add("QRCode");
            }
            return baseList;
        }
        /// <summary>
        /// The base conversion runs first. The QR payload is appended only for QRLoginInfo data, so
        /// the field order matches GetPropertys.
        /// </summary>
        public override string ConverterData(object data)
        {
            var basestr = base.ConverterData(data);
            if (data is QRLoginInfo)
            {
                var logininfo = data as QRLoginInfo;
                if (logininfo != null)
                {
                    // Only these five login fields go into the payload. They are serialised as
                    // JSON, UTF-8 encoded and then Base64 encoded.
                    var userString = new
                    {
                        UserName = logininfo.UserName,
                        Password = logininfo.Password,
                        LPassword = logininfo.LPassword,
                        EmployeeName = logininfo.EmployeeName,
                        LoginType = logininfo.LoginType
                    };
                    var strTemp = Convert.ToBase64String(Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(userString)));
                    var strTempSource = "abcdefghijklmnopqrstuvwABCDEFGHIJKLMNOPQRSTUVW";
                    // With a fixed seed of 52, Random yields the same sequence on every call. The
                    // same letters are therefore inserted at the same positions each time.
                    var radom = new Random(52);
                    var s = radom.Next(1, 52);
                    // Each insert lands at an offset into the already lengthened string. After the
                    // first insert at 0, the insert at 5 counts the earlier added letter too.
                    strTemp = strTemp.Insert(0, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(5, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(10, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(15, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(20, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(25, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(30, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(35, strTempSource.Substring(s - 1, 1));

                    s = radom.Next(1, 52);
                    strTemp = strTemp.Insert(40, strTempSource.Substring(s - 1, 1));
                    // The "Qrcode" prefix is added after all nine inserts, so it does not shift
                    // their offsets.
                    strTemp = "Qrcode" + strTemp;
                    basestr += strTemp + Separator;
                }
            }
            return basestr;
        }

        /// <summary>
        /// The four samples differ only in EmployeeName, so a preview shows distinct rows with
        /// identical login data.
        /// </summary>
        public override IEnumerable<object> GetSimpleDatas()
        {
            QRLoginInfo entity1 = new QRLoginInfo { UserName = "CYVIVO001", EmployeeName = "测试1", Password = "123456", LPassword = "", LoginType = "Native" };
            QRLoginInfo entity2 = new QRLoginInfo { UserName = "CYVIVO001", EmployeeName = "测试2", Password = "123456", LPassword = "", LoginType = "Native" };
            QRLoginInfo entity3 = new QRLoginInfo { UserName = "CYVIVO001", EmployeeName = "测试3", Password = "123456", LPassword = "", LoginType = "Native" };
            QRLoginInfo entity4 = new QRLoginInfo { UserName = "CYVIVO001", EmployeeName = "测试4", Password = "123456", LPassword = "", LoginType = "Native" };
            return new List<QRLoginInfo> { entity1, entity2, entity3, entity4 };
        }
    }
}
