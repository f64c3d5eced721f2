using System;
using System.ComponentModel;
using SQLite;

namespace GalnoNor.Core
{
    /// <summary>
    /// Status is "Pending", "Readed" or "InLocal"; it raises PropertyChanged because the pages
    /// change it in place while the status icon is bound to it.
    /// </summary>
    public class Simple_Message : INotifyPropertyChanged
    {
        private string status;

        public event PropertyChangedEventHandler PropertyChanged;

        [PrimaryKey]
        public int _Id { get; set; }

        public int _Owner { get; set; }

        public int _Group { get; set; }

        public int From { get; set; }

        public int To { get; set; }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        public DateTime SendTime { get; set; }

        public DateTime ReadTime { get; set; }

        public string Text { get; set; }
    }
}
