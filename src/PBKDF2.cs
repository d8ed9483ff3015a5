/*
 * Encrypts and decrypts strings with Triple DES under a key derived by PBKDF2. The key comes from
 * a fixed passphrase, a random 8-byte salt and 10000 iterations. Output and input are Base64 text,
 * and the class is reached as a singleton through SingletonBase.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class PBKDF2 : SingletonBase<PBKDF2>
{
    private const int kIterations = 10000;
    private const int kSaltSize = 8;
    private const string kPassphrase = "YOUR_KDF_PASSPHRASE";
    // The output holds the random salt and IV before the cipher text, so decrypt can rebuild the key.
    public string encrypt(string source)
    {
        // This constructor makes a fresh random salt, so encrypting the same text twice gives
        // different output.
        Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(kPassphrase, kSaltSize, kIterations);
        
        TripleDES des = TripleDES.Create();
        // Sixteen bytes give a two-key Triple DES key.
        des.Key = rfc.GetBytes(16);
        
        MemoryStream stream = new MemoryStream();
        stream.Write(rfc.Salt, 0, kSaltSize);
        stream.Write(des.IV, 0, des.IV.Length);
        CryptoStream cStream = new CryptoStream(stream, des.CreateEncryptor(), CryptoStreamMode.Write);
        
        byte[] message = new UTF8Encoding(false).GetBytes(source);
        cStream.Write(message, 0, message.Length);
        cStream.FlushFinalBlock();
        cStream.Close();
        
        string retStr = System.Convert.ToBase64String(stream.ToArray());
        
        rfc.Reset();
        
        return retStr;
    }

    public string decrypt(string source)
    {
        // The decoded bytes hold the salt (8 bytes), then the IV (8 bytes, the 64-bit block size
        // divided by 8), then the cipher text from offset 16. Input shorter than 16 bytes makes
        // the copies throw, and altered input can make the final block throw.
        byte[] data = System.Convert.FromBase64String(source);
        byte[] salt = new byte[kSaltSize];
        System.Array.Copy(data, salt, kSaltSize);
        Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(kPassphrase, salt, kIterations);

        TripleDES des = TripleDES.Create();
        des.Key = rfc.GetBytes(16);
        byte[] iv = new byte[des.BlockSize / 8];
        System.Array.Copy(data, kSaltSize, iv, 0, iv.Length);
        des.IV = iv;

        MemoryStream stream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(stream, des.CreateDecryptor(), CryptoStreamMode.Write);

        int offset = kSaltSize + iv.Length;
        cStream.Write(data, offset, data.Length - offset);
        cStream.FlushFinalBlock();
        cStream.Close();

        string retStr = new UTF8Encoding(false).GetString(stream.ToArray());

        rfc.Reset();

        return retStr;
    }
}
