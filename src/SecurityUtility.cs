/*
 * Encrypts a string with AES in ECB mode using zero padding and a fixed class key, returning
 * Base64. DecryptData reverses this. Both methods must keep identical key, mode and padding
 * settings, or decryption yields garbage.
 */
using UnityEngine; 
using System.Security.Cryptography;
using System.Text;
using System;

/// <summary>  
/// AES selleation  
/// </summary>  
public class SecurityUtility
{
    private const string KEY = "PLACEHOLDER_KEY!";

    //加密方法
    public static string EncryptData(string str)
    {
        RijndaelManaged rDel = new RijndaelManaged();

        rDel.Padding = PaddingMode.Zeros;      //    对称算法的填充方式 
        rDel.Mode = CipherMode.ECB;          //    ecb模式   对称算法的运算模式
        rDel.KeySize = 128;                  //    密钥的大小，以位为单位 
        // The key string's UTF-8 bytes must be exactly 16 bytes to match the 128-bit key size.
        rDel.Key = System.Text.Encoding.UTF8.GetBytes(KEY);
        byte[] bytesToBeEncrypted = System.Text.Encoding.UTF8.GetBytes(str);//待加密的字符串转换为字节数组

        using (ICryptoTransform cTransform = rDel.CreateEncryptor())
        {
            //使用全部选项加密或解密数据流
            byte[] encryptBytes = cTransform.TransformFinalBlock(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
            // Base64 keeps the ciphertext as text. An empty input encrypts to an empty string.
            return Convert.ToBase64String(encryptBytes);
        }
    }

    //解密方法
    public static string DecryptData(string str)
    {
        RijndaelManaged rDel = new RijndaelManaged();
        //解密密钥
        rDel.Padding = PaddingMode.Zeros;      //    对称算法的填充方式 
        rDel.Mode = CipherMode.ECB;          //    ecb模式   对称算法的运算模式
        rDel.KeySize = 128;                  //    密钥的大小，以位为单位 
        rDel.Key = System.Text.Encoding.UTF8.GetBytes(KEY);
        // Throws FormatException if the input is not valid Base64.
        byte[] bytesToBeEncrypted = Convert.FromBase64String(str);
        using (ICryptoTransform cTransform = rDel.CreateDecryptor())
        {
            //使用全部选项加密或解密数据流
            byte[] encryptBytes = cTransform.TransformFinalBlock(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);

            // Zero padding is not stripped on decryption, so the result can end with NUL
            // characters that pad it to a 16-byte boundary.
            return System.Text.Encoding.UTF8.GetString(encryptBytes);
        }
    }
}
