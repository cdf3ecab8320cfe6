/*
 * Drives title, pause, game-over, map and options menus from controller input. Start adjusts
 * entries from the save, and Update reads input unless a scene transition is running.
 * CheckControls moves the highlight, then acts on Confirm by matching the selected entry's
 * displayed text against localized terms. Cancel closes the menu back to play, or returns from
 * options to the pause menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class PauseMenu : Menu
{
    /// <summary>
    /// Index into Options of the highlighted entry.
    /// </summary>
    public int selected;
    public bool disableBack;
    /// <summary>
    /// Option indices the cursor jumps over.
    /// </summary>
    public List<int> disabled = new List<int>();
    public eMenuType menuType;

    public enum eMenuType
    {
        Pause,
        GameOver,
        Map,
        Options
    }

    public enum eOptionItems
    {
        Effects,
        Language,
    }
    void Start()
    {
        foreach (MenuOption op in Options)
        {
            // Entries are recognised by their shown text, so these checks depend on the current
            // language's terms.
            if (op.text.text == GameLocalization.GetTerm("MENU_OPTION_CONTINUE"))
            {
                // With saved stage progress, index 1 becomes the default highlight. Otherwise
                // index 1 is greyed out and skipped by the cursor.
                if (Save.Instance.Data.m_StageInfo.Count > 0)
                {
                    selected = 1;
                    SetOption(selected);
                }
                else
                {
                    disabled.Add(1);
                    op.text.color = CommonColors.GetColor(CommonColors.colorName.Grey);
                }
            }
            else if (op.text.text == GameLocalization.GetTerm("OPTIONS_EFFECTS_ON"))
            {
                // The label starts as ON. When the save has effects off, it is switched to the OFF
                // key and redrawn.
                if (!Save.Instance.Data.m_Effects)
                {
                    LocalizedText lt = op.GetComponent<LocalizedText>();

                    lt.m_Key = "OPTIONS_EFFECTS_OFF";

                    lt.update_text();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored during transition state, which SceneController sets before fading to
        // another scene.
        if (GameManager.GetGameState() != GameManager.gameState.transition)
        {
            CheckControls();
        }
    }

    void CheckControls()
    {
        Rewired.Player p = InputManager.Controller;
        if (p == null)
            return;
        if (p.GetButtonDown((int)Player.buttons.Up))
        {
            SoundManager.PlaySound(SoundManager.SoundType.menu_cursor, false, 1);
            // Skips at most one disabled index, then wraps. With three entries and index 1
            // disabled, Up from 2 lands on 0, and Up from 0 wraps to 2.
            selected--;
            if (disabled.Contains(selected))
            {
                selected--;
            }
            if (selected < 0)
                selected = Options.Count - 1;
            SetOption(selected);
        }
        else if (p.GetButtonDown((int)Player.buttons.Down))
        {
            SoundManager.PlaySound(SoundManager.SoundType.menu_cursor, false, 1);
            // With four entries and index 1 disabled, Down from 0 goes to 2, and Down from 3 wraps
            // to 0.
            selected++;
            if (disabled.Contains(selected))
            {
                selected++;
            }
            if (selected >= Options.Count)
                selected = 0;
            SetOption(selected);
        }
        if (p.GetButtonDown((int)Player.buttons.Confirm))
        {
            Debug.Log(GameLocalization.GetLanguage().ToString());

            // The text is upper-cased before matching, so a branch fires only when its term's text
            // equals this upper-cased form.
            string check = Options[selected].text.text.ToUpper();

            // Toggling effects flips the saved flag and the screen effect together, then relabels
            // the entry with the opposite key and writes the save.
            if (check == GameLocalization.GetTerm("OPTIONS_EFFECTS_ON"))
            {
                Save.Instance.Data.m_Effects = false;
                Save.Instance.SaveGame();

                GameManager.Instance.tvEffect.enabled = false;

                LocalizedText lt = Options[selected].GetComponent<LocalizedText>();

                lt.m_Key = "OPTIONS_EFFECTS_OFF";

                lt.update_text();
            }
            else if(check == GameLocalization.GetTerm("OPTIONS_EFFECTS_OFF"))
            {
                Save.Instance.Data.m_Effects = true;
                Save.Instance.SaveGame();

                GameManager.Instance.tvEffect.enabled = true;

                LocalizedText lt = Options[selected].GetComponent<LocalizedText>();

                lt.m_Key = "OPTIONS_EFFECTS_ON";

                lt.update_text();
            }
            else if (check == GameLocalization.GetTerm("OPTIONS_LANGUAGE"))
            {
                // Any language other than Japanese switches to Japanese here.
                if (GameLocalization.GetLanguage() == GameLocalization.eLanguage.Japanese)
                {
                    GameLocalization.SetLanguage(GameLocalization.eLanguage.English);
                }
                else
                {
                    GameLocalization.SetLanguage(GameLocalization.eLanguage.Japanese);
                }
            }
            else if (check == GameLocalization.GetTerm("MENU_OPTION_NEW_GAME"))
            {
                // Clears stage progress and counters while keeping the language and effects
                // settings, and saves before the intro loads.
                Save.Instance.Data.ClearProgress();

                SceneController.LoadScene((int)SceneController.scenes.INTRO);
            }
            else if(check == GameLocalization.GetTerm("MENU_OPTION_CONTINUE"))
            {
                // Continue always goes to the map scene; the saved location is not read here.
                SceneController.LoadScene((int)SceneController.scenes.map);
            }
            else if (check == GameLocalization.GetTerm("PAUSE_RESUME"))
            {
                // Also hides the map overlay when the current scene is the map.
                GameManager.SetGameState(GameManager.gameState.play);
                if(SceneController.GetStage() == SceneController.scenes.map)
                {
                    UIController.DisableMap();
                }
                gameObject.SetActive(false);
            }
            else if (check == GameLocalization.GetTerm("PAUSE_RESTART"))
            {
                SceneController.ReloadScene();
            }
            else if (check == GameLocalization.GetTerm("PAUSE_MAP"))
            {
                SceneController.LoadScene((int)SceneController.scenes.map);
            }
            else if (check == GameLocalization.GetTerm("PAUSE_QUIT"))
            {
                SceneController.LoadScene((int)SceneController.scenes.Startup);
            }
            else if (check == GameLocalization.GetTerm("LANGUAGE"))
            {
                // Unlike the options entry, this only swaps between Japanese and English and
                // leaves other languages unchanged.
                if (GameLocalization.GetLanguage() == GameLocalization.eLanguage.Japanese)
                {
                    GameLocalization.SetLanguage(GameLocalization.eLanguage.English);
                }
                else if (GameLocalization.GetLanguage() == GameLocalization.eLanguage.English)
                {
                    GameLocalization.SetLanguage(GameLocalization.eLanguage.Japanese);
                }
            }
            else if (check == GameLocalization.GetTerm("MENU_OPTION_QUIT_GAME"))
            {
                Application.Quit();
            }
            else if(check == GameLocalization.GetTerm("PAUSE_OPTIONS"))
            {
                // Cancel in the options menu comes back through ReturnToPauseMenu.
                UIController.ShowOptionsMenu();
            }
            // Plays for every Confirm press, whether or not an entry matched.
            SoundManager.PlaySound(SoundManager.SoundType.menu_confirm, false, 1);
        }
        if (p.GetButtonDown((int)Player.buttons.Cancel))
        {
            // Cancel only acts while the game is in menu state, and disableBack keeps this menu
            // open.
            if(GameManager.GetGameState() == GameManager.gameState.menu)
            {
                if (disableBack)
                    return;
                if(menuType == eMenuType.Options)
                {
                    UIController.ReturnToPauseMenu();
                }
                else
                {
                    GameManager.SetGameState(GameManager.gameState.play);
                    if(SceneController.GetStage() == SceneController.scenes.map)
                    {
                        UIController.DisableMap();
                    }
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void SetOption(int sel)
    {
        // Exactly one entry is highlighted; an out-of-range sel leaves none highlighted.
        for (int i = 0; i < Options.Count; i++)
        {
            if (i == sel)
            {
                Options[i].setActive(true);
            }
            else
            {
                Options[i].setActive(false);
            }
        }
    }
}
