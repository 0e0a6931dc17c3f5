using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public static class SaveSystem
{
    public static void SavePlayer(PlayerState playerState)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // This relative path resolves against the process working directory, not
        // persistentDataPath.
        string path = "data.bin";
        // FileMode.Create truncates any existing save.
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerData data = new PlayerData(playerState);
      
        formatter.Serialize(stream, data);
        stream.Close();
        
    }

    public static PlayerData LoadPlayer()
    {
        string path = "data.bin";
        // A missing file returns null. Callers treat that as "no save yet".
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new PlayerDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);

            // A file with any type other than PlayerData makes the binder throw, and the stream is
            // closed on the way out. A type mismatch after a successful read gives null.
            PlayerData data = formatter.Deserialize(stream) as PlayerData;
            stream.Close();

            return data;
        }
        else
        {
            Debug.Log("Save file not found: " + path);
            return null;
        }
    }

    // Only allows the save data type to be read back from the file
    private sealed class PlayerDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the type name is compared. assemblyName is ignored.
            if (typeName == typeof(PlayerData).FullName)
                return typeof(PlayerData);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
