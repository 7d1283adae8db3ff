using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace Ixberia
{
    /// <summary>
    /// Settings kept in the app's isolated storage, one file per key, written with DataContractSerializer.
    /// </summary>
    public static class Storage
    {
        public static void SaveSetting<T>(string key, T value)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.CreateFile(key))
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
            }
        }

        /// <summary>
        /// default(T) when nothing is saved under the key.
        /// </summary>
        public static T LoadSetting<T>(string key)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(key)) return default(T);
                using (IsolatedStorageFileStream stream = store.OpenFile(key, FileMode.Open))
                {
                    return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
                }
            }
        }
    }
}
