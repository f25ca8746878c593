/*
 * Converts byte arrays to and from GZip format entirely in memory. Compress and Decompress are
 * independent and symmetric, so the output of one is valid input to the other. Both turn any
 * failure into a base Exception that carries only the original message.
 */
using System;

using System.IO;
using System.IO.Compression;


namespace CYVIVO.Rbac.PDAMenus
{
    public class CompressHelper
    {
        public static Byte[] Compress(Byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true so ms stays usable after the GZip stream is closed. Closing it
                // on the next lines flushes the final block and footer, so ms.Length is complete
                // only after Close.
                GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
                compressedzipStream.Write(data, 0, data.Length);
                compressedzipStream.Close();
                Byte[] compressedbytes = new Byte[ms.Length];
                // Writing left Position at the end, so the stream is rewound before the compressed
                // bytes are read back out.
                ms.Position = 0;
                ms.Read(compressedbytes, 0, compressedbytes.Length);
                ms.Close();
                return compressedbytes;
            }
            catch (Exception ex)
            {
                // Callers see a base Exception with the same message, whatever the original
                // exception type was.
                throw new Exception(ex.Message);
            }
        }
        public static Byte[] Decompress(Byte[] data)
        {
            try
            {
                MemoryStream ms = new MemoryStream(data);
                GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress, true);
                MemoryStream outBuffer = new MemoryStream();
                // Uses a 4 KB buffer. The loop below appends each chunk until Read returns 0 at
                // the end of the decompressed data.
                Byte[] block = new Byte[1024 * 4];
                while (true)
                {
                    int bytesRead = 0;
                    bytesRead = compressedzipStream.Read(block, 0, block.Length);
                    if (bytesRead <= 0)
                    {
                        break;
                    }
                    else
                    {
                        outBuffer.Write(block, 0, bytesRead);
                    }
                }
                compressedzipStream.Close();
                ms.Close();
                outBuffer.Position = 0;
                // ToArray returns every byte written to outBuffer. The block variable is reused to
                // hold the result.
                block = outBuffer.ToArray();
                outBuffer.Close();
                return block;
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

    }
}
