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
        byte[] dst = new byte[16];
        int srcLen = src.Length;
        if (srcLen > dst.Length)
            srcLen = dst.Length;
        Array.Copy(src, dst, srcLen);

        myRijndael.Key = dst;
        myRijndael.IV = dst;
        ICryptoTransform encryptor = myRijndael.CreateEncryptor();

        byte[] cryptData = Encoding.UTF8.GetBytes(text);
        byte[] cryptData2 = encryptor.TransformFinalBlock(cryptData, 0, cryptData.Length);

        return Convert.ToBase64String(cryptData2);
    }

    public static string Decrypt(string text, string key)
    {
        RijndaelManaged myRijndael = new RijndaelManaged();
        myRijndael.Mode = CipherMode.CBC;
        myRijndael.Padding = PaddingMode.PKCS7;
        myRijndael.KeySize = 128;
        myRijndael.BlockSize = 128;

        byte[] src = Convert.FromBase64String(text);
        byte[] key2 = Encoding.UTF8.GetBytes(key);
        byte[] dst = new byte[16];
        int srcLen = key2.Length;
        if (srcLen > dst.Length)
            srcLen = dst.Length;
        Array.Copy(key2, dst, srcLen);

        myRijndael.Key = dst;
        myRijndael.IV = dst;
        ICryptoTransform decryptor = myRijndael.CreateDecryptor();

        byte[] tmp = decryptor.TransformFinalBlock(src, 0, src.Length);

        return Encoding.UTF8.GetString(tmp);
    }
}
