/*
 * Holds the list of past searches for data binding. It fills the list from the saved history when
 * created, and it announces through PropertyChanged only when the whole list is replaced.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;

namespace Ixberia
{
    public class Busquedas: INotifyPropertyChanged
    {
            
        public Busquedas()
        {
            _listOfSearchs = new ObservableCollection<Elemento>();
            // A failure while loading ends the loop silently, so the list keeps whatever items
            // were added before the error, possibly none.
            try
            {
                ManageHistory.Load();
                foreach (var historyItem in ManageHistory.historial)
                {
                    _listOfSearchs.Add(new Elemento { Name = historyItem.Text });

                }

            }catch(Exception)
            {
                //No llego a cargar el historial
            }
            
        }

        private ObservableCollection<Elemento> _listOfSearchs;

        public ObservableCollection<Elemento> ListOfSearchs
        {
            get { return _listOfSearchs; }
            set
            {
                _listOfSearchs = value;
                // Only assigning a new collection raises this event; the ObservableCollection
                // reports items being added or removed on its own.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ListOfSearchs"));
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

    }

    public class Elemento
    {
        public string Name { get; set; }
        /// <summary>
        /// Returning Name lets a list control with no item template show the search text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    
    }

}
