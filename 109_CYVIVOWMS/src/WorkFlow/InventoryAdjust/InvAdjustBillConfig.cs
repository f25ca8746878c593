/*
 * Category config for inventory-adjustment workflow definitions, holding one warehouse code as a
 * registered managed property. It serialises that code to JSON and builds a short display string
 * from it, and the controller deserialises a definition's config JSON into this type.
 */
using System;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;

namespace CYVIVO.WMS.WorkFlow.InventoryAdjust
{
    [Serializable]
    [RootEntity]
    [Label("库存调整工作流分类配置")]
    public class InvAdjustBillConfig : WorkFlowCategoryConfigBase
    {

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<InvAdjustBillConfig>.Register(e => e.WarehouseCode);
        public string WarehouseCode
        {
            get
            {
                return GetProperty(WarehouseCodeProperty);
            }
            set
            {
                SetProperty(WarehouseCodeProperty,value);
            }
        }
        public override string ToConfigJson()
        {
            // The anonymous object yields JSON with only a WarehouseCode key, e.g. code W01 gives
            // {"WarehouseCode":"W01"}, and a null code gives {"WarehouseCode":null}.
            var config = new {WarehouseCode };
            return Newtonsoft.Json.JsonConvert.SerializeObject(config);
        }

        public override string GetDisplayConfigStr()
        {
            var config= new StringBuilder();
            // String concatenation turns a null code into empty text, so the result is then
            // "仓库：;".
            config.Append("仓库：" + this.WarehouseCode+";");
            return config.ToString();
        }
    }
}
