// Stand-in for the maker's framework (PestelLib.Utils.LogModel): one analytics log entry, an event name with optional parameters.
using System.Collections.Generic;

namespace PestelLib.Utils
{
    public class LogModel
    {
        public string Log;
        public Dictionary<string, string> LogDictionary;

        public bool HasDictionary
        {
            get { return LogDictionary != null && LogDictionary.Count > 0; }
        }
    }
}
