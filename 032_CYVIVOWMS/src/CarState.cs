/*
 * Lists a vehicle's states from awaiting entry through entered, weighing, weighing done, awaiting
 * departure and departed, numbered 0 to 5 in that order, each with a display label.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ServiceModel;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Runtime.Serialization.Json;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Resources;



namespace CYVIVO.WMS
{
    public enum CarState
    {
        [Label("待进厂")]
        Treat=0,
        [Label("已进厂")]
        Entered=1,
        [Label("过磅中")]
        Weighing=2,
        [Label("过磅完成")]
        Finish=3,
        [Label("待离厂")]
        WeighingLeave=4,
        [Label("已离厂")]
        Departed = 5,
    }
}
