// Stand-in for the maker's framework (PestelLib.Log.Sources.Log): a named log that keeps its messages with the frame and time, and dumps them through UnityEngine.Debug.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PestelLib.Log.Sources
{
    public class Log
    {
        private readonly string _name;
        private readonly List<string> _messages = new List<string>();

        public Log(string name)
        {
            _name = name;
        }

        public void Message(string message)
        {
            _messages.Add(string.Format("[{0} {1:0.000}] {2}", Time.frameCount, Time.time, message));
        }

        public void Dump()
        {
            if (_messages.Count == 0)
            {
                return;
            }
            StringBuilder text = new StringBuilder(_name).Append(':');
            foreach (string message in _messages)
            {
                text.Append('\n').Append(message);
            }
            _messages.Clear();
            UnityEngine.Debug.Log(text.ToString());
        }
    }
}
