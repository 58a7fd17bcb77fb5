// Stand-in of the ZDatabase key-value store plug-in and its MonoSingleton base: records kept in
// memory by key; the Enc forms keep the value AES-encrypted and decrypt it on read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;

    /// <summary>The one instance, found in the scene or made on a new object kept across scenes.</summary>
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = (T)FindObjectOfType(typeof(T)) ?? new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }
}

public class ZDatabase : MonoSingleton<ZDatabase>
{
    private readonly Dictionary<string, string> records = new Dictionary<string, string>();
    private readonly Aes aes = Aes.Create();

    public void Write(string key, string value) { records[key] = value; }
    public void Write(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
    public void Write(string key, float value) { Write(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    public void Write(string key, Vector3 value) { Write(key, Text(value)); }

    public void WriteEnc(string key, string value) { records[key] = Encrypt(value); }
    public void WriteEnc(string key, int value) { WriteEnc(key, value.ToString(CultureInfo.InvariantCulture)); }
    public void WriteEnc(string key, float value) { WriteEnc(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    public void WriteEnc(string key, Vector3 value) { WriteEnc(key, Text(value)); }

    public string ReadString(string key)
    {
        string value;
        return records.TryGetValue(key, out value) ? value : null;
    }

    public int ReadInt(string key) { return ToInt(ReadString(key)); }
    public float ReadFloat(string key) { return ToFloat(ReadString(key)); }
    public Vector3 ReadVector3(string key) { return ToVector3(ReadString(key)); }

    public string ReadEncString(string key)
    {
        string value = ReadString(key);
        return value == null ? null : Decrypt(value);
    }

    public int ReadEncInt(string key) { return ToInt(ReadEncString(key)); }
    public float ReadEncFloat(string key) { return ToFloat(ReadEncString(key)); }
    public Vector3 ReadEncVector3(string key) { return ToVector3(ReadEncString(key)); }

    private string Encrypt(string value)
    {
        aes.GenerateIV();
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
        byte[] stored = new byte[aes.IV.Length + cipher.Length];
        aes.IV.CopyTo(stored, 0);
        cipher.CopyTo(stored, aes.IV.Length);
        return Convert.ToBase64String(stored);
    }

    private string Decrypt(string value)
    {
        byte[] stored = Convert.FromBase64String(value);
        return Encoding.UTF8.GetString(aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16)));
    }

    private static string Text(Vector3 v) { return string.Join(",", new[] { v.x, v.y, v.z }.Select(f => f.ToString("R", CultureInfo.InvariantCulture))); }

    private static int ToInt(string value) { return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture); }
    private static float ToFloat(string value) { return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture); }

    private static Vector3 ToVector3(string value)
    {
        if (value == null)
        {
            return Vector3.zero;
        }
        string[] parts = value.Split(',');
        return new Vector3(ToFloat(parts[0]), ToFloat(parts[1]), ToFloat(parts[2]));
    }
}
