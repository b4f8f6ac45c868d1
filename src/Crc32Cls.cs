/*
 * Computes the CRC-32 of a string's UTF-8 bytes with a 256-entry table built on the first call;
 * BundleEditor stores the result for each asset path.
 */
using System.Text;

/// <summary>
/// 字符串的CRC32（UTF-8字节）
/// </summary>
public class Crc32Cls
{
    private static uint[] table;

    public static ulong GetCRC32Str(string str)
    {
        if (table == null)
        {
            uint[] t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                t[i] = c;
            }
            table = t;
        }
        uint crc = 0xFFFFFFFFu;
        foreach (byte b in Encoding.UTF8.GetBytes(str))
        {
            // Each byte picks a table entry by the low byte of crc XOR the input, then eight bits
            // are shifted out.
            crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
        }
        return crc ^ 0xFFFFFFFFu;
    }
}
