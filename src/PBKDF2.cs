using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class PBKDF2 : SingletonBase<PBKDF2>
{
    private const int kIterations = 10000;
    private const string kSalt = "YOUR_KDF_PASSPHRASE";
    public string encrypt(string source)
    {
        Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(kSalt, kIterations);
        
        TripleDES des = TripleDES.Create();
        des.Key = rfc.GetBytes(16);
        
        MemoryStream stream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(stream, des.CreateEncryptor(), CryptoStreamMode.Write);
        
        byte[] message = new UTF8Encoding(false).GetBytes(source);
        cStream.Write(message, 0, message.Length);
        cStream.FlushFinalBlock();
        cStream.Close();
        
        string retStr = System.Convert.ToBase64String(stream.ToArray());
        
        rfc.Reset();
        
        return retStr;
    }
}
