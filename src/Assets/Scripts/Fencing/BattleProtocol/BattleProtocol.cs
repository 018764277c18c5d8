/*
 * Loads and saves the battle protocol, a serialized record list stored as a binary asset under
 * Resources. GetDatabase deserializes the asset and unloads it, returning null when it is missing.
 * AddToProtocol appends new records to whatever is loaded and rewrites the file, while
 * OverwriteProtocol writes the given data as is. BattleProtocolRecordsSequence pairs an initiative
 * record with its response and a priority.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PestelLib.FencingSerialization;

namespace Fencing.BattleProtocol
{
    public static class BattleProtocolReadWrite
    {
        private const string FileName = "BattleProtocol";
        private const string FileExtension = ".bytes";

        private static string PathToFolder => UnityEngine.Application.dataPath + "/Resources/" + ResourcesFolder;

        private static string ResourcesFolder => "BinaryData/";

        private static string FullPathToFile => PathToFolder + FileName + FileExtension;

        public static S.BattleProtocol GetDatabase()
        {
            // Resources.Load takes the path without the .bytes extension that the writers add.
            var textAsset = Resources.Load<TextAsset>(ResourcesFolder + FileName);
            if (textAsset == null)
            {
                Debug.LogError("There is no database");
                return null;
            }
            var ret = FencingSerializer.Deserialize<S.BattleProtocol>(textAsset.bytes);
            Resources.UnloadAsset(textAsset);
            return ret;
        }

        public static void AddToProtocol(S.BattleProtocol newData)
        {
            var container = GetDatabase();
            // With no existing database the new data itself becomes the saved container, so its
            // records are not duplicated.
            if (container == null)
                container = newData;
            else
                container.Records.AddRange(newData.Records);

            if (!Directory.Exists(PathToFolder))
            {
                Directory.CreateDirectory(PathToFolder);
            }

            string filePath = FullPathToFile;
            // FileMode.Create truncates any existing file, so the merged container replaces the
            // whole previous content.
            using (BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.Create)))
            {
                writer.Write(FencingSerializer.Serialize(container));
                writer.Flush();
                writer.Close();
            }
        }

        public static void OverwriteProtocol(S.BattleProtocol data)
        {
            if (!Directory.Exists(PathToFolder))
            {
                Directory.CreateDirectory(PathToFolder);
            }

            string filePath = FullPathToFile;
            using (BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.Create)))
            {
                writer.Write(FencingSerializer.Serialize(data));
                writer.Flush();
                writer.Close();
            }
        }
    }

    public struct BattleProtocolRecordsSequence
    {
        public readonly S.BattleProtocolRecord Initiative;
        public readonly S.BattleProtocolRecord Response;

        public readonly int Priority;

        public BattleProtocolRecordsSequence(S.BattleProtocolRecord initiative, S.BattleProtocolRecord response, int priority)
        {
            Initiative = initiative;
            Response = response;
            Priority = priority;
        }

        /// <summary>
        /// Returns the absolute time between the two records, e.g. timestamps 2.5 and 2.1 give 0.4;
        /// unlike ToString it needs a non-null Response.
        /// </summary>
        public float GetDelay()
        {
            return Mathf.Abs(Initiative.Timestamp - Response.Timestamp);
        }

        public override string ToString()
        {
            string ret = $"Initiative {{ {Initiative.Action} on {Initiative.Distance} with {Initiative.Result}}}  --  ";
            // A missing response is reported in the text instead of its action, distance and
            // result.
            if (Response == null)
            {
                ret += ". No response";
            }
            else
            {
                ret += $"Response {{ {Response.Action} on {Response.Distance} with {Response.Result} }}";
            }

            return ret;
        }
    }
}
