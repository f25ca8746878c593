/*
 * Hooks into the submitted-entity event for Item; the Invoke override has an empty body, so
 * submitting an item runs nothing further here.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CSRedis;
using Newtonsoft.Json;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 物料提交后
    /// </summary>
    [DisplayName("物料提交后事件")]
    [Description("物料提交后事件")]
    public class ItemOnSubmitted : OnSubmitted<Item>
    {
        protected override void Invoke(Item entity, EntitySubmittedEventArgs e)
        {

        }
    }
}
