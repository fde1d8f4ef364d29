/*
 * Converts between Base64 text, raw byte arrays, FluorineFx AMF3 ByteArray objects and streams.
 * strToByteArr decodes Base64, the byteArrToStr overloads encode it, and StreamToBytes copies a
 * whole stream into one array.
 */
namespace TaldaLor.Utils
{
    
    using System.IO;
    using System;

    using FluorineFx.AMF3;

    

    public class ByteArrayUtils
    {
        #region 数据转换
        public static ByteArray strToByteArr(string byteStr)
        {
            // Convert.FromBase64String throws FormatException when byteStr is not valid Base64.
            return new ByteArray(Convert.FromBase64String(byteStr));
        }
        public static string byteArrToStr(byte[] bytes)
        {
           return  System.Convert.ToBase64String(bytes);  
        }
        public static string byteArrToStr(ByteArray bytes)
        {
            return System.Convert.ToBase64String(bytes.ToArray()); 
        }
        #endregion

        #region 流转换

        public static byte[] StreamToBytes(Stream stream)
        {
            byte[] bytes;

            if (stream.CanSeek)
            {
                bytes = new byte[stream.Length];
                // The whole stream is read from its start, and a read may return fewer bytes than
                // asked for.
                stream.Seek(0, SeekOrigin.Begin);
                int offset = 0, read;
                while (offset < bytes.Length && (read = stream.Read(bytes, offset, bytes.Length - offset)) > 0)
                {
                    offset += read;
                }

                // Rewinds a second time so the caller can read the stream again from its start.
                stream.Seek(0, SeekOrigin.Begin);

                return bytes;
            }
            // A stream that cannot seek has no known length, so it is drained in 1024-byte chunks
            // into a MemoryStream until Read returns 0. That last pass writes zero bytes.
            int streamBufferSize = 1024;
            int readLen = 0;
            MemoryStream memStream = new MemoryStream();
            // Read stream to end.
            byte[] buffer = new byte[streamBufferSize];
            do
            {
                readLen = stream.Read(buffer, 0, streamBufferSize);
                memStream.Write(buffer, 0, readLen);
            } while (readLen > 0);

            return memStream.ToArray();
        }

        public static Stream BytesToStream(byte[] bytes)
        {
            return new MemoryStream(bytes);
        }
        #endregion
    }
}
