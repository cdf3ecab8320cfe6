/*
 * Persists game progress as JSON. Instance lazily creates a PC-backed Save, Initialize loads Data
 * from disk or starts fresh, and every SaveData mutator calls SaveGame immediately. SaveGame
 * serializes Data to UTF-8 JSON and hands it to write_data. Save_PC stores that as Base64 text in
 * a file under the working directory, and DataLoaded and DataSaved fire after each load and save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;

public abstract class Save
{
	protected static readonly string s_SaveFile = "secret_santa.dat";
    [Serializable]
    public class Stage
    {
        public string m_Name;
        public bool m_IsComplete;
        public string m_Time;
        public string m_Bonus;
        /// <summary>
        /// Build index of the scene that was active when the stage was recorded.
        /// </summary>
        public int m_Index;
    }

    [Serializable]
    public class SaveData
    {
        [SerializeField] public List<Stage> m_StageInfo = new List<Stage>();
        /// <summary>
        /// Stored as a build index; the default is the santashouse scene.
        /// </summary>
        [SerializeField] public int m_Location = (int)SceneController.scenes.santashouse;
        /// <summary>
        /// Count means no language chosen yet; loading the save then applies the default.
        /// </summary>
        [SerializeField] public int m_Language = (int)GameLocalization.eLanguage.Count;
        [SerializeField] public bool m_Effects = true;
        [SerializeField] public int m_Violence;
        [SerializeField] public int m_Caught;
        [SerializeField] public bool m_Minimap;

        /// <summary>
        /// Resets stages and counters but keeps the language and effects settings.
        /// </summary>
        public void ClearProgress()
        {
            m_StageInfo.Clear();
            m_Location = (int)SceneController.scenes.santashouse;
            m_Violence = 0;
            m_Caught = 0;
            m_Minimap = false;
            Save.Instance.SaveGame();
        }
        public void UpdateStage(string Name, bool IsComplete, string Time, string Bonus)
        {
            Stage stage = null;
            // An existing entry with the same name is removed, reused and re-added at the end, so
            // updated stages move to the back of the list.
            if (m_StageInfo.Where(x => x.m_Name == Name).Count() > 0)
            {
                stage = m_StageInfo.Where(x => x.m_Name == Name).First();
                m_StageInfo.Remove(m_StageInfo.Where(x => x.m_Name == Name).First());
            }
            else
                stage = new Stage();
            stage.m_Name = Name;
            stage.m_IsComplete = IsComplete;
            stage.m_Time = Time;
            stage.m_Bonus = Bonus;
            stage.m_Index = SceneManager.GetActiveScene().buildIndex;
            m_StageInfo.Add(stage);
            Save.Instance.SaveGame();
        }
        public void UpdateLocation()
        {
            m_Location = SceneManager.GetActiveScene().buildIndex;
            Save.Instance.SaveGame();
        }
        public void UpdateLocation(int buildIndex)
        {
            m_Location = buildIndex;
            Save.Instance.SaveGame();
        }
        public void AddViolence()
        {
            m_Violence++;
            // The first violent act unlocks IFeelAsleep and the hundredth unlocks Rampage. Each
            // later call requests these unlocks again.
            if(m_Violence >= 1)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.IFeelAsleep);
            }
            if(m_Violence >= 100)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.Rampage);
            }
            Save.Instance.SaveGame();
        }
        public void AddCatch()
        {
            m_Caught++;
            Save.Instance.SaveGame();
        }
        public void SetMinimap(bool Minimap)
        {
            m_Minimap = Minimap;
            Save.Instance.SaveGame();
        }
    }

    public delegate void SaveLoadOperation();

    static Save s_Instance = null;
    public SaveLoadOperation DataSaved = null;
    public SaveLoadOperation DataLoaded = null;
    public static Save Instance
    {
        // Always creates the PC implementation. Initialize must run before Data holds the saved
        // values.
        get { if (s_Instance == null) { s_Instance = new Save_PC(); } return s_Instance; }
    }
    public virtual void Initialize()
    {
        byte[] dataBytes = read_data();

        // A missing file gives fresh defaults; otherwise the bytes are decoded as UTF-8 JSON.
        Data = dataBytes == null ? new SaveData() : (SaveData)JsonUtility.FromJson(Encoding.UTF8.GetString(dataBytes), typeof(SaveData));

        if (DataLoaded != null)
            DataLoaded();
    }
    public virtual void Shutdown()
    {

    }
    public virtual void SaveGame()
    {
        string dataString = JsonUtility.ToJson(Data);
        byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

        write_data(dataBytes);

        if (DataSaved != null)
            DataSaved();
    }

    /// <summary>
    /// Starts as defaults, so Data is usable even before Initialize.
    /// </summary>
    public SaveData Data = new SaveData();

    protected abstract void write_data(byte[] Data);
    protected abstract byte[] read_data();
}

public class Save_PC : Save
{
    protected override void write_data(byte[] Data)
    {
        // The JSON bytes are Base64-encoded and the resulting text is written as UTF-8,
        // overwriting any previous save.
        File.WriteAllBytes(Save.s_SaveFile, System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(Data)));
    }

    protected override byte[] read_data()
    {
        if(!File.Exists(Save.s_SaveFile))
        {
            return null;
        }
        // Reverses write_data: the file text is Base64-decoded back into the JSON bytes.
        return Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(Save.s_SaveFile)));
       
    }
}
