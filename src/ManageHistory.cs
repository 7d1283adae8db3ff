/*
 * Keeps the past search texts in a static list that is loaded from and saved to History.dat
 * through Storage. Load must run before Add, because Add walks historial. Each new text goes to
 * the front of the list and is saved at once.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace Ixberia
{
    public class DataHistory : List<HistoryItem>
    {
        public DataHistory()
        {
        }

        public DataHistory(IEnumerable<HistoryItem> collection)
            : base(collection)
        {
        }
    }

    [DataContract]
    public class HistoryItem
    {
        public HistoryItem(string texto)
        {
            this.Id = "0";
            this.Text = texto;
        }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Id { get; set; }
    }

    public static class ManageHistory
    {
        public static DataHistory historial;

        public static void Load()
        {
            historial = Storage.LoadSetting<DataHistory>("History.dat");
            // When the storage call yields null, the history starts empty so that later calls can
            // iterate it.
            if (historial == null)
            {
                historial = new DataHistory();
            }
        }

        public static void Save()
        {
            Storage.SaveSetting<DataHistory>("History.dat", historial);
        }

        public static void Add(string Texto)
        {
           
            // The comparison is exact and case-sensitive, so repeating a known text neither moves
            // it nor writes the file.
            var found =false;
            //Busco si ya existe el historial
            foreach (var historyItem in historial)
            {
                if (historyItem.Text == Texto) { found = true; }
                if (found) { break; }
            }
            
            if(!found)
            {
                //Creo el elemento del historial
                var item = new HistoryItem(Texto);
                //Lo inserto al principio 
                historial.Insert(0, item);
                Save();
            }
        }
    }

}
