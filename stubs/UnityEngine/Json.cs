// Part of the Unity engine stand-in: JsonUtility (through Newtonsoft.Json, on fields as Unity serializes them) and PlayerPrefs in a file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, int> values = new Dictionary<string, int>();

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, int> Values()
        {
            if (loadedFrom != File)
            {
                loadedFrom = File;
                values = System.IO.File.Exists(File)
                    ? JsonConvert.DeserializeObject<Dictionary<string, int>>(System.IO.File.ReadAllText(File))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static void SetInt(string key, int value) { Values()[key] = value; }

        public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out int value) ? value : defaultValue; }

        /// <summary>
        /// Nothing reaches the file until Save, while Unity also writes prefs when the application
        /// quits; and Values rereads the file whenever the data path changes, dropping values that
        /// were never saved.
        /// </summary>
        public static void Save() { System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values())); }
    }
}
