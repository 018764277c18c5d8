/*
 * Startup task that completes at once when the expansion file is present or when running in the
 * Editor. Otherwise it starts a fetch and polls once per frame, using a coroutine on the scene's
 * Initializer, until the file appears.
 */
using System.Collections;
using PestelLib.TaskQueueLib;
using UnityEngine;

namespace Fencing
{
    public class TaskDownloadObb : Task
    {
        public TaskDownloadObb()
        {
        }


        bool IsObbDownloaded
        {
            get
            {
                // A non-null main OBB path means the expansion file is already on the device.
                return Application.isEditor || GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()) != null;
            }
        }

        public override void Run()
        {
            if (IsObbDownloaded)
            {
                OnComplete(this);
            }
            else
            {
                var initializer = GameObject.FindObjectOfType<Initializer>();
                initializer.StartCoroutine(WaitForObbDownload());
            }
        }

	    private IEnumerator WaitForObbDownload()
	    {
            // If the fetch cannot start, the app quits and this task never completes.
            if(!GooglePlayDownloader.FetchOBB())
            {
                Application.Quit();
                yield break;
            }

		    while (true)
		    {
                if (IsObbDownloaded)
                    break;

                yield return null;
		    }
            OnComplete(this);
	    }
    }
}
