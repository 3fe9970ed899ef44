/*
 * Packs values into byte arrays and reads them back at a running offset: each Push or Pull call
 * writes or reads one value at pos and returns the offset just past it, so calls chain by passing
 * that offset on. In the Push and Pull helpers, range failures are logged and reported as a 0
 * return instead of throwing. Numbers use BitConverter's platform byte order, while strings and
 * byte arrays carry a 4-byte Int32 length prefix. CombinData and SplitData run these helpers over
 * a format string with one character per value, either sizing and writing a buffer or reading
 * values into a list in order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// 封包解包工具类
/// </summary>
public class ByteTool
{
    #region 基础
	/// <summary>
	/// Compares clen bytes of carr1 from p1 with carr2 from p2, advancing both indexes together. A
	/// range that runs past either end returns false rather than throwing, and clen 0 returns true.
	/// </summary>
	public static bool bytesCmp(byte[] carr1, int p1, byte[] carr2, int p2, int clen) {
        if (p1 + clen > carr1.Length) {
            return false;
        }

        if (p2 + clen > carr2.Length) {
            return false;
        }

        for (int i = 0; i < clen; i++) {
            if (carr1[p1] != carr2[p2]) {
                return false;
            }

            p1++;
            p2++;
        }

        return true;
    }

    /// <summary>
    /// Returns the first index at or after begin where content occurs, or -1. maxP is the last
    /// start that still fits the whole pattern: an array of 10 with a 3-byte pattern tries starts
    /// up to 7. An empty pattern matches at begin when begin is at most arr.Length.
    /// </summary>
    public static int FindContentInBytes(byte[] arr, int begin, byte[] content) {
        int eLen = content.Length;
        int maxP = arr.Length - eLen;
        
        if (maxP < 0) {
            return -1;
        }
        
        for (int i = begin; i <= maxP; i++) {
            if (bytesCmp(arr, i, content, 0, eLen)) {
                return i;
            }
        }

        return -1;
    }
    
    /// <summary>
    /// 内容拷贝
    /// </summary>
    /// <param name="dst">目标数组</param>
    /// <param name="dp">目标起始位置</param>
    /// <param name="src">源数组</param>
    /// <param name="sp">原起始位置</param>
    /// <param name="size">拷贝长度</param>
    /// <returns>当前数组位置指针</returns>
    public static int CopyTo(byte[] dst, int dp, byte[] src, int sp, int size)
    {
        // There are no range checks here, so out-of-range indexes throw IndexOutOfRangeException;
        // the Push and Pull helpers run the checks below first. Returns dp + size, the offset just
        // past the copied bytes.
        for (int i = 0; i < size; i++)
        {
            dst[i + dp] = src[i + sp];
        }

        return dp + size;
    }

    /// <summary>
    /// Succeeds when add bytes from pos fit inside max, the array length: pos 6, add 4, max 8 fails
    /// because 10 &gt; 8. Failures go to Unity's error log, and callers turn them into a 0 return.
    /// </summary>
    private static bool MyPullDataCheck(int pos, int add, int max) {
        if (add < 0) {
            Debug.LogError("数据提取错误：提取数为负数！");
            return false;
        }

        if (pos + add > max) {
            Debug.LogError("数据提取错误：需要提取数据将超出数组范围！当前位置：" + pos + " 需求提取数：" + add + " 实际最大位置：" + max);
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Same rule as MyPullDataCheck but with write-side log messages, so logs tell reads and writes
    /// apart.
    /// </summary>
    private static bool MyPushDataCheck(int pos, int add, int max) {
        if (add < 0) {
            Debug.LogError("数据插入错误：插入数为负数！");
            return false;
        }

        if (pos + add > max) {
            Debug.LogError("数据插入错误：需要插入数据将超出数组范围！当前位置：" + pos + " 需求插入数：" + add + " 实际最大位置：" + max);
            return false;
        }

        return true;
    }

    #endregion

    #region int32
    /// <summary>
    /// Int32转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">Int32值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushInt32ToByteArr(byte[] arr, int pos, int val)
    {
        // Checks for room for all 4 bytes before writing, so a failed call leaves arr untouched.
        if (!MyPushDataCheck(pos, 4, arr.Length)) {
            return 0;
        }
        
        // BitConverter uses the platform byte order, so writer and reader must agree on
        // endianness; writing at pos 4 returns 8.
        byte[] tmp = BitConverter.GetBytes(val);
        return CopyTo(arr, pos, tmp, 0, tmp.Length);
    }

    /// <summary>
    /// 读取byte包中转换为Int32
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullInt32FromByteArr(byte[] arr, int pos, out int val)
    {
        // The out value must be set on every path; on failure the caller sees value 0 and offset
        // 0.
        val = 0;
        if (!MyPullDataCheck(pos, 4, arr.Length)) {
            return 0;
        }
        
        // Reads the 4 bytes at pos in the same platform byte order that PushInt32ToByteArr wrote.
        val = BitConverter.ToInt32(arr, pos);
        return pos + 4;
    }
    #endregion

    #region int64
    /// <summary>
    /// Int64转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">Int64值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushInt64ToByteArr(byte[] arr, int pos, Int64 val)
    {
        // Same pattern as the Int32 pair but with 8 bytes, advancing pos by 8.
        if (!MyPushDataCheck(pos, 8, arr.Length)) {
            return 0;
        }

        byte[] tmp = BitConverter.GetBytes(val);
        return CopyTo(arr, pos, tmp, 0, tmp.Length);
    }

    /// <summary>
    /// 读取byte包中转换为Int64
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullInt64FromByteArr(byte[] arr, int pos, out Int64 val)
    {
        // Value and offset are both 0 when fewer than 8 bytes remain after pos.
        val = 0;
        if (!MyPullDataCheck(pos, 8, arr.Length)) {
            return 0;
        }
        
        val = BitConverter.ToInt64(arr, pos);
        return pos + 8;
    }
    #endregion

    #region uint32
    /// <summary>
    /// UInt32转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">UInt32值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushUInt32ToByteArr(byte[] arr, int pos, UInt32 val)
    {
        // Unsigned variant of the 4-byte push; the bit layout matches Int32, so only the reader's
        // type decides the sign.
        if (!MyPushDataCheck(pos, 4, arr.Length)) {
            return 0;
        }

        byte[] tmp = BitConverter.GetBytes(val);
        return CopyTo(arr, pos, tmp, 0, tmp.Length);
    }

    /// <summary>
    /// 读取byte包中转换为UInt32
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullUInt32FromByteArr(byte[] arr, int pos, out UInt32 val)
    {
        // Bytes written by PushInt32ToByteArr for -1, for example, read back here as 4294967295.
        val = 0;
        if (!MyPullDataCheck(pos, 4, arr.Length)) {
            return 0;
        }
        
        val = BitConverter.ToUInt32(arr, pos);
        return pos + 4;
    }
    #endregion

    #region uint64
    /// <summary>
    /// UInt64转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">UInt64值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushUInt64ToByteArr(byte[] arr, int pos, UInt64 val)
    {
        // 8-byte unsigned push, with the same room check and return rule as the others.
        if (!MyPushDataCheck(pos, 8, arr.Length)) {
            return 0;
        }

        byte[] tmp = BitConverter.GetBytes(val);
        return CopyTo(arr, pos, tmp, 0, tmp.Length);
    }

    /// <summary>
    /// 读取byte包中转换为UInt64
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullUInt64FromByteArr(byte[] arr, int pos, out UInt64 val)
    {
        // Reads 8 bytes as unsigned; a 0 value and 0 offset signal missing room.
        val = 0;
        if (!MyPullDataCheck(pos, 8, arr.Length)) {
            return 0;
        }
        
        val = BitConverter.ToUInt64(arr, pos);
        return pos + 8;
    }
    #endregion
    #region Float
    /// <summary>
    /// Float转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">Float值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushFloatToByteArr(byte[] arr, int pos, float val)
    {
        // Writes the 4-byte IEEE single-precision bit pattern in platform byte order.
        if (!MyPushDataCheck(pos, 4, arr.Length)) {
            return 0;
        }
        
        byte[] tmp = BitConverter.GetBytes(val);
        return CopyTo(arr, pos, tmp, 0, tmp.Length);
    }

    /// <summary>
    /// 读取byte包中转换为Float
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullFloatFromByteArr(byte[] arr, int pos, out float val)
    {
        val = 0.0f;
        if (!MyPullDataCheck(pos, 4, arr.Length)) {
            return 0;
        }
        
        // Reinterprets the 4 bytes as a float without changing the bit pattern.
        val = BitConverter.ToSingle(arr, pos);
        return pos + 4;
    }
    #endregion

    #region Double
    /// <summary>
    /// Double转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">Double值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushDoubleToByteArr(byte[] arr, int pos, double val)
    {
        // 8-byte IEEE double, using the same check-then-copy sequence.
        if (!MyPushDataCheck(pos, 8, arr.Length)) {
            return 0;
        }
        
        byte[] tmp = BitConverter.GetBytes(val);
        return CopyTo(arr, pos, tmp, 0, tmp.Length);
    }

    /// <summary>
    /// 读取byte包中转换为Double
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullDoubleFromByteArr(byte[] arr, int pos, out double val)
    {
        // Defaults to 0.0 so the out value is defined when the range check fails.
        val = 0.0;
        if (!MyPullDataCheck(pos, 8, arr.Length)) {
            return 0;
        }
        
        val = BitConverter.ToDouble(arr, pos);
        return pos + 8;
    }
    #endregion

    #region String
    /// <summary>
    /// String转换成byte
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="val">String值</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushStringToByteArr(byte[] arr, int pos, string val) {
        // Encodes first so the prefix counts UTF-8 bytes, not characters: "é" is one char but two
        // bytes, giving a prefix of 2.
        byte[] bvals = Encoding.UTF8.GetBytes(val);
        int clen = bvals.Length;
        
        // A 0 return means the 4-byte prefix did not fit. If only the body fails the next check,
        // the prefix has already been written into arr.
        pos = PushInt32ToByteArr(arr, pos, clen);
        if (pos == 0 || !MyPushDataCheck(pos, clen, arr.Length)) {
            return 0;
        }
        
        return CopyTo(arr, pos, bvals, 0, clen);
    }
    
    /// <summary>
    /// 读取byte包中转换为String
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="val">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullStringFromByteArr(byte[] arr, int pos, out string val) {
        // val stays null when the range check fails.
        val = null;
        
        int clen;
        // Reads the byte-count prefix, then checks that this many bytes remain after it before
        // copying.
        pos = PullInt32FromByteArr(arr, pos, out clen);
        if (!MyPullDataCheck(pos, clen, arr.Length)) {
            return 0;
        }

        // Copies the body out and decodes it; the returned offset points just past the string,
        // ready for the next Pull call.
        byte[] bvals = new byte[clen];
        CopyTo(bvals, 0, arr, pos, clen);
        val = Encoding.UTF8.GetString(bvals);

        return pos + clen;
    }
    
    /// <summary>
    /// byte[]转换成包
    /// </summary>
    /// <param name="arr">目标数据</param>
    /// <param name="pos">插入位置</param>
    /// <param name="vals">byte[]数据</param>
    /// <param name="len">插入长度</param>
    /// <returns>插入数据所在位置, 0:异常</returns>
    public static int PushBytesToByteArr(byte[] arr, int pos, byte[] vals, int len) {
        // Writes len as the prefix and then only the first len bytes of vals, so len may be
        // shorter than vals.
        pos = PushInt32ToByteArr(arr, pos, len);
        if (pos == 0 || !MyPushDataCheck(pos, len, arr.Length)) {
            return 0;
        }
        
        return CopyTo(arr, pos, vals, 0, len);
    }
    
    /// <summary>
    /// 读取byte包中转换为byte[]
    /// </summary>
    /// <param name="arr">包数据</param>
    /// <param name="pos">读取的起始偏移量</param>
    /// <param name="vals">读取出的值</param>
    /// <returns>读取的数据结束点</returns>
    public static int PullBytesFromByteArr(byte[] arr, int pos, out byte[] vals) {
        // Mirrors PullStringFromByteArr but returns a new array holding the body instead of
        // decoding it.
        vals = null;
        
        int clen;
        pos = PullInt32FromByteArr(arr, pos, out clen);
        if (!MyPullDataCheck(pos, clen, arr.Length)) {
            return 0;
        }
        
        vals = new byte[clen];
        CopyTo(vals, 0, arr, pos, clen);

        return pos + clen;
    }
    #endregion

    #region 加工
    public static void ReplaceChar(byte[] arr, char val, char to)
    {
        // Convert.ToByte throws OverflowException for chars above 255, so only single-byte
        // characters can be matched or written.
        byte bval = System.Convert.ToByte(val);
        byte bto = System.Convert.ToByte(to);

        int alen =  arr.Length;
        // Replaces every matching byte in place across the whole array.
        for (int i = 0; i < alen; i++)
        {
            if (arr[i] == bval)
            {
                arr[i] = bto;
            }
        }
    }
    #endregion

    #region 辅助项目调测的工具
    /// <summary>
    /// Logs each byte as a decimal followed by "_": [1, 255] prints "1_255_  len=2".
    /// </summary>
    public static void PrintBytesValueD(byte[] dat)
    {
        string tstr = string.Empty;
        foreach (byte b in dat)
        {
            tstr += b + "_";
        }
        Debug.Log(tstr + "  len=" + dat.Length);
    }

    public static void PrintBytesValueC(byte[] dat)
    {
        // Decodes as UTF-8 and prints NUL characters as "0" so they stay visible; len counts
        // decoded characters, which can differ from the byte count.
        string rstr = System.Text.Encoding.UTF8.GetString(dat);
        string rec = string.Empty;
        foreach (char c in rstr)
        {
            if (c == 0) {
                rec += "0";
                continue;
            }

            rec += c;
        }
        Debug.Log(rec + "  len=" + rstr.Length);
    }
    #endregion

    #region 打包与解包
    /// <summary>
    /// Packs datas in picture order, one character per value, using the codes listed on SplitData.
    /// Returns null for a null picture or when the counts differ. A first pass sizes the buffer and
    /// a second pass writes into it.
    /// </summary>
    public static byte[] CombinData(string picture, params object[] datas) {
        if (picture == null) {
            return null;
        }

        if (picture.Length != datas.Length) {
            return null;
        }

        int picLen = picture.Length;
        int allLen = 0;
        // Characters outside the known codes add no size here and write nothing below.
        for (int i = 0; i < picLen; i++) {
            switch (picture[i]) {
                case 'i':
                case '4':
                case 'f':
                    allLen += 4;
                    break;
                case 'l':
                case '8':
                case 'd':
                    allLen += 8;
                    break;
                case 'b':
                    allLen += ((byte[])datas[i]).Length + 4;
                    break;
                case 's':
                    // Each string is encoded once and stored back into datas as bytes, so the
                    // second pass treats 's' like 'b'. An object[] passed explicitly is changed by
                    // this.
                    byte[] bys = Encoding.UTF8.GetBytes((string)datas[i]);
                    allLen += bys.Length + 4;
                    datas[i] = bys;
                    break;
            }
        }

        // One spare byte holds a trailing 0: picture "is" with 7 and "ab" needs 4 + (4 + 2) + 1 =
        // 11 bytes.
        allLen += 1;    //补个0

        byte[] res = new byte[allLen];

        int pos = 0;
        for (int i = 0; i < picLen; i++) {
            switch (picture[i]) {
                case 'i':
                    // These casts unbox, so each value must already have the exact type for its
                    // code: a boxed int passed for 'l' throws InvalidCastException.
                    pos = PushInt32ToByteArr(res, pos, (int)datas[i]);
                    break;
                case '4':
                    pos = PushUInt32ToByteArr(res, pos, (UInt32)datas[i]);
                    break;
                case 'f':
                    pos = PushFloatToByteArr(res, pos, (float)datas[i]);
                    break;
                case 'l':
                    pos = PushInt64ToByteArr(res, pos, (Int64)datas[i]);
                    break;
                case '8':
                    pos = PushUInt64ToByteArr(res, pos, (UInt64)datas[i]);
                    break;
                case 'd':
                    pos = PushDoubleToByteArr(res, pos, (double)datas[i]);
                    break;
                case 'b':
                case 's':
                    byte[] bys = (byte[])datas[i];
                    pos = PushBytesToByteArr(res, pos, bys, bys.Length);
                    break;
            }
        }

        // A new byte[] is already zero-filled; this line makes the terminator explicit.
        res[allLen-1] = 0;  //最后为0已便于转化为string

        return res;
    }

#region SplitData
    /// <param name="picture">
    /// b 4B For byte[] arr
    /// i 4B For int_val
    /// 4 4B For uint_val
    /// f 4B For flt_val
    /// l 8B For long_val
    /// 8 8B For ulong_val
    /// d 8B For double_val
    /// s 4.xB for string (utf8 encoded)
    /// </param>
    public static List<object> SplitData(string picture, byte[] datas) {
        // Reads values in picture order from offset 0 and boxes each with the same type CombinData
        // expects. Leftover bytes, such as CombinData's trailing 0, are ignored.
        if (picture == null || datas == null) {
            return null;
        }
       

        List<object> list = new List<object>();

        int picLen = picture.Length;
        int pos = 0;
        for (int i = 0; i < picLen; i++) {
            // res is reset for each character; any failed read discards the whole list and returns
            // null.
            bool res = true;
            switch (picture[i]) {
                case 'i':
                    {
                        int val;
                        pos = PullInt32FromByteArr(datas, pos, out val);
                        // pos > 0 marks success because every successful read from a non-negative
                        // offset returns at least 4, while failures return 0.
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case '4':
                    {
                        uint val;
                        pos = PullUInt32FromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case 'f':
                    {
                        float val;
                        pos = PullFloatFromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case 'l':
                    {
                        Int64 val;
                        pos = PullInt64FromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case '8':
                    {
                        UInt64 val;
                        pos = PullUInt64FromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case 'd':
                    {
                        double val;
                        pos = PullDoubleFromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case 'b': {
                        byte[] val;
                        pos = PullBytesFromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(val);
                        } else {
                            res = false;
                        }
                    }
                    break;
                case 's': {
                        byte[] val;
                        // 'b' and 's' share the length-prefixed layout; 's' only adds UTF-8
                        // decoding of the body.
                        pos = PullBytesFromByteArr(datas, pos, out val);
                        if (pos > 0) {
                            list.Add(Encoding.UTF8.GetString(val));
                        } else {
                            res = false;
                        }
                    }
                    break;
                // Unknown characters are logged and skipped without consuming bytes or adding a
                // list entry.
                default:
                    Debug.Log("SplitData：picture中出现无效字符：" + picture[i]);
                    break;
            }

            if (res == false) {
                Debug.Log("SplitData：数据提取异常，中止操作，返回null。");
                return null;
            }
        }
        
        return list;
    }
#endregion

#endregion

}
