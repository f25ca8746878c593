/*
 * Check-bit placement settings, an InsertType and a 1-based Position, that are loaded from and
 * written back to a small JSON text.
 */
namespace CYVIVO.Common.CheckAlgorithms.Configs
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.JDynamics;
    using CYVIVO.Logging;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;

    [Serializable]
    [RootEntity]
    public class CheckAlgorithmConfig : CheckAlgorithmConfigBase
    {
        [Label("插入类型")]
        public static readonly Property<InsertType> InsertTypeProperty = P<CheckAlgorithmConfig>.Register(e => e.InsertType);
        public InsertType InsertType
        {
            get { return GetProperty(InsertTypeProperty); }
            set { SetProperty(InsertTypeProperty, value); }
        }

        [Label("插入位置")]
        public static readonly Property<int> PositionProperty = P<CheckAlgorithmConfig>.Register(e => e.Position);
        public int Position
        {
            get { return GetProperty(PositionProperty); }
            set { SetProperty(PositionProperty, value); }
        }

        public CheckAlgorithmConfig()
        {
            // A Position still at 0 after construction is set to 1, the first place.
            if (this.Position == 0)
            {
                this.Position = 1;
            }
        }

        public override void Initialize(string value)
        {
            // Blank input keeps the current values.
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            try
            {
                dynamic config = new JDynamic(value);
                // InsertType is read as a number and cast to the enum; if reading Position then
                // fails, InsertType has already been assigned, and the error is only logged as a
                // warning, not thrown.
                this.InsertType = (InsertType)config.InsertType;
                this.Position = config.Position;
            }
            catch (System.Exception ex)
            {
                LogManager.Logger.Warn("编码规则校验码算法配置初始化警告。", ex);
            }
        }

        public override string ToString()
        {
            // Writes the same keys that Initialize reads, with InsertType as its integer value,
            // e.g. {"InsertType":1,"Position":3}.
            return string.Format("{{\"InsertType\":{0},\"Position\":{1}}}", (int)this.InsertType, this.Position);
        }
    }

}
