/*
 * Converts between strings, Base64 text and zlib-compressed bytes. Base64Compress turns a string
 * into UTF-8 bytes, compresses them and Base64-encodes the result; Base64Decompress undoes those
 * steps in reverse order. So it only round-trips Base64 text that wraps a zlib stream of UTF-8.
 * Compress and Decompress both pump bytes through CopyStream into a zlib.ZOutputStream over an
 * in-memory buffer, and that stream's constructor decides whether it deflates or inflates.
 */
namespace Comm
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using zlib;

    /// <summary>
    /// Base64转换辅助类
    /// </summary>
    public class Base64Helper
    {
        /// <summary>
        /// 二进制文件和base64文件转换
        /// </summary>
        /// <param name="str">转换的字符串</param>
        /// <param name="flag">true:二进制转换成base64 false:base64转换成二进制</param>
        public static string base64(string str, bool flag)
        {
            // flag picks the direction. Both directions use Encoding.Default rather than UTF-8, so
            // the bytes behind the Base64 depend on the platform's default encoding.
            if (flag)
            {
                byte[] tmpByte = System.Text.Encoding.Default.GetBytes(str);
                return Convert.ToBase64String(tmpByte);
            }
            else
            {
                // Throws FormatException when str is not valid Base64.
                byte[] tmpByte = Convert.FromBase64String(str);
                return Encoding.Default.GetString(tmpByte);
            }
        }

        /// <summary>
        /// Base64 解压缩函数
        /// </summary>
        public static string Base64Decompress(string str)
        {
            byte[] decStr = Convert.FromBase64String(str);
            byte[] outStr = Decompress(decStr);
            return Encoding.UTF8.GetString(outStr);
        }
        /// <summary>
        /// Base64 压缩函数
        /// </summary>
        public static string Base64Compress(string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            byte[] encStr = Compress(data);
            return Convert.ToBase64String(encStr);
        }
        /// <summary>
        /// 解压函数
        /// </summary>
        public static byte[] Decompress(byte[] bytes)
        {
            try
            {
                using (MemoryStream instream = new MemoryStream(bytes))
                {
                    MemoryStream instreamtmp = new MemoryStream();
                    // Built without a level, the zlib output stream inflates whatever is written
                    // to it.
                    ZOutputStream outstream = new ZOutputStream(instreamtmp);

                    CopyStream(instream, outstream);
                    instream.Close();
                    // Closing the zlib stream finishes it so the final bytes reach instreamtmp;
                    // ToArray still works on the closed MemoryStream.
                    outstream.Close();
                    return instreamtmp.ToArray();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 压缩函数
        /// </summary>
        public static byte[] Compress(byte[] bytes)
        {
            try
            {
                using (MemoryStream instream = new MemoryStream(bytes))
                {
                    MemoryStream instreamtmp = new MemoryStream();
                    // Level -1 is zlib's default compression level, and passing a level makes the
                    // stream deflate.
                    ZOutputStream outstream = new ZOutputStream(instreamtmp, -1);
                    CopyStream(instream, outstream);
                    instream.Close();
                    outstream.Close();
                    return instreamtmp.ToArray();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            // Copies in 2000-byte chunks until Read returns 0, e.g. 4500 input bytes are written
            // as 2000, 2000 and 500.
            byte[] buffer = new byte[2000];
            int len;
            while ((len = input.Read(buffer, 0, 2000)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }
        /// <summary>
        /// 字节流转换字符串
        /// </summary>
        public static string BytesToUtf8(byte[] b)
        {
            return Encoding.UTF8.GetString(b);
        }
    }
}
