/*
 * Writes and reads GameData in binary form to GameData.radi under Application.persistentDataPath.
 * Loading a missing file resets the game through GameStatus instead of returning data.
 */
using System;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveSystem
{
    /// <summary>
    /// On load, resolves only GameData and int and float values and arrays. Any other type name in
    /// the file throws SerializationException, so the load fails.
    /// </summary>
    private sealed class GameDataBinder : SerializationBinder
    {
        private static readonly string[] allowedTypes = { "System.Int32", "System.Single", "System.Int32[]", "System.Single[]" };

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(GameData).FullName)
            {
                return typeof(GameData);
            }
            if (Array.IndexOf(allowedTypes, typeName) >= 0)
            {
                return Type.GetType(typeName);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    public static void SaveData(GameStatus gameStatus){
        Debug.Log("Saving Game Data");
        BinaryFormatter formatter = new BinaryFormatter();
        Debug.Log("Saving (1/6)");
        string path = Application.persistentDataPath + "/GameData.radi";
        Debug.Log("Saving (2/6)");
        // Built before the file is opened, so a failure here leaves the previous save as it was.
        GameData data = new GameData(gameStatus);
        using FileStream stream = new FileStream(path, FileMode.Create);
        Debug.Log("Saving (3/6)");

        Debug.Log("Saving (4/6)");

        // FileMode.Create has already emptied any earlier file, so the previous save is replaced
        // by this one.
        formatter.Serialize(stream, data);
        Debug.Log("Saving (5/6)");
        stream.Close();
        Debug.Log("Saving (6/6)");

        Debug.Log("Game Data Saved");
    }

    public static GameData LoadData(GameStatus gameStatus){
        Debug.Log("Starting Data Load");
        string path = Application.persistentDataPath + "/GameData.radi";
        Debug.Log("Loading 1/6");

        if (File.Exists(path)){
            Debug.Log("Loading 2/6");
            
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new GameDataBinder();
            Debug.Log("Loading 3/6");
            using FileStream stream = new FileStream(path, FileMode.Open);
            if (!stream.CanRead){
                Debug.Log("No File Stream");
            }
            Debug.Log("Loading 4/6");
            // The as cast yields null if the stored root object is not GameData.
            GameData data = formatter.Deserialize(stream) as GameData;
            Debug.Log("Loading 5/6");

            stream.Close();

            Debug.Log("Saving (6/6)");
            Debug.Log("Game Loaded");
            return data;
        }else{
            Debug.LogError("Save file not found in " + path + ". Resetting Save Data");
            gameStatus.Reset();
            return null;
        }
    }

    public static void DeleteData(){
        File.Delete(Application.persistentDataPath + "/GameData.radi");
        Debug.Log("File Deleted");
    }
}
