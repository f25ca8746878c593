/*
 * Validation exception for production tasks that have no usable production resource; it carries
 * the affected tasks in LstTask next to a default message listing possible causes.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations{
    [Serializable]
    public class NoneResToSetException:ValidationException
    {
        public List<ProductionTask> LstTask { get; set; }
        public NoneResToSetException(List<ProductionTask> lstTask,string msg = "该任务计划没有可用的生产资源,可能原因有：\r\n 1.没有设置的工艺定额 \r\n 2.您没有相应的生产资源管理权限！")
            : base(msg)
        {
            LstTask = lstTask;
        }
    }
}
