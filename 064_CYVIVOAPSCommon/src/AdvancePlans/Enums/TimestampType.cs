/*
 * Names 23 single-bit values where tn is 2^(n-1): t1 is 1, t10 is 512 and t23 is 4194304. The enum
 * has no [Flags], so ToString of a combined value such as t1|t2 prints the number 3.
 */
namespace CYVIVO.APS.Common.AdvancePlans.Enums
{
    public enum TimestampType
    {
        t1 = 1, //第1个时间戳    
        t2 = 2, //第2个时间戳    
        t3 = 4, //第3个时间戳    
        t4 = 8,
        t5 = 16,
        t6 = 32,
        t7 = 64,
        t8 = 128,
        t9 = 256,
        t10 = 512, //第10个时间戳   
        t11 = 1024, //第11个时间戳    
        t12 = 2048, //第12个时间戳    
        t13 = 4096,
        t14 = 8192,
        t15 = 16384,
        t16 = 32768,
        t17 = 65536,
        t18 = 131072,
        t19 = 262144,
        t20 = 524288,
        t21 = 1048576,
        t22 = 2097152,
        t23 = 4194304
    }
}
