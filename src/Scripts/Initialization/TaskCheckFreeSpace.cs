/*
 * Startup check that fails the task with a localized message when less than 60 MiB is free under
 * the app's persistent data path. The Editor and Android versions below API 18 skip the check and
 * complete at once.
 */
using PestelLib.Localization;
using PestelLib.TaskQueueLib;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class TaskCheckFreeSpace : Task
	{
		public int GetSDKLevel() 
		{
			var version = new AndroidJavaClass ("android.os.Build$VERSION");
			return version.GetStatic<int>("SDK_INT");
		}

		public override void Run()
		{
			UnityEngine.Debug.Log ("Checking free space!");
			var localization = ContainerHolder.Container.Resolve<LocalizationData>();
			// The StatFs getters ending in Long exist only from API level 18, so older devices
			// never reach them.
			if (!Application.isEditor && GetSDKLevel() >= 18)
			{
				var stat = new AndroidJavaObject("android.os.StatFs", Application.persistentDataPath);
				long availableBlocks = stat.Call<long>("getAvailableBlocksLong");
				long size = stat.Call<long>("getBlockSizeLong");
				var freeSpaceInBytes = availableBlocks * size;
				// 60 × 1024 × 1024 = 62,914,560 bytes; for example, 10,000 free blocks of 4,096
				// bytes give 40,960,000, which fails.
				const long minFreeSpace = 60 * 1024 * 1024;
				if (freeSpaceInBytes < minFreeSpace)
				{
					OnFailed(this, new System.Exception(localization.Get("sorry_you_dont_have_enought_free_space")));
					return;
				}
			}
			OnComplete(this);
		}


	}
}
