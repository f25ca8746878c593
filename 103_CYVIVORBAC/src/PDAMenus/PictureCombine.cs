/*
 * Packs two byte arrays into one buffer and splits them apart again. Combine writes a 4-byte
 * little-endian length of the first array, then the first array, then the second. Split reads that
 * header back through BytesToInt and copies out both parts, so Split only works on buffers laid
 * out the way Combine lays them out.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Rbac.PDAMenus
{
    /// <summary>
    /// 图片24,48合并工具
    /// </summary>
    public class PictureCombine
    {
        /// <summary>
        /// 合并工具
        /// </summary>
        /// <param name="picture1">图片一</param>
        /// <param name="picture2">图片二</param>
        /// <returns></returns>
        public static byte[] Combine(byte[] picture1, byte[] picture2)
        {
            // Example: a 300-byte and a 500-byte array give an 804-byte buffer. The 300 (0x12C) is
            // written as the bytes 2C 01 00 00 ahead of the data.
            byte[] mergeBuffer = new byte[4 + picture1.Length + picture2.Length];
            Array.Copy(IntToBytes(picture1.Length), mergeBuffer, 4);
            Array.Copy(picture1, 0, mergeBuffer, 4, picture1.Length);
            Array.Copy(picture2, 0, mergeBuffer, 4 + picture1.Length, picture2.Length);
            return mergeBuffer;
        }
        /// <summary>
        /// 图片分割工具
        /// </summary>
        /// <param name="sourceByte"></param>
        /// <returns></returns>
        public static List<byte[]> Split(byte[] sourceByte)
        {
            byte[] head = new byte[4];
            Array.Copy(sourceByte, 0, head, 0, 4);
            // The source must hold at least 4 bytes, and the stored length must fit within the
            // bytes after the header; otherwise the allocation or the copies throw. The second
            // part is whatever follows the first, so it may be empty.
            int pictureLen = BytesToInt(head, 0);
            byte[] p1 = new byte[pictureLen];
            byte[] p2 = new byte[sourceByte.Length - pictureLen - 4];
            Array.Copy(sourceByte, 4, p1, 0, pictureLen);
            Array.Copy(sourceByte, 4 + pictureLen, p2, 0, (sourceByte.Length - pictureLen - 4));
            return new List<byte[]> { p1, p2 };
        }
        /// <summary>
        /// 将一个整形值转成四个byte
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static byte[] IntToBytes(int value)
        {
            byte[] src = new byte[4];
            // The least significant byte goes to index 0. BytesToInt reads in the same order, so
            // the two methods round-trip any int.
            src[3] = (byte)((value >> 24) & 0xFF);
            src[2] = (byte)((value >> 16) & 0xFF);
            src[1] = (byte)((value >> 8) & 0xFF);
            src[0] = (byte)(value & 0xFF);
            return src;
        }
        /// <summary>
        /// 将四个Byte转成一个int
        /// </summary>
        /// <param name="src"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private static int BytesToInt(byte[] src, int offset)
        {
            return (src[offset] & 0xFF)
                    | ((src[offset + 1] & 0xFF) << 8)
                    | ((src[offset + 2] & 0xFF) << 16)
                    | ((src[offset + 3] & 0xFF) << 24);
        }
    }
}
