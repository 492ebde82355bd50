/*
 * Settings classes that keep themselves in a JSON file beside the program. The file is named by
 * the LSettAttrib on the settings class; Instance loads it once (a missing or unreadable file
 * gives the defaults) and Save writes the current values back.
 */
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace JObjSaver
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LSettAttribAttribute : Attribute
    {
        public string FileName { get; }

        public LSettAttribAttribute(string fileName)
        {
            FileName = fileName;
        }
    }

    public class BaseSettings<T> where T : BaseSettings<T>, new()
    {
        private static T _instance;
        private static readonly object _sync = new object();

        private static string FilePath
        {
            get
            {
                LSettAttribAttribute att = typeof(T).GetCustomAttribute<LSettAttribAttribute>();
                string name = att != null ? att.FileName : typeof(T).Name + ".json";
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            }
        }

        public static T Instance()
        {
            lock (_sync)
            {
                if (_instance == null)
                {
                    try
                    {
                        if (File.Exists(FilePath))
                            _instance = JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath));
                    }
                    catch (Exception)
                    {
                        _instance = null;
                    }
                    if (_instance == null)
                        _instance = new T();
                }
                return _instance;
            }
        }

        public void Save()
        {
            lock (_sync)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }
    }
}
