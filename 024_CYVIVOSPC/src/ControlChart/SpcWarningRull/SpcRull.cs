/*
 * Defines the run rules checked against a series of plotted values. Each rule tests the point or
 * window ending at a given index and turns values into signed sigma distances, where one sigma is
 * a third of the gap from the center to that side's limit. Within one sigma is the C zone, and
 * beyond two is outside B. Rules hold only their parameters and description, so the same series,
 * index and line always give the same answer.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.SpcWarningRull
{
    /// <summary>
    /// 控制图判异规则：判断以第 index 个点结尾的一段点是否违反规则。
    /// 分区按控制线计算：中心线到控制限三等分，自中心线向外依次为 C、B、A 区。
    /// </summary>
    [Serializable]
    public abstract class SpcRull
    {
        /// <summary>
        /// 规则说明（显示在告警中）
        /// </summary>
        public string RullDescription { get; set; }

        /// <summary>
        /// 以第 index 个点结尾是否违反规则
        /// </summary>
        public abstract bool IsViolated(IList<double> values, int index, ControlLine line);

        /// <summary>
        /// 点相对中心线的“σ 数”：上侧按 (Ucl-Cl)/3、下侧按 (Cl-Lcl)/3 计；控制线无宽度时为 0
        /// </summary>
        protected static double Sigmas(double value, ControlLine line)
        {
            // A point exactly on the center uses the upper half. Each side is scaled by its own
            // width: with Cl 10, Ucl 16 and Lcl 7, 14 is +2 and 8 is −2.
            if (value >= line.Cl)
            {
                var s = (line.Ucl - line.Cl) / 3;
                // A side with zero or negative width returns 0, so every point on that side reads
                // as inside the C zone.
                return s > 0 ? (value - line.Cl) / s : 0;
            }
            else
            {
                var s = (line.Cl - line.Lcl) / 3;
                return s > 0 ? (value - line.Cl) / s : 0;
            }
        }

        /// <summary>
        /// 第 index 个点之前（含）是否至少有 count 个点
        /// </summary>
        protected static bool HasPoints(int index, int count)
        {
            // Index 4 with count 5 is true (points 0..4). A non-positive count is always false, so
            // each rule that checks this never fires with K ≤ 0.
            return count > 0 && index + 1 >= count;
        }
    }

    /// <summary>
    /// 1 个点距离中心线大于 K 个 σ
    /// </summary>
    [Serializable]
    public class SpcOverValueRull : SpcRull
    {
        public int K { get; private set; }

        public SpcOverValueRull(int k)
        {
            // K is raised to at least 1 before the description is built, so the text shows the
            // value actually used.
            K = Math.Max(1, k);
            RullDescription = string.Format("1个点，距离中心线距离大于{0}个标准差", K);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            // Only values[index] is read, so this rule can fire from the first point. The test is
            // strict: with K 3, a point at exactly 3 sigma does not fire.
            return Math.Abs(Sigmas(values[index], line)) > K;
        }
    }

    /// <summary>
    /// 连续 K 点落在中心线两侧的 C 区内
    /// </summary>
    [Serializable]
    public class SpcKeepSideInCRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepSideInCRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点落在中心线两侧的C区内", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            if (!HasPoints(index, K)) return false;
            // The window is index − K + 1 through index; K 15 at index 20 covers points 6..20.
            for (int i = index - K + 1; i <= index; i++)
                if (Math.Abs(Sigmas(values[i], line)) > 1) return false;
            return true;
        }
    }

    /// <summary>
    /// 连续 K 点落在中心线两侧且无一点在 C 区内
    /// </summary>
    [Serializable]
    public class SpcKeepSideOutCRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepSideOutCRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点落在中心线两侧且无一点在C区内", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            if (!HasPoints(index, K)) return false;
            for (int i = index - K + 1; i <= index; i++)
                if (Math.Abs(Sigmas(values[i], line)) <= 1) return false;
            return true;
        }
    }

    /// <summary>
    /// 连续 M 点中有 N 点落在中心线同一侧的 B 区以外（A 区或控制限外）
    /// </summary>
    [Serializable]
    public class SpcKeepOneSideOutBRull : SpcRull
    {
        public int M { get; private set; }
        public int N { get; private set; }

        public SpcKeepOneSideOutBRull(int m, int n)
        {
            M = m;
            N = n;
            RullDescription = string.Format("连续{0}点中有{1}点落在中心线同一侧的B区以外", m, n);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            // Threshold 2 counts points beyond two sigma on the same side, in the A zone or past
            // the limit.
            return SideCount.Violated(values, index, line, M, N, 2);
        }
    }

    /// <summary>
    /// 连续 M 点中有 N 点落在中心线同一侧的 C 区以外
    /// </summary>
    [Serializable]
    public class SpcKeepOneSideOutCRull : SpcRull
    {
        public int M { get; private set; }
        public int N { get; private set; }

        public SpcKeepOneSideOutCRull(int m, int n)
        {
            M = m;
            N = n;
            RullDescription = string.Format("连续{0}点中有{1}点落在中心线同一侧的C区以外", m, n);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            // Threshold 1 counts points beyond one sigma on the same side, outside the C zone.
            return SideCount.Violated(values, index, line, M, N, 1);
        }
    }

    /// <summary>
    /// 连续 K 点递增
    /// </summary>
    [Serializable]
    public class SpcKeepUpRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepUpRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点递增", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            if (!HasPoints(index, K) || K < 2) return false;
            // The loop starts at the window's second point so each comparison has a predecessor
            // inside the window. Equal neighbours break the run, and K 6 checks five rises.
            for (int i = index - K + 2; i <= index; i++)
                if (values[i] <= values[i - 1]) return false;
            return true;
        }
    }

    /// <summary>
    /// 连续 K 点递减
    /// </summary>
    [Serializable]
    public class SpcKeepDownRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepDownRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点递减", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            if (!HasPoints(index, K) || K < 2) return false;
            // Equal neighbours also break a falling run.
            for (int i = index - K + 2; i <= index; i++)
                if (values[i] >= values[i - 1]) return false;
            return true;
        }
    }

    /// <summary>
    /// 连续 K 点落在中心线上方
    /// </summary>
    [Serializable]
    public class SpcKeepUpOfCLRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepUpOfCLRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点落在中心线上方", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            if (!HasPoints(index, K)) return false;
            for (int i = index - K + 1; i <= index; i++)
                if (values[i] <= line.Cl) return false;
            return true;
        }
    }

    /// <summary>
    /// 连续 K 点落在中心线下方
    /// </summary>
    [Serializable]
    public class SpcKeepDownOfCLRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepDownOfCLRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点落在中心线下方", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            if (!HasPoints(index, K)) return false;
            for (int i = index - K + 1; i <= index; i++)
                if (values[i] >= line.Cl) return false;
            return true;
        }
    }

    /// <summary>
    /// 连续 K 点交替上下
    /// </summary>
    [Serializable]
    public class SpcKeepStaggeredRull : SpcRull
    {
        public int K { get; private set; }

        public SpcKeepStaggeredRull(int k)
        {
            K = k;
            RullDescription = string.Format("连续{0}点交替上下", k);
        }

        public override bool IsViolated(IList<double> values, int index, ControlLine line)
        {
            // Fewer than 3 points cannot show alternation, because that needs two consecutive
            // differences.
            if (!HasPoints(index, K) || K < 3) return false;
            int start = index - K + 1;
            for (int i = start + 2; i <= index; i++)
            {
                var d1 = values[i - 1] - values[i - 2];
                var d2 = values[i] - values[i - 1];
                // A zero difference or two differences with the same sign ends the run; 1, 3, 2, 4
                // alternates as +2, −1, +2.
                if (d1 == 0 || d2 == 0 || Math.Sign(d1) == Math.Sign(d2)) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 连续 M 点中同一侧超过 z 个 σ 的点数是否达到 N
    /// </summary>
    internal static class SideCount
    {
        /// <summary>
        /// Counts how many of the last m points up to index lie beyond z sigma above and below,
        /// then compares the count on the current point's side with n.
        /// </summary>
        internal static bool Violated(IList<double> values, int index, ControlLine line, int m, int n, double z)
        {
            // A series shorter than m never fires, whatever the index.
            if (m <= 0 || n <= 0 || values.Count < m) return false;
            // 规则在第 index 个点本身越界时才判定，避免同一段点重复告警
            var own = SigmasOf(values[index], line);
            if (Math.Abs(own) <= z) return false;
            int up = 0, down = 0;
            // 开头不足 M 点时数已有的点：它们都在序列的前 M 点中
            for (int i = Math.Max(0, index - m + 1); i <= index; i++)
            {
                var s = SigmasOf(values[i], line);
                // Comparisons are strict, so a point at exactly z sigma counts on neither side.
                if (s > z) up++;
                else if (s < -z) down++;
            }
            // With m 3, n 2, z 2 and sigmas +2.5, +1, +2.2, the current point is +2.2, up reaches
            // 2 and the rule fires. The current point is always one of those counted.
            return own > 0 ? up >= n : down >= n;
        }

        private static double SigmasOf(double value, ControlLine line)
        {
            // Repeats SpcRull.Sigmas, which is protected and so not reachable from this class; the
            // two must stay in step.
            if (value >= line.Cl)
            {
                var s = (line.Ucl - line.Cl) / 3;
                return s > 0 ? (value - line.Cl) / s : 0;
            }
            var sl = (line.Cl - line.Lcl) / 3;
            return sl > 0 ? (value - line.Cl) / sl : 0;
        }
    }
}
