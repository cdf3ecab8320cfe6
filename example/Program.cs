/*
 * Runs the game from the console. Main loads a build index through Start, which installs
 * Scenes.Build as the engine's scene builder. It then feeds each input line to Type and prints
 * Screen's snapshot after it. Type turns characters into presses and releases on input player 0,
 * and it advances time only through Run, which steps Engine.Frame in fixed FrameTime steps. Input
 * ends at the end of the stream or once the engine reports a quit request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Steamworks;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host: starts a build index (default 0, the title), runs frames at 60 a second, turns each
/// typed line of keys into button presses and prints what the screen shows after it. Keys: w a s d
/// move, e confirm, q cancel, p pause, r run; + before a key holds its button and - lets it go;
/// . waits a second; u unplugs the keyboard or plugs it back.
/// </summary>
public static class Program
{
    /// <summary>
    /// Run advances time only in steps of this size, so every wait in Type is a whole number of
    /// frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Type skips any character missing from this table unless it is '.', 'u', '+' or '-'. The enum
    /// value, cast to int, is the id given to Press and Release.
    /// </summary>
    static readonly Dictionary<char, Player.buttons> Buttons = new Dictionary<char, Player.buttons>
    {
        { 'w', Player.buttons.Up },
        { 'd', Player.buttons.Right },
        { 's', Player.buttons.Down },
        { 'a', Player.buttons.Left },
        { 'p', Player.buttons.Pause },
        { 'e', Player.buttons.Confirm },
        { 'q', Player.buttons.Cancel },
        { 'r', Player.buttons.Run },
    };

    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        // A non-numeric first argument makes int.Parse throw before any scene loads.
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine(Screen());
        string line;
        // The quit flag is checked before reading, so a quit caused by the previous line ends the
        // loop without waiting for more input.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Type(line);
            Console.WriteLine("> " + line);
            Console.WriteLine(Screen());
        }
        // The loop can also end on a quit request, in which case the game has already asked to
        // quit, so Quit is called only when input ran out.
        if (!Engine.QuitRequested)
            Application.Quit();
        return 0;
    }

    public static void Start(int buildIndex)
    {
        // The builder must be set before LoadScene so the scene can be built in code. Boot makes
        // that first scene carry the start object whatever its index.
        Engine.SceneBuilder = Scenes.Build;
        Scenes.Boot = true;
        Engine.LoadScene(buildIndex);
        // Thirty frames let the new scene start up before the first snapshot.
        Run(0.5f);
    }

    public static void Run(float seconds)
    {
        // The bound is lowered by half a frame so float drift cannot add a step: Run(1) ends after
        // exactly 60 frames, Run(0.5f) after 30, Run(FrameTime) after 1, and Run(0) runs none.
        for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
            Engine.Frame(FrameTime);
    }

    /// <summary>
    /// A plain key is pressed for one frame, then half a second runs; the line ends with a second.
    /// </summary>
    public static void Type(string keys)
    {
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        for (int i = 0; i < keys.Length; i++)
        {
            char key = keys[i];
            if (key == '.')
                Run(1);
            else if (key == 'u')
            {
                input.controllers.hasKeyboard = !input.controllers.hasKeyboard;
                Run(0.5f);
            }
            else if ((key == '+' || key == '-') && i + 1 < keys.Length && Buttons.TryGetValue(keys[++i], out Player.buttons held))
            {
                // The condition has already moved i past the button character, so a '+' or '-'
                // followed by an unmapped character swallows it, and a trailing one does nothing.
                // A button pressed with '+' stays held through later keys until a '-' for it.
                if (key == '+')
                    input.Press((int)held);
                else
                    input.Release((int)held);
                // One frame lets the game see the change.
                Run(FrameTime);
            }
            else if (Buttons.TryGetValue(key, out Player.buttons button))
            {
                input.Press((int)button);
                Run(FrameTime);
                input.Release((int)button);
                // A tap is one frame down and thirty up, so "ww" takes 62 frames plus the 60 of
                // the closing second.
                Run(0.5f);
            }
        }
        Run(1);
    }

    /// <summary>
    /// Returns the first menu colour that equals c, else c's RGBA in hex. The named colours are
    /// opaque, so white text at alpha 0 prints as "#FFFFFF00".
    /// </summary>
    static string ColorName(Color c)
    {
        foreach (CommonColors.colorName name in Enum.GetValues(typeof(CommonColors.colorName)))
            if (CommonColors.GetColor(name) == c)
                return name.ToString();
        // Channels are truncated, not rounded: 0.85 × 255 = 216.75 becomes D8. Only alpha is
        // clamped to 0–1 first.
        return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255), (int)(Mathf.Clamp01(c.a) * 255));
    }

    /// <summary>
    /// The scene, the player's place, the state, the active texts with their colours, and what
    /// else the screen shows.
    /// </summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        // The active index is printed both as a number and cast to the scene enum.
        s.Append("== scene " + Engine.ActiveScene + " " + (SceneController.scenes)Engine.ActiveScene);
        if (GameManager.Instance != null)
            s.Append(" | state " + GameManager.GetGameState());
        Player player = Object.FindObjectOfType<Player>();
        // A tile is the position over 16, truncated, so the layout's P centre (24,24) gives tile
        // (1,1). A flipped sprite reports "left" whatever dState holds.
        if (player != null)
            s.AppendFormat(" | player tile ({0},{1}) facing {2}{3}{4}", (int)(player.position.x / 16), (int)(player.position.y / 16), player.rend.flipX ? "left" : player.dState.ToString(), player.grabbing != null ? " grabbing" : "", player.concealed ? " hidden" : "");
        MapPlayer mapPlayer = Object.FindObjectOfType<MapPlayer>();
        if (mapPlayer != null)
            s.Append(" | player at " + mapPlayer.CurrentNode.Name);
        foreach (Patrol guard in Object.FindObjectsOfType<Patrol>())
            s.AppendFormat(" | guard ({0},{1}) facing {2}", (int)(guard.position.x / 16), (int)(guard.position.y / 16), guard.rend.flipX ? "left" : guard.dState.ToString());
        s.AppendLine();
        List<string> info = new List<string>();
        if (player != null && player.staminaDisplay != null)
            info.Add(string.Format("stamina {0:0.00}", player.staminaDisplay.GetComponent<UnityEngine.UI.Image>().fillAmount));
        // Stage info and the KeyManager are made together, in house scenes, so darkness and keys
        // are listed only there.
        if (GameManager.Instance != null && GameManager.GetStageInfo() != null)
            info.Add(string.Format("darkness {0:0.0} | keys [{1}]", GameManager.GetStageInfo().Lighting.GetShadowAlpha(), string.Join(", ", KeyManager.Instance.Keys)));
        if (GameManager.Instance != null && !GameManager.Instance.tvEffect.enabled)
            info.Add("effects off");
        // Only full opacity counts as faded out, so a fade still in progress is not reported.
        if (UIController.Instance != null && UIController.Instance.fader.image.color.a >= 1)
            info.Add("screen faded out");
        if (UIController.Instance != null && UIController.Instance.minimap != null && UIController.Instance.minimap.gameObject.activeInHierarchy)
            info.Add("minimap " + UIController.Instance.minimap.sprite.name);
        if (SoundManager.Instance != null && SoundManager.Instance.music != null && SoundManager.Instance.music.isPlaying)
            info.Add("music " + SoundManager.Instance.music.clip.name);
        if (SteamUserStats.Stored.Count > 0)
            info.Add("achievements " + string.Join(" ", SteamUserStats.Stored));
        // The status line is written even when empty, which leaves a blank line.
        s.AppendLine(string.Join(" | ", info));
        // Only enabled texts with content are listed, each tagged by ColorName.
        foreach (TextMeshProUGUI text in Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.enabled && t.text != null && t.text.Length > 0))
            s.AppendLine("  [" + ColorName(text.color) + "] " + text.text);
        // TrimEnd removes the last line break, and with it an empty trailing status line.
        return s.ToString().TrimEnd();
    }
}
