// Stand-in for the maker's framework (PestelLib.ServerClientUtils.SharedTime): the time shared with the server, here this machine's clock (UTC), so it is synced from the start.
using System;
using UnityEngine;

namespace PestelLib.ServerClientUtils
{
    public class SharedTime : MonoBehaviour
    {
        public event Action EventServerTimeRecieved = () => { };

        public bool ServerTimeSynced
        {
            get { return true; }
        }

        // Both readings (with or without the server's correction) are this machine's clock.
        public DateTime GetNowDateTime(bool serverCorrected = false)
        {
            return DateTime.UtcNow;
        }
    }
}
