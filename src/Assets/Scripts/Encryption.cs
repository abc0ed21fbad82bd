/*
 * Encrypts and decrypts strings with Rijndael using 128-bit keys and blocks (AES) in CBC mode with
 * PKCS7 padding, producing and accepting Base64 text. Both methods derive key bytes the same way,
 * so text only decrypts with the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Encryption
{
    public static string Encrypt(string text, string key)
    {
        RijndaelManaged myRijndael = new RijndaelManaged();
        myRijndael.Mode = CipherMode.CBC;
        myRijndael.Padding = PaddingMode.PKCS7;
        myRijndael.KeySize = 128;
        myRijndael.BlockSize = 128;

        byte[] src = Encoding.UTF8.GetBytes(key);
        // The UTF-8 key is fitted into 16 bytes: longer keys are cut to their first 16 bytes, and
        // shorter ones leave trailing zeros. For example, a 5-byte key fills bytes 0 to 4.
        byte[] dst = new byte[16];
        int srcLen = src.Length;
        if (srcLen > dst.Length)
            srcLen = dst.Length;
        Array.Copy(src, dst, srcLen);

        myRijndael.Key = dst;
        // The same 16 bytes also serve as the IV, so equal text and key always give equal output.
        myRijndael.IV = dst;
        ICryptoTransform encryptor = myRijndael.CreateEncryptor();

        byte[] plainData = Encoding.UTF8.GetBytes(text);

        return Convert.ToBase64String(encryptor.TransformFinalBlock(plainData, 0, plainData.Length));
    }

    public static string Decrypt(string text, string key)
    {
        RijndaelManaged myRijndael = new RijndaelManaged();
        myRijndael.Mode = CipherMode.CBC;
        myRijndael.Padding = PaddingMode.PKCS7;
        myRijndael.KeySize = 128;
        myRijndael.BlockSize = 128;

        byte[] cryptData = Convert.FromBase64String(text);
        byte[] src = Encoding.UTF8.GetBytes(key);
        byte[] dst = new byte[16];
        int srcLen = src.Length;
        if (srcLen > dst.Length)
            srcLen = dst.Length;
        Array.Copy(src, dst, srcLen);

        myRijndael.Key = dst;
        myRijndael.IV = dst;
        ICryptoTransform decryptor = myRijndael.CreateDecryptor();

        // Throws if the input is not valid Base64 or if the padding does not check out under this
        // key.
        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cryptData, 0, cryptData.Length));
    }
}
