using System;
using System.IO;
using System.Reflection;
using System.Text;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh working folder (where the save file goes) with the buttons let go,
/// the keyboard plugged in and no achievement backend made yet.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// From the house's start: takes the key from the chest, opens the door and stands inside it.
    /// </summary>
    protected const string ThroughTheDoor = "dwwwawe.e dddwwdde.e dd";

    readonly string previous = Directory.GetCurrentDirectory();

    protected GameTest()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        for (int button = 0; button < 8; button++)
            input.Release(button);
        input.controllers.hasKeyboard = true;
        ForgetAchievementBackend();
        SteamUserStats.Stored.Clear();
        Engine.Exceptions.Clear();
    }

    /// <summary>
    /// No script may have thrown, as Unity would have logged.
    /// </summary>
    public void Dispose()
    {
        Directory.SetCurrentDirectory(previous);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The next use of AchievementManager.Instance makes the backend anew.
    /// </summary>
    protected static void ForgetAchievementBackend()
    {
        typeof(AchievementManager).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void WriteSave(Save.SaveData data)
    {
        File.WriteAllText("secret_santa.dat", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonUtility.ToJson(data))));
    }

    protected static Save.SaveData ReadSave()
    {
        return (Save.SaveData)JsonUtility.FromJson(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText("secret_santa.dat"))), typeof(Save.SaveData));
    }

    protected static Save.SaveData Completed(params SceneController.scenes[] houses)
    {
        Save.SaveData data = new Save.SaveData();
        foreach (SceneController.scenes house in houses)
            data.m_StageInfo.Add(new Save.Stage { m_Name = house.ToString(), m_IsComplete = true, m_Time = "1:00", m_Bonus = "", m_Index = (int)house });
        return data;
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static (int, int) Tile(Solid solid)
    {
        return ((int)(solid.position.x / 16), (int)(solid.position.y / 16));
    }
}
