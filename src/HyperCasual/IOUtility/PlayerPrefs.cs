/*
 * Stores values in Unity's PlayerPrefs as encrypted strings. Each type is turned into a string,
 * using invariant culture for ints and JsonUtility for objects, then encrypted with one shared Enc
 * and saved at once. Loading reverses this; a missing key, a decrypt failure or an unparsable
 * value gives the default, or null for objects.
 */
using System.Globalization;
using HyperCasual.Storages;
using UnityEngine;

namespace HyperCasual.IOUtility
{
    /// <summary>
    /// Values kept encrypted in Unity's PlayerPrefs. A missing or unreadable value gives the
    /// default.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// One Enc instance serves every key.
        /// </summary>
        private static readonly Enc enc = new Enc("ENCRYPTION_KEY_PLACEHOLDER", "PlayerPrefs");

        private static string LoadEncryptedString(string key)
        {
            // A missing key returns null without decrypting anything.
            if (!UnityEngine.PlayerPrefs.HasKey(key))
            {
                return null;
            }
            try
            {
                return enc.DecryptString(UnityEngine.PlayerPrefs.GetString(key));
            }
            catch (System.Exception e)
            {
                Debug.LogWarningFormat("Fail to decrypt PlayerPrefs key:{0}", key);
                Debug.LogWarning(e);
                return null;
            }
        }

        private static void SaveEncryptedString(string key, string value)
        {
            UnityEngine.PlayerPrefs.SetString(key, enc.EncryptString(value));
            // Each save writes PlayerPrefs out at once.
            UnityEngine.PlayerPrefs.Save();
        }

        public static bool LoadEncryptedBool(string key, bool defaultValue)
        {
            // Saved as "True" or "False", which TryParse reads back; null gives the default.
            return bool.TryParse(LoadEncryptedString(key), out var value) ? value : defaultValue;
        }

        public static void SaveEncryptedBool(string key, bool value)
        {
            SaveEncryptedString(key, value.ToString());
        }

        public static int LoadEncryptedInt(string key, int defaultValue)
        {
            // Parses with the invariant culture, the same culture the save below writes with.
            return int.TryParse(LoadEncryptedString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        public static void SaveEncryptedInt(string key, int value)
        {
            SaveEncryptedString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static T LoadEncryptedObject<T>(string key) where T : class
        {
            var json = LoadEncryptedString(key);
            // A missing or empty value gives null instead of an object.
            return string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<T>(json);
        }

        public static void SaveEncryptedObject(string key, object value)
        {
            SaveEncryptedString(key, JsonUtility.ToJson(value));
        }

        public static void DeleteEncryptedKey(string key)
        {
            // After this, loads of the key give their defaults.
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }
    }
}
