/*
 * Drives the pause menu with typed keys and checks the game state, the highlighted item on the
 * screen and the player's tile. Each test starts scene 2, where the player begins at (1, 1), so a
 * changed tile shows whether a key reached the game or stayed in the menu.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void PauseMoveTheCursorResumeRestartAndLeave()
    {
        Program.Start(2);
        Program.Type("p");
        Assert.Equal(GameManager.gameState.menu, GameManager.GetGameState());
        Program.Type("d");
        // Moving right while paused leaves the player on its starting tile.
        Assert.Equal((1, 1), Tile(Find<Player>()));
        // Up from RESUME wraps round to QUIT at the bottom, and down wraps back.
        Program.Type("w");
        Assert.Contains("[Yellow] QUIT", Program.Screen());
        Program.Type("s");
        Assert.Contains("[Yellow] RESUME", Program.Screen());
        // Confirming RESUME closes the menu, so the following d moves one tile.
        Program.Type("e d");
        Assert.Equal((2, 1), Tile(Find<Player>()));

        // q closes the menu as well.
        Program.Type("p q d");
        Assert.Equal((3, 1), Tile(Find<Player>()));
        // Three downs from RESUME reach OPTIONS, which opens a list showing the effects setting as
        // ON.
        Program.Type("p sss e");
        Assert.Contains("[Yellow] EFFECTS: ON", Program.Screen());
        // q steps back from the options list to the pause list with OPTIONS still highlighted.
        Program.Type("q");
        Assert.Contains("[Yellow] OPTIONS", Program.Screen());

        // Two ups from OPTIONS reach the item that restarts the level, putting the player back at
        // (1, 1).
        Program.Type("ww e");
        Assert.Equal((1, 1), Tile(Find<Player>()));
        // Two downs from RESUME leave: from a level to the map, then from the map to scene 0.
        Program.Type("p ss e");
        Assert.Equal((int)SceneController.scenes.map, Engine.ActiveScene);
        Program.Type("p ss e");
        Assert.Equal(0, Engine.ActiveScene);
    }

    [Fact]
    public void TheEffectsSettingIsSavedAndAppliedAtTheNextStart()
    {
        Program.Start(2);
        // The first e opens options, the second switches the effects off.
        Program.Type("p sss e e");
        Assert.Contains("[Yellow] EFFECTS: OFF", Program.Screen());
        Assert.False(GameManager.Instance.tvEffect.enabled);
        Assert.False(ReadSave().m_Effects);

        // A restart reads the save, so the effect is off from the first frame.
        Program.Start(2);
        Assert.False(GameManager.Instance.tvEffect.enabled);
        Program.Type("p sss e");
        Assert.Contains("[Yellow] EFFECTS: OFF", Program.Screen());
    }

    [Fact]
    public void ALostKeyboardOpensThePauseMenuUntilItComesBack()
    {
        Program.Start(2);
        // u stands in for the keyboard being lost, which opens the pause menu.
        Program.Type("u");
        Assert.Contains("[Yellow] RESUME", Program.Screen());
        // While the keyboard is gone, q does not close the menu and the player stays put.
        Program.Type("q d");
        Assert.Equal(GameManager.gameState.menu, GameManager.GetGameState());
        Assert.Equal((1, 1), Tile(Find<Player>()));

        // The second u brings the keyboard back, after which q closes the menu and d moves.
        Program.Type("u q d");
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());
        Assert.Equal((2, 1), Tile(Find<Player>()));
    }
}
