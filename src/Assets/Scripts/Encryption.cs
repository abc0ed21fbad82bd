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

        // 暗号文ごとに新しい IV を作り、鍵はキー文字列全体から IV を塩にして導く (IV は暗号文の先頭に付ける)
        myRijndael.GenerateIV();
        myRijndael.Key = new Rfc2898DeriveBytes(src, myRijndael.IV, 10000, HashAlgorithmName.SHA256).GetBytes(16);
        ICryptoTransform encryptor = myRijndael.CreateEncryptor();

        byte[] cryptData = Encoding.UTF8.GetBytes(text);
        byte[] cryptData2 = encryptor.TransformFinalBlock(cryptData, 0, cryptData.Length);
        byte[] dst = new byte[16 + cryptData2.Length];
        Array.Copy(myRijndael.IV, dst, 16);
        Array.Copy(cryptData2, 0, dst, 16, cryptData2.Length);

        return Convert.ToBase64String(dst);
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
        Array.Copy(src, dst, 16);

        myRijndael.IV = dst;
        myRijndael.Key = new Rfc2898DeriveBytes(key2, dst, 10000, HashAlgorithmName.SHA256).GetBytes(16);
        ICryptoTransform decryptor = myRijndael.CreateDecryptor();

        byte[] tmp = decryptor.TransformFinalBlock(src, 16, src.Length - 16);

        return Encoding.UTF8.GetString(tmp);
    }
}
