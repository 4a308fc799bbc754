/*
 * Encrypts and decrypts strings with DES, deriving both the 8-byte key and IV from the secret
 * itself. Crypt returns Base64 of the text's UTF-16 bytes and Decrypt reverses it, so both sides
 * need the same secret.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class KeyChainCrypto
{
    private static void GetKeys(string secret, out byte[] key, out byte[] iv)
    {//KeyChain 约定： key和iv依赖字符串secret。而不是随机生成。
        byte[] bSecret = Encoding.UTF8.GetBytes(secret);
        key = new byte[8];
        iv = new byte[8];
        // The key is the secret's first 8 UTF-8 bytes, padded with its last byte; for example
        // "abc" gives a,b,c,c,c,c,c,c.
        for (int i = 0; i < key.Length; ++i)
        {
            if (bSecret.Length <= i)
            {
                key[i] = bSecret[bSecret.Length - 1];
            }
            else
            {
                key[i] = bSecret[i];
            }
        }
        // The IV is the bytes taken from the end backwards, padded with the first byte; "abc"
        // gives c,b,a,a,a,a,a,a.
        for (int i = 0; i < iv.Length; ++i)
        {
            if (bSecret.Length - 1 - i < 0)
            {
                iv[i] = bSecret[0];
            }
            else
            {
                iv[i] = bSecret[bSecret.Length - 1 - i];
            }
        }
    }
    public static string Crypt(string text, string secret)
    {
        byte[] key, iv;
        GetKeys(secret, out key, out iv);
        SymmetricAlgorithm sa = DES.Create();
        ICryptoTransform ct = sa.CreateEncryptor(key, iv);
        // Encoding.Unicode is UTF-16, and Decrypt must decode with the same encoding to get the
        // text back.
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        byte[] en = ct.TransformFinalBlock(bytes, 0, bytes.Length);
        return Convert.ToBase64String(en);
    }

    public static string Decrypt(string text, string secret)
    {
        byte[] key, iv;
        GetKeys(secret, out key, out iv);
        SymmetricAlgorithm sa = DES.Create();
        ICryptoTransform ct = sa.CreateDecryptor(key, iv);
        byte[] bytes = Convert.FromBase64String(text);
        byte[] ena = ct.TransformFinalBlock(bytes, 0, bytes.Length);
        return Encoding.Unicode.GetString(ena);
    }
}
