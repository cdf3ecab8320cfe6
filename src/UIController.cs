using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's screen: text box, menus, win screen, the map's place label and minimap, and the
/// house's clock.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController Instance;

    public delegate void TextUpdate(out string Text, out bool Center);

    public Fader fader;
    public GameObject textbox;
    public TextMeshProUGUI textboxText;
    public GameObject pauseMenu;
    public GameObject optionsMenu;
    public GameObject gameOverMenu;
    public GameObject winScreen;
    public TextMeshProUGUI winTime;
    public TextMeshProUGUI winBonus;
    public TextMeshProUGUI stageLabel;
    public Image minimap;
    /// <summary>
    /// Indexed by (int)MapHouse.Zone.
    /// </summary>
    public Sprite[] zoneMaps;

    float playTime;

    void OnEnable()
    {
        Instance = this;
    }

    void Update()
    {
        // The clock runs only while the player is in control.
        if (GameManager.GetGameState() == GameManager.gameState.play)
            playTime += Time.deltaTime;
    }

    /// <summary>
    /// A key is shown as its term, any other text as it is; the player's Confirm closes the box.
    /// </summary>
    public static void CreateTextbox(string Text, bool Center = false)
    {
        Instance.textbox.SetActive(true);
        Instance.textboxText.text = GameLocalization.IsKey(Text) ? GameLocalization.GetTerm(Text) : Text;
        if (Center)
            Instance.textboxText.alignment = TextAlignmentOptions.Center;
        GameManager.SetGameState(GameManager.gameState.textbox);
    }

    public static void CreateTextbox(TextUpdate Update)
    {
        Update(out string text, out bool center);
        CreateTextbox(text, center);
    }

    public static void RemoveTextbox()
    {
        Instance.textbox.SetActive(false);
        if (GameManager.GetGameState() == GameManager.gameState.textbox)
            GameManager.SetGameState(GameManager.gameState.play);
    }

    public static string GetTime()
    {
        int seconds = (int)Instance.playTime;
        return seconds / 60 + ":" + (seconds % 60).ToString("00");
    }

    public static void GameOver()
    {
        Instance.gameOverMenu.SetActive(true);
    }

    /// <summary>
    /// Records the house as complete with its time and bonus while its scene is still active.
    /// </summary>
    public static void ShowWinScreen()
    {
        string item = GameManager.GetStageInfo().BonusItem;
        string bonus = KeyManager.Instance.Keys.Contains(item) ? GameLocalization.GetTerm(item) + "!" : "";
        Instance.winTime.text = GetTime();
        Instance.winBonus.text = bonus;
        Instance.winScreen.SetActive(true);
        Save.Instance.Data.UpdateStage(SceneController.GetStage().ToString(), true, GetTime(), bonus);
    }

    /// <summary>
    /// A scene without a pause menu shows nothing.
    /// </summary>
    public static void Pause()
    {
        if (Instance.pauseMenu != null)
            Instance.pauseMenu.SetActive(true);
    }

    public static void ShowOptionsMenu()
    {
        Instance.pauseMenu.SetActive(false);
        Instance.optionsMenu.SetActive(true);
    }

    public static void ReturnToPauseMenu()
    {
        Instance.optionsMenu.SetActive(false);
        Instance.pauseMenu.SetActive(true);
    }

    public static void SetStage(string Name)
    {
        Instance.stageLabel.text = Name;
    }

    public static void SetMap(MapHouse.Zone Zone)
    {
        Instance.minimap.sprite = Instance.zoneMaps[(int)Zone];
    }

    public static void EnableMap()
    {
        Instance.minimap.gameObject.SetActive(true);
    }

    public static void DisableMap()
    {
        Instance.minimap.gameObject.SetActive(false);
    }
}
