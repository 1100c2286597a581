/*
 * Hashes a string's bytes in the system default encoding with MD5. It returns the 16 hash bytes as
 * uppercase hex pairs joined by hyphens.
 */
using System;
using System.Text;
using System.Security.Cryptography;


public sealed class clsMd5
{   
    public string Encrypt(string originalData)
    {
        Byte[] originalBytes;
        Byte[] encodedBytes;
        MD5 md5;

        md5 = new MD5CryptoServiceProvider();
        originalBytes = Encoding.Default.GetBytes(originalData);
        encodedBytes = md5.ComputeHash(originalBytes);

        return BitConverter.ToString(encodedBytes);
    }
}
