/*
 * Reads and writes the recorded moves database as a serialized binary asset. Saving loads the
 * current data, replaces only one gender's record list, and writes the whole object back to the
 * file that GetDatabase loads.
 */
using System;
using System.IO;
using S;
using PestelLib.FencingSerialization;
using UnityEngine;

namespace Fencing.AttackMovesData {
public static class AttackMovesRecordsReadWrite {
    private const string FileName = "AttackMovesData";
    private const string FileExtension = ".bytes";
    
    /// <summary>
    /// This is under the application's data folder, so the written file sits in the same Resources
    /// path that Resources.Load uses with BinaryData/AttackMovesData.
    /// </summary>
    private static string PathToFolder {
        get {
            string path = Application.dataPath + "/Resources/" + ResourcesFolder;
            return path;
        }
    }

    private static string ResourcesFolder {
        get { return "BinaryData/"; }
    }
    
    private static string FullPathToFile {
        get { return PathToFolder + FileName + FileExtension; }
    }

    /// <summary>
    /// Returns null if the asset is missing. The asset is unloaded once its bytes are deserialized.
    /// </summary>
    public static MovesAnimationData GetDatabase() {
        var database = Resources.Load<TextAsset>(ResourcesFolder + FileName);
        if (database == null) {
            Debug.LogError("There is no database");
            return null;
        }
        MovesAnimationData result = FencingSerializer.Deserialize<MovesAnimationData>(database.bytes);
        Resources.UnloadAsset(database);
        return result;
    }

    /// <summary>
    /// If no database exists yet, an empty one is created. For the given gender, the stored list is
    /// cleared and replaced with the new records, while the other gender's list is left as loaded.
    /// FileMode.Create overwrites the whole file.
    /// </summary>
    public static void AddToProtocol(MovesAnimationData newData, PlayerChar gender) {
        MovesAnimationData fullData = GetDatabase();
        if (fullData == null) {
            fullData = new MovesAnimationData();
        }

        if (gender == PlayerChar.Male) {
            fullData.ManRecords.Clear();
            fullData.ManRecords.AddRange(newData.ManRecords);
        } else if (gender == PlayerChar.Female) {
            fullData.WomanRecords.Clear();
            fullData.WomanRecords.AddRange(newData.WomanRecords);
        } else {
            Debug.LogError("Unspecified gender");
        }
        

        if (!Directory.Exists(PathToFolder)) {
            Directory.CreateDirectory(PathToFolder);
        }

        string path = FullPathToFile;

        using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create))) {
            byte[] bytes = FencingSerializer.Serialize(fullData);
            writer.Write(bytes);
            writer.Flush();
            writer.Close();
        }
    }

    public static void ConvertToTextFile() {
        MovesAnimationData fullData = GetDatabase();
        
        using (StreamWriter writer = new StreamWriter(File.Create(PathToFolder + "AttackMovesData_Debug" + ".txt"))) {
            string dataString = string.Empty;

            dataString += RecordDataToString(fullData.ManRecords, "Man");
            dataString += RecordDataToString(fullData.WomanRecords, "Woman");

            writer.Write(dataString);
            writer.Flush();
            writer.Close();
        }
    }

    /// <summary>
    /// Records that have any frames are skipped, so only records with an empty Frames list are
    /// written out.
    /// </summary>
    private static string RecordDataToString(System.Collections.Generic.List<MoveRecordData> list, string gender) {
        string result = string.Empty;
        foreach (var record in list) {
            if (record.Frames.Count > 0) {
                continue;
            }
            
            result += gender + " ";
            result += record.ActionType + ": " + Environment.NewLine;
            result += "\tFrom: " + record.FromAnim + Environment.NewLine;
            result += "\tTo:   " + record.ToAnim + Environment.NewLine;
            result += Environment.NewLine;
        }

        return result;
    }

    private static string ProtobufVect3ToString(Vect3 v3) {
        return "X: " + v3.X + ". Y: " + v3.Y + ". Z: " + v3.Z;
    }
}
}
