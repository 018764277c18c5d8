/*
 * A queue task that runs a coroutine on the UpdateProvider: it waits briefly, caches the map
 * texture, then caches the flag texture of each banner that is selectable and marked CacheOnStart,
 * and finishes with OnComplete.
 */
using System.Collections;
using PestelLib.SharedLogic.Defs;
using PestelLib.TaskQueueLib;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class TaskCacheFlags : Task
    {
        [Dependency]
        private Definitions _definitions;

        [Dependency]
        private UpdateProvider _updateProvider;

        public override void Run()
        {
            // Dependencies must be injected before Finish reads _definitions.
            ContainerHolder.Container.BuildUp(this);

            _updateProvider.StartCoroutine(Finish());
        }

        private IEnumerator Finish()
        {
            yield return new WaitForSeconds(0.1f);

            yield return new WaitForSeconds(0.1f);

            TextureCache.CacheTexture("Misc", "map", 1920, 1140, TextureFormat.RGB565);

            for (int i = 0; i < _definitions.Banners.Count; i++)
            {
                var bannerDef = _definitions.Banners[i];

                if (!bannerDef.SelectionBlocked && bannerDef.CacheOnStart)
                {
                    TextureCache.CacheTexture("Flags", bannerDef.Id, 1024, 512, TextureFormat.RGB565);
                }

                // Index 0 qualifies too, so with 12 banners the unload-and-wait pause runs after i
                // = 0, 5 and 10, then once more after the loop.
                if (i % 5 == 0)
                {
                    yield return Resources.UnloadUnusedAssets();
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(0.1f);

            OnComplete(this);
        }
    }
}
