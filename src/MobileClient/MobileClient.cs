/*
 * Provides composite keys of two or three comparable parts, with equality comparers for hash-based
 * collections. It also provides byte-buffer routines modelled on C memory calls that copy bytes
 * and convert between byte arrays and marshalled structures. The key classes do not override
 * Equals or GetHashCode, so keys compare by value only when the comparer is given to the
 * Dictionary or HashSet. The copy routines return 0 on failure instead of throwing, and each
 * structure converter allocates and frees its own temporary unmanaged buffer.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;

namespace MobileClient
{
    ///双参数ID的结构
    public class ComplexKey2<T1, T2>
        where T1 : IComparable
        where T2 : IComparable
    {

        /// <summary>
        /// The parts can be changed through the setters. Changing one after the key is stored in a
        /// hashed collection changes its hash, and lookups stop finding it.
        /// </summary>
        private T1 m_key1;
        private T2 m_key2;

        public T1 Key1
        {
            get { return m_key1; }
            set { m_key1 = value; }
        }
        public T2 Key2
        {
            get { return m_key2; }
            set { m_key2 = value; }
        }

        public ComplexKey2(T1 param1, T2 param2)
        {
            this.m_key1 = param1;
            this.m_key2 = param2;
        }
    }

    //双参数ID的比较器
    public class ComplexKeyComparer2<TKey1, TKey2> : IEqualityComparer<ComplexKey2<TKey1, TKey2>>
        where TKey1 : IComparable
        where TKey2 : IComparable
    {
        public bool Equals(ComplexKey2<TKey1, TKey2> x, ComplexKey2<TKey1, TKey2> y)
        {

            // Compares part by part with Equals; a null x, y or x.Key1 throws
            // NullReferenceException.
            return (x.Key1.Equals(y.Key1))
                && x.Key2.Equals(y.Key2);
        }

        public int GetHashCode(ComplexKey2<TKey1, TKey2> obj)
        {
            // XOR of the part hashes makes equal parts cancel, so the int keys (1,1) and (2,2)
            // both hash to 0. Such collisions only slow lookups, because Equals still decides.
            return obj.Key1.GetHashCode() ^ obj.Key2.GetHashCode();
        }
    }

    //三参数ID的结构
    public class ComplexKey3<T1, T2, T3>
        where T1 : IComparable
        where T2 : IComparable
        where T3 : IComparable
    {

        private T1 m_key1;
        private T2 m_key2;
        private T3 m_key3;

        public T1 Key1
        {
            get { return m_key1; }
            set { m_key1 = value; }
        }
        public T2 Key2
        {
            get { return m_key2; }
            set { m_key2 = value; }
        }
        public T3 Key3
        {
            get { return m_key3; }
            set { m_key3 = value; }
        }

        public ComplexKey3(T1 param1, T2 param2, T3 param3)
        {
            this.m_key1 = param1;
            this.m_key2 = param2;
            this.m_key3 = param3;
        }
    }

    //三参数ID的比较器
    public class ComplexKeyComparer3<TKey1, TKey2, TKey3> : IEqualityComparer<ComplexKey3<TKey1, TKey2, TKey3>>
        where TKey1 : IComparable
        where TKey2 : IComparable
        where TKey3 : IComparable
    {
        public bool Equals(ComplexKey3<TKey1, TKey2, TKey3> x, ComplexKey3<TKey1, TKey2, TKey3> y)
        {

            return (x.Key1.Equals(y.Key1))
                && x.Key2.Equals(y.Key2)
                && x.Key3.Equals(y.Key3);
        }

        public int GetHashCode(ComplexKey3<TKey1, TKey2, TKey3> obj)
        {
            // XOR of three hashes: the int key (1,2,3) gives 1^2^3 = 0, the same as (0,0,0).
            return obj.Key1.GetHashCode() ^ obj.Key2.GetHashCode() ^obj.Key3.GetHashCode();
        }
    }
    

    public class GameUtility
    {

        /// <summary>
        /// c语言的memcpy函数
        /// </summary>
        /// <param name="destBuf">目标缓冲</param>
        /// <param name="srcBuf">源缓冲</param>
        /// <param name="nLen">数据长度</param>
        /// <returns>复制后返回的长度（0代表失败）</returns>
        public static int memcpy(ref byte[] destBuf, ref byte[] srcBuf, int nLen)
        {
            //参数检查
            if (destBuf.Length < nLen || srcBuf.Length < nLen)
            {
                // Fails when either buffer is shorter than nLen; copying always starts at index 0
                // of both arrays. An nLen of 0 also returns 0, the same value as failure.
                return 0;
            }
            for (int i = 0; i < nLen; ++i)//逐个byte拷贝
            {
                destBuf[i] = srcBuf[i];
            }
            return nLen;
        }

        /// <summary>
        /// c语言的memcpy函数
        /// </summary>
        /// <param name="destBuf">目标缓冲</param>
        /// <param name="nDestOffset">目标偏移量</param>
        /// <param name="srcBuf">源缓冲</param>
        /// <param name="nSrcOffset">源偏移量</param>
        /// <param name="nLen">数据长度</param>
        /// <returns>复制后返回的长度（0代表失败）</returns>
        public static int memcpy_ex(ref byte[] destBuf, int nDestOffset, ref byte[] srcBuf, int nSrcOffset, int nLen)
        {
            //参数检查
            if (nDestOffset > destBuf.Length - 1 || (nDestOffset + nLen) > destBuf.Length || nSrcOffset > srcBuf.Length - 1 || nLen > srcBuf.Length || (nSrcOffset + nLen) > srcBuf.Length)
            {
                // With a destBuf of length 10, nDestOffset 8 and nLen 3 fail because 8+3 > 10,
                // while nLen 2 writes indices 8 and 9. An offset equal to the array length fails
                // even when nLen is 0.
                return 0;
            }
            for (int i = 0; i < nLen; ++i)//逐个byte拷贝
            {
                destBuf[i + nDestOffset] = srcBuf[nSrcOffset + i];
            }
            return nLen;
        }

        /// <summary>
        /// c语言的memmove函数
        /// </summary>
        /// <param name="destBuf">目标缓冲</param>
        /// <param name="nDestOffset">目标偏移量</param>
        /// <param name="srcBuf">源缓冲</param>
        /// <param name="nSrcOffset">源偏移量</param>
        /// <param name="nLen">数据长度</param>
        /// <returns>复制后返回的长度（0代表失败）</returns>
        public static int memmove_ex(ref byte[] destBuf, int nDestOffset, ref byte[] srcBuf, int nSrcOffset, int nLen)
        {
            //参数检查
            if ((nDestOffset + nLen) > destBuf.Length || (nSrcOffset + nLen) > srcBuf.Length)
            {
                return 0;
            }
            // Copies backward when the destination lies after the source in the same array, so
            // overlapping ranges keep their original bytes.
            if (destBuf == srcBuf && nDestOffset > nSrcOffset)
            {
                // In one array with nSrcOffset 0, nDestOffset 2 and nLen 4, writing from i=3
                // downward fills indices 5,4,3,2 from 3,2,1,0 before those sources are
                // overwritten.
                for (int i = nLen - 1; i >= 0; --i)
                {
                    destBuf[nDestOffset + i] = srcBuf[i + nSrcOffset];
                }
                return nLen;
            }
            // Forward copying is correct here: with separate arrays, or with the destination at or
            // before the source, each source byte is read before any write reaches it.
            for (int i = 0; i < nLen; ++i)//逐个byte拷贝
            {
                destBuf[nDestOffset + i] = srcBuf[i + nSrcOffset];
            }
            return nLen;
        }


        /// <summary>
        /// 将字节数组buff转换成结构体数据t
        /// </summary>
        /// <typeparam name="T">结构体类型</typeparam>
        /// <param name="bytesBuf">字节数组缓冲 传入字节缓冲内容全属于该结构体</param>
        /// <returns>转换后的结构体或null(出错返回null)</returns>
        public static object ConvertBytesToStructure<T>(byte[] bytesBuf)
        {
            // Marshal.SizeOf gives the unmanaged size of T, which depends on its layout and
            // marshalling attributes.
            int nT = Marshal.SizeOf(typeof(T));
            if (bytesBuf.Length < nT)
            {
                return null;
            }

            // PtrToStructure reads from a pointer, not from a managed array, so the bytes are
            // first copied into unmanaged memory, which is freed before returning.
            IntPtr buffer = Marshal.AllocHGlobal(nT);
            Marshal.Copy(bytesBuf, 0, buffer, nT);

            T structT = (T)Marshal.PtrToStructure(buffer, typeof(T));

            Marshal.FreeHGlobal(buffer);
            // Returned boxed as object, so the caller casts it back to T; null means the buffer
            // was too short.
            return structT;
        }

        /// <summary>
        /// 将字节数组buff从offset偏移量开始的内容转化成结构体数据t
        /// </summary>
        /// <typeparam name="T">结构体类型</typeparam>
        /// <param name="bytesBuf">字节数组缓冲</param>
        /// <param name="nOffset">偏移量 代表字节数组的bytesBuf从哪里开始</param>
        /// <param name="nLen">字节数组的长度 代表从bytesBuf的nOffset到nLen之间的内容全属于该结构体</param>
        /// <returns>转换后的结构体或null(出错返回null)</returns>
        public static object ConvertBytesToStructure<T>(byte[] bytesBuf, int nOffset, int nLen)
        {
            int nT = Marshal.SizeOf(typeof(T));
            // nLen acts as an end position: with nOffset 4, nLen 20 and a 12-byte T, 16 bytes are
            // available and bytes 4 to 15 are read. bytesBuf.Length is not checked here; an
            // out-of-range copy makes Marshal.Copy throw.
            if ((nLen - nOffset) < nT)
            {
                return null;
            }
            IntPtr buffer = Marshal.AllocHGlobal(nT);
            Marshal.Copy(bytesBuf, nOffset, buffer, nT);

            T structT = (T)Marshal.PtrToStructure(buffer, typeof(T));

            Marshal.FreeHGlobal(buffer);
            return structT;

        }


        /// <summary>
        /// 转换结构体数据t为字节数组
        /// </summary>
        /// <typeparam name="T">结构体类型</typeparam>
        /// <param name="obj">结构体</param>
        /// <param name="byteBuf">转换后的数据存放在该字节数组里 长度会根据结构体的长度自动匹配</param>
        /// <returns>返回字节数组长度 0代表失败</returns>
        public static int ConvertStructureToBytes<T>(T obj, ref byte[] byteBuf)
        {
            // The size comes from the instance. The buffer is never resized, so a short one
            // returns 0 and a longer one keeps its trailing bytes.
            int nBufLen = Marshal.SizeOf(obj);
            if (byteBuf.Length < nBufLen)
            {
                return 0;
            }
            IntPtr buffer = Marshal.AllocHGlobal(nBufLen);
            // fDeleteOld is false because the newly allocated memory holds no earlier structure to
            // release.
            Marshal.StructureToPtr(obj, buffer, false);
            Marshal.Copy(buffer, byteBuf, 0, nBufLen);

            Marshal.FreeHGlobal(buffer);

            return nBufLen;
        }

        /// <summary>
        /// 转换结构体数据t到字节数组buffout某特定偏移量处
        /// </summary>
        /// <typeparam name="T">结构体类型</typeparam>
        /// <param name="obj">结构体数据</param>
        /// <param name="byteBuf">转换后的数据存放在该字节数组里 长度会根据结构体的长度自动匹配</param>
        /// <param name="nOffset">偏移 代表该结构体转换后存放在字节数组byteBuf的offset偏移处</param>
        /// <returns>返回结构体长度 0代表失败</returns>
        public static int ConvertStructureToBytes<T>(T obj, ref byte[] byteBuf, int nOffset)
        {
            int nBufLen = Marshal.SizeOf(obj);
            // The whole structure must fit after nOffset, so a 12-byte structure at offset 4 needs
            // a buffer of at least 16.
            if (byteBuf.Length < nOffset + nBufLen)
            {
                return 0;
            }
            IntPtr buffer = Marshal.AllocHGlobal(nBufLen);
            Marshal.StructureToPtr(obj, buffer, false);
            Marshal.Copy(buffer, byteBuf, nOffset, nBufLen);

            Marshal.FreeHGlobal(buffer);

            return nBufLen ;
        }

        /// <summary>   /// 根据传进来的结构体得到一个字节数组   /// </summary>   
        /// <typeparam name="T">结构体类型</typeparam>   
        /// <param name="obj">结构体数据</param>   
        /// <returns>转换后的字节数组</returns> 
        public static byte[] ConvertStructureToBytes<T>(T obj)
        {
            int nBufLen = Marshal.SizeOf(obj);
            // The array is sized exactly to the structure, so this overload has no length failure
            // case.
            byte[] bytes = new byte[nBufLen];
            IntPtr nBuf = Marshal.AllocHGlobal(nBufLen);
            Marshal.StructureToPtr(obj, nBuf, false);
            Marshal.Copy(nBuf, bytes, 0, nBufLen);
            Marshal.FreeHGlobal(nBuf);
            return bytes;
        }

    }
}
