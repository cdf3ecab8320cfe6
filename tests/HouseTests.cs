/*
 * Plays the house scene with typed input to check what the player can interact with: furniture
 * text, a key taken from a chest and spent on a door, stamina while running, a block pushed and
 * pulled, a pressure plate, a light switch, and delivering gifts to finish the house. Each test
 * checks on-screen text, tile positions, component state and the save file. The save's stage
 * record appears only once every gift is delivered and the house is left.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HouseTests : GameTest
{
    [Fact]
    public void WalkReadOpenAndUnlock()
    {
        Program.Start(2);
        Player player = Find<Player>();
        Program.Type("a");
        // One step left moves the player from the start to (1, 1) and flips the sprite to face
        // left.
        Assert.Equal((1, 1), Tile(player));
        Assert.True(player.rend.flipX);

        Program.Type("w e");
        Assert.Contains("[White] It's just furniture.", Program.Screen());
        // Confirming again closes the text and returns the game to play.
        Program.Type("e");
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());

        Program.Type("dwwwaw e.");
        Assert.Contains("<color=#2078be>Key</color> ACQUIRED", Program.Screen());
        // The key's internal name, not its display name, is what KeyManager holds.
        Assert.Equal(new[] { "ITEM_NAME_KEY" }, KeyManager.Instance.Keys);
        Program.Type("e e.");
        Assert.Contains("It's empty.", Program.Screen());

        Program.Type("e dddwwdde.");
        Assert.Contains("The door opened.", Program.Screen());
        Program.Type("e dd");
        // Going through the door consumes the key.
        Assert.Equal((8, 6), Tile(player));
        Assert.Empty(KeyManager.Instance.Keys);
    }

    [Fact]
    public void RunningDrainsStaminaWhichRefillsAfterAPause()
    {
        Program.Start(2);
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.Press((int)Player.buttons.Run);
        input.Press((int)Player.buttons.Right);
        // Run and Right stay held for the whole half second; the bar then sits between 0.3 and 0.7
        // and the player has reached (4, 1).
        Program.Run(0.5f);
        Image bar = Find<StaminaDisplay>().GetComponent<Image>();
        float low = bar.fillAmount;
        Assert.InRange(low, 0.3f, 0.7f);
        Assert.Equal((4, 1), Tile(Find<Player>()));

        input.Release((int)Player.buttons.Right);
        input.Release((int)Player.buttons.Run);
        Program.Run(0.2f);
        // For 0.2 seconds after letting go the bar does not refill, to two decimals.
        Assert.Equal(low, bar.fillAmount, 2);
        Program.Run(1);
        // One second later it is full again.
        Assert.Equal(1, bar.fillAmount);
    }

    [Fact]
    public void ALockedDoorNeedsItsKey()
    {
        Program.Start(2);
        Program.Type("dddwwwwwddd e");
        Assert.Contains("[White] The door is locked.", Program.Screen());
        Program.Type("e d");
        Assert.NotNull(Find<Door>());
        // The door stays and the player is stopped at (6, 6).
        Assert.Equal((6, 6), Tile(Find<Player>()));
    }

    [Fact]
    public void ABlockIsPushedAwayAndPulledAlongAndBlocksTheExit()
    {
        System.IO.File.WriteAllText("steam_appid.txt", "");
        Program.Start(2);
        PushableSolid block = Find<PushableSolid>();
        Program.Type("dwwwds +e s");
        Assert.Equal((3, 3), Tile(Find<Player>()));
        // The block ends up one tile below the player, and moving up pulls it along a tile.
        Assert.Equal((3, 2), Tile(block));
        Program.Type("w");
        Assert.Equal((3, 4), Tile(Find<Player>()));
        Assert.Equal((3, 3), Tile(block));

        Program.Type("s.s.s -e");
        // The block sits at (3, 0), the player has let go of it and achievement "1" is stored.
        Assert.Equal((3, 0), Tile(block));
        Assert.Null(Find<Player>().grabbing);
        Assert.Equal(new[] { "1" }, Steamworks.SteamUserStats.Stored);
    }

    [Fact]
    public void ThePlateFiresOnceAndTheSwitchFlipsTheDarkness()
    {
        Program.Start(2);
        GameObject cookies = Find<PressurePlate>().toEnable;
        Program.Type("dddd");
        Assert.True(cookies.activeSelf);
        // The test turns the plate's object off itself, so stepping off and back on shows whether
        // the plate fires a second time.
        cookies.SetActive(false);
        Program.Type("ad");
        Assert.False(cookies.activeSelf);

        Program.Type("aaawwwwd e");
        // The switch raises the shadow alpha to 0.3 and a second use sets it back to 0.
        Assert.Equal(0.3f, GameManager.GetStageInfo().Lighting.GetShadowAlpha());
        Program.Type("e");
        Assert.Equal(0f, GameManager.GetStageInfo().Lighting.GetShadowAlpha());
    }

    [Fact]
    public void DeliverEveryGiftLeaveAndTheHouseIsRecorded()
    {
        Program.Start(2);
        Program.Type("dddwwwwwwwd e.");
        Assert.Contains("[White] A gift for a good child.", Program.Screen());
        Program.Type("e ssssdd e.e sss wd e.e saas.");

        string screen = Program.Screen();
        Assert.Contains("[White] HOUSE COMPLETE", screen);
        // The completion screen shows a time in minutes and two-digit seconds, such as "3:07".
        Assert.Matches(new Regex(@"\[White\] \d+:\d\d\n"), screen);
        Assert.Contains("[White] Cookies!", screen);
        Save.Stage stage = Assert.Single(ReadSave().m_StageInfo);
        Assert.Equal(("santashouse", true, "Cookies!", 2), (stage.m_Name, stage.m_IsComplete, stage.m_Bonus, stage.m_Index));

        Program.Type("e");
        // Confirming leaves for the map, which now marks this house as completed.
        Assert.Contains("player at Santa's House", Program.Screen());
        Assert.True(Find<MapHouse>().Completed);
    }

    [Fact]
    public void TheExitStaysShutWithAGiftLeft()
    {
        Program.Start(2);
        Program.Type("dddwwwwwwwd e.e sssssss as...");
        Assert.Equal((3, 0), Tile(Find<Player>()));
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());
        Assert.DoesNotContain("HOUSE COMPLETE", Program.Screen());
        // Nothing has been recorded in memory yet either, not only in the file.
        Assert.Empty(Save.Instance.Data.m_StageInfo);
    }
}
