/*
 * Guards the player's gold, diamond and game-center ticket counts by keeping a DES-encrypted hex
 * copy of each beside the plain value in the current GameData. The data property rebuilds those
 * copies whenever DataManager's current data object changes. Each Change method decrypts its copy,
 * puts the plain field back to that value if the two differ, applies the change with a floor of
 * zero and a cap of MaxSize, then re-encrypts. DESEncrypt does the conversion with a key derived
 * from the device identifier.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

public static class DESEncrypt
{
    /// <summary>
    /// Encodes the text, encrypts it with the key bytes used as both key and IV, and returns two
    /// uppercase hex digits per ciphertext byte, so byte 0x0A becomes "0A". Exceptions are only
    /// logged, and the method returns whatever was produced up to that point.
    /// </summary>
    public static string Encrypt(string pToEncrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);
        try
        {
            // DES takes an 8-byte key and IV, so sKey must encode to 8 ASCII bytes; if the setter
            // throws, the exception is only logged.
            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
        try
        {
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        StringBuilder ret = new StringBuilder();
        try
        {
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        return ret.ToString();
    }

    /// <summary>
    /// Reverses Encrypt: each pair of hex characters becomes one byte, so "0AFF" gives {0x0A,
    /// 0xFF}, and an odd trailing character is dropped by the integer halving. The plaintext is
    /// read back with the same Encoding.Default that Encrypt used.
    /// </summary>
    public static string Decrypt(string pToDecrypt, string sKey)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
        try
        {
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        try
        {
            des.Key = Encoding.ASCII.GetBytes(sKey);
            des.IV = Encoding.ASCII.GetBytes(sKey);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
        try
        {
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.ToString());
        }
        return Encoding.Default.GetString(ms.ToArray());
    }
}

public static class GameDataUtil
{
    /// <summary>
    /// Upper bound for all three values; a gain that would pass it is clamped to this rather than
    /// rejected.
    /// </summary>
    public const int MaxSize = 9999999;
    private static string _gold;
    private static string _diamond;
    private static string _gamecenterTicket;
    /// <summary>
    /// Cached once per run from SystemInfo.deviceUniqueIdentifier by the key property below.
    /// </summary>
    private static string _key;
    private static GameData _data;

    private static string key
    {
        get
        {
            // Builds eight characters: the identifier's first two and last two characters,
            // alternated with four fixed characters, which gives the 8 bytes DES needs once
            // ASCII-encoded.
            if (string.IsNullOrEmpty(_key))
            {
                string temp = SystemInfo.deviceUniqueIdentifier;
                int length = temp.Length;
                _key = new StringBuilder()
                    .Append(temp[0])
                    .Append("F")
                    .Append(temp[1])
                    .Append("6")
                    .Append(temp[length - 1])
                    .Append("u")
                    .Append(temp[length - 2])
                    .Append("V")
                    .ToString();
            }

            return _key;
        }
    }

    /// <summary>
    /// Returns null when DataManager.I is missing; otherwise returns the current GameData after
    /// making sure the three encrypted copies belong to it.
    /// </summary>
    private static GameData data
    {
        get
        {
            DataManager dataManager = DataManager.I;

            if (dataManager == null)
            {
                return null;
            }

            // A different data object makes the old copies stale, so all three are rebuilt from
            // the new plain values.
            if (_data != dataManager.currData)
            {
                _data = dataManager.currData;
                _gold = DESEncrypt.Encrypt(_data.gold.ToString(), key);
                _diamond = DESEncrypt.Encrypt(_data.diamond.ToString(), key);
                _gamecenterTicket = DESEncrypt.Encrypt(_data.gamecenterTicket.ToString(), key);
            }
            else
            {
                // Same object: only copies never made are filled in, so existing copies keep the
                // last value written through the Change methods.
                if (string.IsNullOrEmpty(_gold))
                {
                    _gold = DESEncrypt.Encrypt (_data.gold.ToString (), key);
                }

                if (string.IsNullOrEmpty(_diamond))
                {
                    _diamond = DESEncrypt.Encrypt (_data.diamond.ToString (), key);
                }

                if (string.IsNullOrEmpty(_gamecenterTicket))
                {
                    _gamecenterTicket = DESEncrypt.Encrypt (_data.gamecenterTicket.ToString (), key);
                }
            }

            return _data;
        }
    }

    /// <summary>
    /// Reads the plain field directly; only the Change methods compare it with the encrypted copy.
    /// </summary>
    public static int GetGold()
    {
        return data.gold;
    }

    public static int GetDiamond()
    {
        return data.diamond;
    }

    public static int GetGameCenterTicket()
    {
        return data.gamecenterTicket;
    }

    /// <summary>
    /// Returns false when there is no data or the result would go below zero, and gold is then
    /// unchanged; an amount of 0 returns true without touching anything.
    /// </summary>
    public static bool ChangeGold(int amount)
    {
        if (data == null)
        {
            return false;
        }

        if (amount != 0)
        {
            // The decrypted copy, not _data.gold, is taken as the old value.
            int oldValue = System.Convert.ToInt32(DESEncrypt.Decrypt(_gold, key));
            if (oldValue + amount < 0)
            {
                Debug.LogWarning("[Error] 超出计算范围");
                return false;
            }

            // If the plain field no longer matches the copy, it is reset to the copy and a warning
            // is logged before the change is applied; for example copy 120, field 5000 and amount
            // -20 give gold 100.
            if (_data.gold != oldValue)
            {
                _data.gold = oldValue;
                Debug.LogWarning (string.Format("[Warn] 金币数值已被修正为{0}", oldValue));
            }

            _data.gold += amount;
            // Gains past the cap are clamped: 9999990 plus 50 stores 9999999.
            if (_data.gold > MaxSize)
            {
                _data.gold = MaxSize;
            }

            // Re-encrypts so that the copy matches the new value at the next check.
            _gold = DESEncrypt.Encrypt(_data.gold.ToString(), key);
        }

        return true;
    }

    /// <summary>
    /// Follows the same steps as ChangeGold, on diamond and its encrypted copy.
    /// </summary>
    public static bool ChangeDiamond(int amount)
    {
        if (data == null)
        {
            return false;
        }

        if (amount != 0)
        {
            int oldValue = System.Convert.ToInt32(DESEncrypt.Decrypt(_diamond, key));
            if (oldValue + amount < 0)
            {
                Debug.LogWarning("[Error] 超出计算范围");
                return false;
            }

            if (_data.diamond != oldValue)
            {
                _data.diamond = oldValue;
                Debug.LogWarning (string.Format("[Warn] 钻石数值已被修正为{0}", oldValue));
            }
            _data.diamond += amount;
            if (_data.diamond > MaxSize)
            {
                _data.diamond = MaxSize;
            }
            _diamond = DESEncrypt.Encrypt(_data.diamond.ToString(), key);
        }

        return true;
    }

    /// <summary>
    /// Follows the same steps as ChangeGold, on the game-center ticket count; ticket is the signed
    /// change.
    /// </summary>
    public static bool ChangeGCTicket(int ticket)
    {
        if (data == null)
        {
            return false;
        }

        if (ticket != 0)
        {
            int oldValue = System.Convert.ToInt32(DESEncrypt.Decrypt(_gamecenterTicket, key));
            if (oldValue + ticket < 0)
            {
                Debug.LogWarning("[Error] 超出计算范围");
                return false;
            }

            if (_data.gamecenterTicket != oldValue)
            {
                _data.gamecenterTicket = oldValue;

                Debug.LogWarning (string.Format("[Warn] 游戏券数值已被修正为{0}", oldValue));
            }
            _data.gamecenterTicket += ticket;
            if (_data.gamecenterTicket > MaxSize)
            {
                _data.gamecenterTicket = MaxSize;
            }
            _gamecenterTicket = DESEncrypt.Encrypt(_data.gamecenterTicket.ToString(), key);
        }

        return true;
    }
}
