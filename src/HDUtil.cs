using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The save's file format: AES (CBC, PKCS7) with a fixed key, kept as Base64 in PlayerPrefs
/// "SaveData".
/// </summary>
public class HDUtil
{
    public static readonly HDUtil instance = new HDUtil();

    const string SaveKey = "HDSaveData_Key01";
    const string SaveIV = "HDSaveData_IV_01";

    public void EncryptFile(byte[] bytes)
    {
        using (Aes aes = CreateAes())
        {
            byte[] cipher = aes.EncryptCbc(bytes, aes.IV);

            PlayerPrefs.SetString("SaveData", Convert.ToBase64String(cipher));
            PlayerPrefs.Save();
        }
    }

    public byte[] DecryptFile(byte[] bytes)
    {
        using (Aes aes = CreateAes())
        {
            return aes.DecryptCbc(bytes, aes.IV);
        }
    }

    Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(SaveKey);
        aes.IV = Encoding.UTF8.GetBytes(SaveIV);
        return aes;
    }
}
