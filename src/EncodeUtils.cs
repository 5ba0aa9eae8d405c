/*
 * MD5 of a text as lower-case hex, for the request signatures.
 */
using System.Security.Cryptography;
using System.Text;

public class EncodeUtils
{
    public static string MD5Hash(string input)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
