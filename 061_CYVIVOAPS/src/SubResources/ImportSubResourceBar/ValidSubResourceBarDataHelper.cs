/*
 * Validates sub-resource codes for the barcode import and caches code-to-Id pairs in a dictionary
 * passed by ref. The dictionary is created when null. A cached code passes without a query, a
 * found code is added, and an unknown code gets the not-found message and is not cached, so it is
 * queried again on later rows.
 */
using System.Collections.Generic;

namespace CYVIVO.APS.SubResources.ImportSubResourceBar
{
    /// <summary>
    /// 副资源数据验证帮助类
    /// </summary>
    public class ValidSubResourceBarDataHelper
    {
        /// <summary>
        /// Protected constructor; the method is static and called on the type.
        /// </summary>
        protected ValidSubResourceBarDataHelper()
        { }

        /// <summary>
        /// 副资源编码验证
        /// </summary>
        /// <param name="subResourceDic">副资源编码的Dictionary</param>
        /// <param name="context">编码</param>
        /// <param name="messageTip">提示信息</param>
        /// <returns>验证结果</returns>
        public static bool ValidSubResource(ref Dictionary<string, double> subResourceDic, string context, out string messageTip)
        {
            bool isSuccess = true;
            messageTip = string.Empty;//预设未出错字串
            if (subResourceDic == null)
            {
                //定义查询副资源编码对应Id的Dictionary
                subResourceDic = new Dictionary<string, double>();
            }
            //检查输入的数据是否在Dictionary中存在，如果不存在就查询数据库，如果存在就跳过该项验证
            if (!subResourceDic.ContainsKey(context))
            {
                var subResource = AppRuntime.Service.Resolve<SubResourceController>().GetSubResourceByCode(context);
                if (subResource != null)
                {
                    // Cached Id is what the handler's GetSubResourceId returns for this code.
                    subResourceDic.Add(context, subResource.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }
    }
}
