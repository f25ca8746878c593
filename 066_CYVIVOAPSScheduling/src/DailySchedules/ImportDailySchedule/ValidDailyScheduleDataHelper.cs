/*
 * Checks imported codes against the system and caches the Ids of the codes that pass. Each method
 * takes its cache by ref, creates it if null, and queries only for codes not already cached, so a
 * repeated valid code costs one lookup. Codes that fail are not cached and are looked up again on
 * every row. A cached code returns valid with an empty message.
 */
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Services;

namespace CYVIVO.APS.Scheduling.DailySchedules.ImportDailySchedule
{
    using System.Collections.Generic;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.Resources.WipResources;

    public static class ValidDailyScheduleDataHelper
    {
        public static bool ValidProcessTechOrder(ref Dictionary<string, double> proTechOrderDic,string context, out string messageTip)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (proTechOrderDic == null)
            {
                proTechOrderDic = new Dictionary<string, double>();
            }
            if (!proTechOrderDic.ContainsKey(context))
            {
                var orderController = AppRuntime.Service.Resolve<ProcessTechOrderController>();
                var order = orderController.GetProTechOrderFromCode(context);
                if (order != null)
                {
                    // Released, PartRelease and Completed orders are accepted and cached. Any
                    // other state fails with the order code in the message.
                    if (order.OrderState == ProcessTechOrderState.Released || order.OrderState == ProcessTechOrderState.PartRelease
                        ||order.OrderState==ProcessTechOrderState.Completed)
                    {
                        proTechOrderDic.Add(context, order.Id);
                    }
                    else
                    {
                        messageTip = StringExtension.L10nFormat("制程工艺单[{0}]的状态必须是已下达或者部分下达", context);
                        isValid = false;
                    }
                }
                else
                {
                    // An unknown code gets a generic not-found message without the code itself.
                    messageTip = StringExtension.L10N("不存在于系统");
                    isValid = false;
                }
            }
                
            return isValid;
        }


        public static bool ValidResource(ref Dictionary<string, double> resourceDic, string context, out string messageTip)
        {
            var isValid = true;
            messageTip = string.Empty;
            if (resourceDic == null)
            {
                resourceDic = new Dictionary<string, double>();
            }

            if (!resourceDic.ContainsKey(context))
            {
                //资源信息
                var rescController = AppRuntime.Service.Resolve<WipResourceController>();
                var resource = rescController.GetScheResourceByResCode(context);
                if (resource != null)
                {
                    // Only enabled resources are cached. A disabled one fails with its code in the
                    // message.
                    if (resource.ResourceState == ResourceState.Enable)
                    {
                        resourceDic.Add(context, resource.Id);
                    }
                    else
                    {
                        messageTip = StringExtension.L10nFormat("[{0}]生产资源未启用", context);
                        isValid = false;
                    }
                }
                else
                {
                    messageTip = StringExtension.L10N("不存在于系统");
                    isValid = false;
                }
            }
            return isValid;
        }
    }
}
