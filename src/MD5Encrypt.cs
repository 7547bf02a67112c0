/*
 * Hashes the UTF-8 bytes of a string with MD5 and returns the 16-byte digest as 32 lowercase hex
 * characters, treating null as an empty string.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 密码加密：MD5 十六进制小写摘要
/// </summary>
public static class MD5Encrypt
{
    public static string Encrypt(string strPlain)
    {
        if (strPlain == null)
        {
            strPlain = string.Empty;
        }
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strPlain));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; i++)
            {
                // x2 writes each byte as two lowercase hex digits and keeps the leading zero, so
                // byte 10 becomes 0a.
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
