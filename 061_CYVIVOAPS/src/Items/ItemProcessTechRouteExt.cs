/*
 * Adds a process route reference to Item through extension properties declared in this static
 * class, so Item itself needs no route members. The id is registered under the name
 * ProcessTechRouteId, and the entity under ProcessTechRoute, bound to that id. The four extension
 * methods read or write either form on an Item instance.
 */
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Items;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 制程路线
    /// </summary>
    [CompiledPropertyDeclarer]
    public static class ItemProcessTechRouteExt
    {
        /// <summary>
        /// 制程路线
        /// </summary>
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = CYVIVO.Domain.P<Item>.RegisterExtensionRefId<double>("ProcessTechRouteId", typeof(ItemProcessTechRouteExt), ReferenceType.Normal, true);
        /// <summary>
        /// 制程路线
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty =
                    P<Item>.RegisterExtensionRef("ProcessTechRoute", typeof(ItemProcessTechRouteExt), ProcessTechRouteIdProperty);


        /// <summary>
        /// 设置制程路线
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetProcessTechRouteId(this Item obj, double? value)
        {
            // Passing null clears the route id; the entity property is bound to this id property,
            // so it follows the same value.
            obj.SetRefNullableId(ProcessTechRouteIdProperty, value);
        }
        /// <summary>
        /// 制程路线
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double? GetProcessTechRouteId(this Item obj)
        {
            // The return type is nullable, so callers must handle an item with no route.
            return obj.GetRefNullableId(ProcessTechRouteIdProperty);
        }
        /// <summary>
        /// 设置制程路线
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param> 
        public static void SetProcessTechRoute(this Item obj, ProcessTechRoute value)
        {
            // Writes through ProcessTechRouteProperty, which is bound to
            // ProcessTechRouteIdProperty, so the id changes with it.
            obj.SetRefEntity(ProcessTechRouteProperty, value);
        }

        /// <summary>
        /// 制程路线
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ProcessTechRoute GetProcessTechRoute(this Item obj)
        {
            return obj.GetRefEntity(ProcessTechRouteProperty);   
        }
    }
}
