using System;
using System.Security.Cryptography;

/// <summary>
/// 和服务器对接的加解密: AES-CBC with the default key (before any session) or the session key, and
/// the client's RSA key pair (PKCS#1 v1.5, public keys as SubjectPublicKeyInfo DER).
/// </summary>
public class DockingCS
{
    //默认AES密钥和初始化矢量, 服务器持有相同的值
    private static readonly byte[] DEF_AES_KEY = { 0x3A, 0x91, 0x5C, 0xE2, 0x07, 0xB4, 0x6F, 0x18, 0xD3, 0x2B, 0x84, 0x4E, 0xA9, 0x70, 0x1D, 0xC6 };
    private static readonly byte[] DEF_AES_IV = { 0x52, 0x0E, 0xF7, 0x9B, 0x23, 0xC8, 0x65, 0x3D, 0xAE, 0x14, 0x7A, 0xE9, 0x40, 0xB1, 0x86, 0x5F };
    //RSA密钥长度 (位)
    private const int RSA_KEY_BITS = 1024;
    //PKCS#1 v1.5 每块的填充字节数
    private const int RSA_PADDING = 11;

    private static readonly object m_Lock = new object();
    //客户端的RSA密钥对, 第一次使用时生成
    private static RSA m_Rsa;

    private static RSA ClientRsa
    {
        get
        {
            lock (m_Lock)
            {
                if (m_Rsa == null)
                {
                    m_Rsa = RSA.Create(RSA_KEY_BITS);
                }
                return m_Rsa;
            }
        }
    }

    #region AES
    /// <summary>
    /// 默认密钥加密
    /// </summary>
    public static byte[] AesCBCEncrpt(byte[] data)
    {
        return AesCBCEncrpt(data, DEF_AES_KEY, DEF_AES_IV, DEF_AES_KEY.Length);
    }

    /// <summary>
    /// The first keyLen bytes of key are the AES key; PKCS7 padding.
    /// </summary>
    public static byte[] AesCBCEncrpt(byte[] data, byte[] key, byte[] iv, int keyLen)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Head(key, keyLen);
            return aes.EncryptCbc(data, Head(iv, aes.BlockSize / 8), PaddingMode.PKCS7);
        }
    }

    /// <summary>
    /// 默认密钥解密; null when the data is not a ciphertext of this key.
    /// </summary>
    public static byte[] AesCBCDecrpt(byte[] data)
    {
        return AesCBCDecrpt(data, DEF_AES_KEY, DEF_AES_IV, DEF_AES_KEY.Length);
    }

    public static byte[] AesCBCDecrpt(byte[] data, byte[] key, byte[] iv, int keyLen)
    {
        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Head(key, keyLen);
                return aes.DecryptCbc(data, Head(iv, aes.BlockSize / 8), PaddingMode.PKCS7);
            }
        }
        catch (CryptographicException e)
        {
            UnityEngine.Debug.LogError("[DockingCS] AES 解密失败: " + e.Message);
            return null;
        }
    }

    private static byte[] Head(byte[] arr, int len)
    {
        byte[] res = new byte[len];
        Array.Copy(arr, res, len);
        return res;
    }
    #endregion

    #region RSA
    /// <summary>
    /// 客户端RSA密钥的长度 (字节), also the length of one encrypted block.
    /// </summary>
    public static int RsaPublicKeySize()
    {
        return ClientRsa.KeySize / 8;
    }

    /// <summary>
    /// 客户端的RSA公钥 (SubjectPublicKeyInfo DER)
    /// </summary>
    public static byte[] RsaGetPublicKey()
    {
        return ClientRsa.ExportSubjectPublicKeyInfo();
    }

    /// <summary>
    /// Encrypts data of any length under pubKey, block by block: each block of at most
    /// (key size - 11) bytes becomes one key-size block of the result.
    /// </summary>
    public static byte[] RsaPublicEncrypt(byte[] pubKey, byte[] data)
    {
        using (RSA rsa = RSA.Create())
        {
            int read;
            rsa.ImportSubjectPublicKeyInfo(pubKey, out read);
            return RsaBlocks(data, rsa.KeySize / 8 - RSA_PADDING, b => rsa.Encrypt(b, RSAEncryptionPadding.Pkcs1));
        }
    }

    /// <summary>
    /// Decrypts with the client's private key, one key-size block at a time; null when the data
    /// was not encrypted to the client's public key.
    /// </summary>
    public static byte[] RsaPrivateDecrpty(byte[] data)
    {
        RSA rsa = ClientRsa;
        try
        {
            return RsaBlocks(data, rsa.KeySize / 8, b => rsa.Decrypt(b, RSAEncryptionPadding.Pkcs1));
        }
        catch (CryptographicException e)
        {
            UnityEngine.Debug.LogError("[DockingCS] RSA 解密失败: " + e.Message);
            return null;
        }
    }

    private static byte[] RsaBlocks(byte[] data, int blockLen, Func<byte[], byte[]> fun)
    {
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        for (int pos = 0; pos < data.Length; pos += blockLen)
        {
            byte[] block = new byte[Math.Min(blockLen, data.Length - pos)];
            Array.Copy(data, pos, block, 0, block.Length);
            byte[] res = fun(block);
            ms.Write(res, 0, res.Length);
        }
        return ms.ToArray();
    }
    #endregion
}
