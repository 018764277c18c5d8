// Stand-in for the maker's framework (PestelLib.ServerClientUtils.NetworkState): online unless OfflineMode is set; going offline raises OnOffline.
using System;
using UnityEngine;

namespace PestelLib.ServerClientUtils
{
    public class NetworkState : MonoBehaviour
    {
        private bool _offlineMode;

        public event Action OnOffline = () => { };

        public bool BaseStateRecieved { get; set; }

        public bool OfflineMode
        {
            get { return _offlineMode; }
            set
            {
                var wentOffline = value && !_offlineMode;
                _offlineMode = value;
                if (wentOffline)
                {
                    OnOffline();
                }
            }
        }
    }
}
