/*
 * Builds histogram bins from a list of decimal samples when GetDrawData runs. Calculate takes the
 * decimal precision and the group count from the public Digits and GroupNum, or derives them when
 * they are null. It then splits Min..Max into equal-width bins, counts the samples in each bin
 * into Datas, and stores the mean in Avg. A derived precision is written back to Digits so later
 * calls reuse it, while a derived group count stays private.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.ControlChart.Extension;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MSA.ControlCharts.Histogram
{
    [Serializable]
    public class HistogramCharts : SpcChartBase
    {
        /// <summary>
        /// 根据最小值计算小数位数,默认2位
        /// </summary>
        private int _Digits
        {
            get;
            set;
        } = 2;

        /// <summary>
        /// 小数位数
        /// </summary>
        public int? Digits
        {
            get;
            set;
        }

        /// <summary>
        /// 组数
        /// </summary>
        private int _GroupNum
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// 组数
        /// </summary>
        public int? GroupNum
        {
            get;
            set;
        }

        /// <summary>
        /// 源数据
        /// </summary>
        public List<decimal> SourceDatas
        {
            get;
            set;
        } = null;

        /// <summary>
        /// 数据集
        /// </summary>
        public List<HistogramData> Datas
        {
            get;
            set;
        } = null;

        /// <summary>
        /// 平均值
        /// </summary>
        public decimal Avg
        {
            get;
            set;
        }

        public decimal RefValue
        {
            get;
            set;
        }

        /// <summary>
        /// 获取绘图显示数据
        /// </summary>
        public override void GetDrawData()
        {
            Calculate();
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        private void Calculate()
        {
            // With no samples it returns before touching Datas or Avg, so results of an earlier
            // run stay in place.
            if (SourceDatas.IsNullOrEmpty()) return;

            Datas = new List<HistogramData>();

            //判断小数位数
            if (Digits != null)
            {
                _Digits = Digits.Value;
            }
            else
            {
                List<decimal> values = new List<decimal>();
                values.AddRange(SourceDatas);

                _Digits = ChartDataBase.GetMaxDigits(values.Select(d => d.ToObject()).ToList());
                // Written back so the later Digits.Value reads are non-null whichever branch ran.
                Digits = _Digits;
            }

            //计算最大值，最小值，及范围
            var Max = SourceDatas.Max();
            var Min = SourceDatas.Min();
            var Span = Max - Min;

            //计算分组组数
            if (GroupNum != null)
            {
                _GroupNum = GroupNum.Value;
            }
            else
            {
                // Sturges' rule, ceil(1 + log2 n) computed with natural logs; e.g. 100 samples
                // give ceil(1 + 6.64) = 8 groups and 5 samples give ceil(3.32) = 4.
                var dataQty = SourceDatas.Count;
                var log_2_Data = Math.Log(dataQty);
                var log_2_2 = Math.Log((double)2);
                var tempValue = Math.Ceiling(1 + log_2_Data / log_2_2);
                _GroupNum = (int)tempValue;
            }
            bool needIncrease = false;
            // Only a supplied GroupNum can exceed the sample count, since Sturges' value never
            // does for n ≥ 1; e.g. GroupNum 10 with 6 samples becomes 6 groups, and needIncrease
            // widens the last bin.
            if (SourceDatas.Count < _GroupNum)
            {
                _GroupNum = SourceDatas.Count;
                needIncrease = true;
            }

            // Reached only with a supplied GroupNum of zero or less, because samples are non-empty
            // here.
            if (_GroupNum <= 0)
                throw new ValidationException("直方图组数不能小于等于0".L10N());

            //计算每组范围大小
            var Step = Span / _GroupNum;

            // A zero step means every sample is equal, so one bin is centred on that value and
            // spans half its magnitude on each side; e.g. all samples equal to 4 give one bin from
            // 2 to 6 holding every sample.
            if (Step == 0)
            {
                var input = SourceDatas[0];
                var data = new HistogramData();
                data.Min = input - Math.Abs(input) * 0.5m;
                data.Max = input + Math.Abs(input) * 0.5m;
                data.GroupName = input;
                data.Span = data.Max - data.Min;
                data.Value = (decimal)SourceDatas.Count;
                Datas.Add(data);
                Avg = SourceDatas.Average();
                return;
            }

            var stepDigits = ChartDataBase.GetDigits(Step.ToObject());
            // When the raw width has more decimals than the display precision, it is rounded up
            // and then enlarged by one smallest unit, so the widened bins are never narrower than
            // Span / _GroupNum.
            if (stepDigits > 0 && stepDigits > Digits.GetValueOrDefault())
            {
                Step = ChartDataBase.Ceiling(Step, Digits.Value);//进位获取组距
                Step += ChartDataBase.GetDigitMinValue(Digits.Value);//组距增加一个小数位最小单位值
            }

            //确定每组分组及范围
            var minD = ChartDataBase.GetDigitMinValue(Digits.Value);
            // Starting half a unit below Min lets Min fall inside the first bin despite the open
            // lower bound used when counting.
            var iniPos = Min - minD / 2;
            for (int i = 0; i < _GroupNum; i++)
            {
                HistogramData data = new HistogramData();
                data.Min = iniPos + Step * i;
                // The last bin gets an extra half unit when groups were clamped or when the bins
                // end short of Max, so the largest sample still meets the closed upper bound.
                if (i == _GroupNum - 1 && (needIncrease || iniPos + Step * (i + 1) < Max))
                    data.Max = iniPos + Step * (i + 1) + minD / 2;
                else
                    data.Max = iniPos + Step * (i + 1);
                data.GroupName = iniPos + Step * ((decimal)(i + 0.5));
                data.Span = Step;
                // Bins are open below and closed above, so a value on a shared edge is counted
                // once, in the lower bin.
                var values = SourceDatas.FindAll(c => c > data.Min && c <= data.Max);
                data.Value = values.Count;

                Datas.Add(data);
            }

            Avg = SourceDatas.Average();
        }
    }
}
