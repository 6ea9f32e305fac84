/*
 * Symmetric string encryption with DES. Text is encoded as UTF-16, encrypted with the constant key
 * used as both key and IV, and returned as Base64; decryption reverses those steps.
 * RegistrationManagement uses this class to write and read its stored registration record. Both
 * methods catch every exception and return null instead.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

public class PwdManager
{
    /// <summary>
    /// 密钥
    /// </summary>
    private const string encryptKey = "XXXX";
    /// <summary>
    /// 加密方法
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string Encryption(string str)
    {
        // Using the same bytes as key and IV means Decryption can rebuild the cipher from the
        // constant alone; a key length DES rejects makes CreateEncryptor throw, ending in null.
        try
        {
            //密钥
            byte[] Bkey = Encoding.Unicode.GetBytes(encryptKey);
            //待加密字符串
            byte[] Btemp = Encoding.Unicode.GetBytes(str);
            //声明加密类
            DESCryptoServiceProvider Des = new DESCryptoServiceProvider();
            //加密后的字节流
            MemoryStream ms = new MemoryStream();
            //定义加密流函数对象
            CryptoStream cryptionStream = new CryptoStream(ms, Des.CreateEncryptor(Bkey, Bkey), CryptoStreamMode.Write);
            //通过加密流转换将源字符串的字节数组放进加密流对象中来进行加密方法的执行
            cryptionStream.Write(Btemp, 0, Btemp.Length);
            //把缓冲区中的最后状态写入基础流
            cryptionStream.FlushFinalBlock();
            //将保存有密文字节的ms转换成字节数组赋值给temp
            byte[] temp = ms.ToArray();
            //关闭加密流
            cryptionStream.Close();
            //关闭MemoryStream对象
            ms.Close();
            //把加密后的value字符串重新编码
            return Convert.ToBase64String(temp);
        }
        catch
        {
            // Any failure, including a null input to GetBytes, yields null; RegistrationManagement
            // treats null like an empty result.
            return null;
        }
      
    }

    /// <summary>
    /// 解密方法
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string Decryption(string str)
    {
        // Input that is not valid Base64, or that fails padding checks on the final block, throws
        // inside the try and yields null.
        try
        {
            //密钥
            byte[] Bkey = Encoding.Unicode.GetBytes(encryptKey);
            //待解密字符串
            byte[] Btemp = Convert.FromBase64String(str);
            //声明解密类
            DESCryptoServiceProvider Des = new DESCryptoServiceProvider();
            //解密后的字节流
            MemoryStream ms = new MemoryStream();
            //定义解密流函数对象
            CryptoStream cryptionStream = new CryptoStream(ms, Des.CreateDecryptor(Bkey, Bkey), CryptoStreamMode.Write);
            //通过解密流转换将源字符串的字节数组放进解密流对象中来进行解密方法的执行
            cryptionStream.Write(Btemp, 0, Btemp.Length);
            //把缓冲区中的最后状态写入基础流
            cryptionStream.FlushFinalBlock();
            //将保存有明文字节的ms转换成字节数组赋值给temp
            byte[] temp = ms.ToArray();
            //关闭解密流
            cryptionStream.Close();
            //关闭MemoryStream对象
            ms.Close();
            // Decodes as UTF-16 to mirror Encryption; a different encoding here would garble the
            // text even when decryption succeeds.
            return Encoding.Unicode.GetString(temp);
        }
        catch
        {
            return null;
        }
        
    }
}
