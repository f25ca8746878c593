/*
 * Static validators that check one imported cell against the store and cache the found Id under
 * the cell text, so a repeated code is looked up once; one method handles items by code, the other
 * process tech routes.
 */
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Items;
using System.Collections.Generic;

namespace CYVIVO.APS.Items.ImportItemPlanEx
{
    public class ValidItemPlanExDataHelper
    {
         /// <summary>
         /// The protected constructor keeps outside code from creating instances; callers use the
         /// static members.
         /// </summary>
         protected ValidItemPlanExDataHelper()
         {
         }

         public static bool ValidItem(ref Dictionary<string,double> itemCodeDic, string context, out string messageTip)
         {
             bool successful = true;
             messageTip = string.Empty;
             if (itemCodeDic == null)
             {
                 itemCodeDic = new Dictionary<string, double>();
             }
             // Only uncached text is looked up; text that fails is not cached, so every later row
             // with the same unknown code queries and fails again.
             if (!itemCodeDic.ContainsKey(context))
             {
                 var item = AppRuntime.Service.Resolve<ItemController>().GetItemFromCode(context);
                 if (item != null)
                 {
                     itemCodeDic.Add(context, item.Id);
                 }
                 else
                 {
                     messageTip = "不存在于系统".L10N();
                     successful = false;
                 }
             }
             return successful;
         }

         public static bool ValidProTechRoute(ref Dictionary<string, double> proTechRouteDic, string context, out string messageTip)
         {
             bool successful = true;
             messageTip = string.Empty;
             if (proTechRouteDic == null)
             {
                 proTechRouteDic = new Dictionary<string, double>();
             }
             if (!proTechRouteDic.ContainsKey(context))
             {
                 // The raw cell text is the lookup key, and a found route's Id is cached under
                 // that same text.
                 var proTechRoute = AppRuntime.Service.Resolve<TechRouteController>().GetTechRoute(context);
                 if (proTechRoute != null)
                 {
                     proTechRouteDic.Add(context, proTechRoute.Id);
                 }
                 else
                 {
                     messageTip = "不存在于系统".L10N();
                     successful = false;
                 }
             }
             return successful;
         }
    }
}
