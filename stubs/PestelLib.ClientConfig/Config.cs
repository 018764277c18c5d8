// Stand-in for the maker's framework (PestelLib.ClientConfig.Config): the client's settings, read from a JSON data file under Resources.
using Newtonsoft.Json;
using UnityEngine;

namespace PestelLib.ClientConfig
{
    public class Config
    {
        public Config(string configFile)
        {
            TextAsset asset = Resources.Load<TextAsset>(configFile);
            if (asset == null)
            {
                UnityEngine.Debug.LogWarning("Config: no data file " + configFile);
                return;
            }
            JsonConvert.PopulateObject(asset.text, this);
        }

        public bool IsDebugUI { get; set; }

        public bool UseLocalState { get; set; }

        public SharedConfig SharedConfig { get; set; } = new SharedConfig();
    }

    // The settings shared with the server.
    public class SharedConfig
    {
        public int Version { get; set; }
    }
}
