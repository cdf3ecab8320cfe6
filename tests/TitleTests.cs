/*
 * Checks the title menu: which item is highlighted with and without a recorded house, the language
 * switch and its persistence in the save, continuing to the map, and a new game that clears the
 * save.
 */
using System.IO;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void FreshStartSkipsContinueAndTheLanguageStaysSwitched()
    {
        Program.Start(0);
        Assert.Contains("[Yellow] NEW GAME", Program.Screen());
        Assert.Contains("[Grey] CONTINUE", Program.Screen());
        // QUIT GAME is missing only on the Linux player.
        Assert.Equal(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.LinuxPlayer, !Program.Screen().Contains("QUIT GAME"));

        // Down from NEW GAME skips the greyed-out CONTINUE and lands on the language item.
        Program.Type("s");
        Assert.Contains("[Yellow] ENGLISH", Program.Screen());
        Program.Type("e");
        Assert.Contains("[White] はじめから", Program.Screen());
        // Switching the language stores 1 in the save, and the menu redraws in Japanese.
        Assert.Equal(1, ReadSave().m_Language);

        // A restart reads the saved language and uses the Japanese font.
        Program.Start(0);
        Assert.Contains("はじめから", Program.Screen());
        Assert.Equal("japanese", Find<TMPro.TextMeshProUGUI>().font.name);
    }

    [Fact]
    public void ContinueIsSelectedWithARecordedHouseAndLoadsTheMap()
    {
        WriteSave(Completed(SceneController.scenes.santashouse));
        Program.Start(0);
        Assert.Contains("[Yellow] CONTINUE", Program.Screen());

        Program.Type("e");
        Assert.Equal(1, UnityEngine.Engine.ActiveScene);
    }

    [Fact]
    public void NewGameClearsTheSaveAndGoesThroughTheIntroToTheMap()
    {
        Save.SaveData data = Completed(SceneController.scenes.santashouse);
        data.m_Violence = 3;
        WriteSave(data);
        Program.Start(0);

        // Up from CONTINUE and confirm starts a new game, which empties the stage list, resets
        // violence and shows intro scene 13.
        Program.Type("we");
        Assert.Empty(ReadSave().m_StageInfo);
        Assert.Equal(0, ReadSave().m_Violence);
        Assert.StartsWith("== scene 13 INTRO", Program.Screen());
        Program.Type("e");
        Assert.Contains("player at Santa's House", Program.Screen());
    }
}
