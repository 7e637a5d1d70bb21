/*
 * Byte and string helpers shared by the state classes. StrToByte copies a string's UTF-8 bytes
 * into a caller-supplied buffer. Str2Hex turns pairs of uppercase hex digits into bytes;
 * PartZoneState and RfState build their bitmaps this way. byte2d and byte2hexd render single bytes
 * as readable text, and hex2d and hex2hexd apply them across a buffer for the ByteToStr dump
 * variants. Time formatting and fixed-length compare and copy helpers round out the class.
 */
using System;
using System.Text;

static class Str
{
    // Convert string to byte array
    // len_src не обязательно равен количеству символов
    public static int StrToByte(ref byte[] b, string s)
    {
        // b must be large enough for every UTF-8 byte; the copy starts at index 0 and is not
        // bounds-checked against the string.
        int len_src = System.Text.Encoding.UTF8.GetByteCount(s);
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(s);
        for (int i = 0; i < len_src; i++)
        {
            b[i] = byteArray[i];
        }
        return len_src;
    }
    // Convert string to byte array
    // len_src не обязательно равен количеству символов
    public static int StrToByte(ref byte[] b, int StartIndex, string s)
    {
        int len_src = System.Text.Encoding.UTF8.GetByteCount(s);
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(s);
        for (int i = 0; i < len_src; i++)
        {
            b[i + StartIndex] = byteArray[i];
        }
        return len_src;
    }
    
    // Convert byte array to string
    public static string ByteToStr(byte[] b, int len)
    {
        return System.Text.Encoding.Default.GetString(b, 0, len);
    }
    public static string ByteToStr(byte[] b, int startInd, int endInd)
    {
        // Spans longer than 4096 bytes return an empty string instead of being decoded.
        int len = endInd - startInd;
        const int MAX_LEN = 4096;
        if (len > MAX_LEN)
        {
            return "";
        }
        return System.Text.Encoding.Default.GetString(b, startInd, len);
    }
    public static string ByteToStrD(byte[] b, int len_src)
    {
        int outlen = 0;
        // Four bytes per input byte, which is the most byte2d writes for one byte.
        byte[] str_bt = new byte[len_src * 4];
        outlen += hex2d(ref str_bt, outlen, b, 0, len_src);
        return System.Text.Encoding.Default.GetString(str_bt, 0, outlen);
    }
    public static string ByteToStrHex(byte[] b, int len_src)
    {
        int outlen = 0;
        // byte2hexd writes exactly six bytes per input byte, for example 0x1F becomes " 0x1F ".
        byte[] str_bt = new byte[len_src * 6];
        outlen += hex2hexd(ref str_bt, outlen, b, 0, len_src);
        return ByteToStr(str_bt, outlen);
    }
    /// <summary>
    /// Only the low 8 bits of ind are used, as two uppercase hex digits; 26 gives "read1A\r".
    /// </summary>
    public static string strdump_read(int ind)
    {
        byte v;
        byte[] str_bt = new byte[2];
        v = (byte)((ind >> 4) & 0x0f);
        if (v < 10)
        {
            str_bt[0] = (byte)(v + '0');
        }
        else
        {
            str_bt[0] = (byte)(v + 'A' - 10);
        }
        v = (byte)(ind & 0x0f);
        if (v < 10)
        {
            str_bt[1] = (byte)(v + '0');
        }
        else
        {
            str_bt[1] = (byte)(v + 'A' - 10);
        }
        return "read" + ByteToStr(str_bt, 2) + "\r";
    }
    /// <summary>
    /// The string's integer value; 0 when it is empty or not a number.
    /// </summary>
    public static int StrToInt(string s)
    {
        int res;
        if (int.TryParse(s, out res))
        {
            return res;
        }
        return 0;
    }
    public static int GetTime(ref byte[] dst)
    {
        string dt = System.DateTime.Now.ToString("HH:mm:ss.fff");
        // dst is replaced with a new array; the returned count equals its length, which is 12 for
        // this format.
        dst = System.Text.Encoding.UTF8.GetBytes(dt);
        return System.Text.Encoding.UTF8.GetByteCount(dt);
    }
    public static string GetTime(string src)
    {
        return System.DateTime.Now.ToString(src);
    }
    public static string GetTime()
    {
        return System.DateTime.Now.ToString("HH:mm:ss");
    }
    /// <summary>
    /// Returns 255 as the marker for anything that is not a hex digit, including lowercase a-f.
    /// </summary>
    public static byte char2bcd(byte bt)
    {
        byte r;
        int b = bt;
        if (b >= '0' && b <= '9')
        {
            r = (byte)(b - '0');
        }
        else
        {
            if (b >= 'A' && b <= 'F')
            {
                r = (byte)(b - ('A' - 10));
            }
            else
            {
                r = 255;
            }
        }
        return r;
    }
    /// <summary>
    /// Reads pairs of characters, high digit first, so "0A3F" with len_src 4 writes 0x0A and 0x3F
    /// and returns 2. It returns 0 at the first bad digit, but bytes decoded before that are
    /// already written to dst.
    /// </summary>
    public static int Str2Hex(ref byte[] dst, byte[] src, int StartIndex, int len_src)
    {
        int hb;
        int lb;
        int len_dst = 0;
        for (int i = StartIndex; i < StartIndex + len_src; i += 2)
        {
            hb = char2bcd(src[i]);
            if (hb == 255)
            {
                return 0;
            }
            hb <<= 4;
            lb = char2bcd(src[i + 1]);
            if (lb == 255)
            {
                return 0;
            }
            dst[len_dst++] = (byte)(hb + lb);
        }
        return len_dst;
    }
    /// <summary>
    /// Compares only the first len bytes; len 0 returns true.
    /// </summary>
    public static bool strncmp3(byte[] s1, byte[] s2, int len)
    {
        for (int i = 0; i < len; i++)
        {
            if (s1[i] != s2[i])
            {
                return false;
            }
        }
        return true;
    }
    public static void strncpy3(ref byte[] dst, byte[] src, int len)
    {
        for (int i = 0; i < len; i++)
        {
            dst[i] = src[i];
        }
    }
    public static int strncpy3(ref byte[] dst, int dst_ind, byte[] src, int src_ind, int len)
    {
        for (int i = 0; i < len; i++)
        {
            dst[i + dst_ind] = src[i + src_ind];
        }
        return len;
    }
    /// <summary>
    /// Printable bytes from space to 127 are copied as they are. Other bytes become four
    /// characters: 0x0D becomes " 0D ". Returns 1 or 4.
    /// </summary>
    public static int byte2d(ref byte[] dst, int st, byte b)
    {
        int len_dst = 0;
        if (b < ' ' || b > 127)
        {
            dst[st + len_dst++] = (byte)' ';
            int v = ((b >> 4) & 0x0f);
            byte k;
            if (v < 10)
            {
                k = (byte)(v + '0');
            }
            else
            {
                k = (byte)(v + 'A' - 10);
            }
            dst[st + len_dst++] = k;
            v = (b & 0x0f);
            if (v < 10)
            {
                k = (byte)(v + '0');
            }
            else
            {
                k = (byte)(v + 'A' - 10);
            }
            dst[st + len_dst++] = k;
            dst[st + len_dst++] = (byte)' ';
        }
        else
        {
            dst[st + len_dst++] = b;
        }
        return len_dst;
    }
    public static int byte2hexd(ref byte[] dst, int st, byte b)
    {
        int len_dst = 0;

        dst[st + len_dst++] = (byte)' ';
        dst[st + len_dst++] = (byte)'0';
        dst[st + len_dst++] = (byte)'x';

        int v = ((b >> 4) & 0x0f);
        byte k;
        if (v < 10)
        {
            k = (byte)(v + '0');
        }
        else
        {
            k = (byte)(v + 'A' - 10);
        }
        dst[st + len_dst++] = k;
        v = (b & 0x0f);
        if (v < 10)
        {
            k = (byte)(v + '0');
        }
        else
        {
            k = (byte)(v + 'A' - 10);
        }
        dst[st + len_dst++] = k;
        dst[st + len_dst++] = (byte)' ';

        return len_dst;
    }
    
    public static int hex2hexd(ref byte[] dst, byte[] src, int len_src)
    {
        int i;
        int ret_len = 0;
        for (i = 0; i < len_src; i++)
        {
            ret_len += byte2hexd(ref dst, ret_len, src[i]);
        }
        return ret_len;
    }
    /// <summary>
    /// Renders into a temporary buffer, then copies to dst at dst_ind. The result length is
    /// 6*len_src, and dst must have room for it.
    /// </summary>
    public static int hex2hexd(ref byte[] dst, int dst_ind, byte[] src, int src_ind, int len_src)
    {
        int i;
        int ret_len = 0;
        byte[] str_bt = new byte[len_src * 8];
        for (i = src_ind; i < src_ind + len_src; i++)
        {
            ret_len += byte2hexd(ref str_bt, ret_len, src[i]);
        }
        for (i = 0; i < ret_len; i++)
        {
            dst[i + dst_ind] = str_bt[i];
        }
        return ret_len;
    }
    /// <summary>
    /// Same copy scheme as hex2hexd, but uses byte2d, so each input byte adds 1 or 4 bytes.
    /// </summary>
    public static int hex2d(ref byte[] dst, int dst_ind, byte[] src, int src_ind, int len_src)
    {
        int i;
        int ret_len = 0;
        byte[] str_bt = new byte[len_src * 8];
        for (i = src_ind; i < src_ind + len_src; i++)
        {
            ret_len += byte2d(ref str_bt, ret_len, src[i]);
        }
        for (i = 0; i < ret_len; i++)
        {
            dst[i + dst_ind] = str_bt[i];
        }
        return ret_len;
    }    
}
