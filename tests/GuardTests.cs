/*
 * Drives the house scene with typed input and timed frames to check guards: getting caught and the
 * game-over menu after it, a noise drawing a guard off its route, bonking a guard, hiding, a
 * sleeper that wakes, path finding and how far a guard's sight reaches. Each test starts a scene
 * with Program.Start and steers with Program.Type or the Rewired buttons. It reads the result from
 * Program.Screen, the scene's objects and the save file. RunUntil and WaitFor advance frames only
 * until a condition holds, with a cap, so a stuck test still ends and then fails on its next
 * assertion.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuardTests : GameTest
{
    /// <summary>
    /// Steps one Program.FrameTime frame at a time and checks done before each frame, stopping
    /// after at most 600 frames; it returns quietly on that cap, so a wait that never succeeds
    /// shows up only in the asserts that follow.
    /// </summary>
    static void RunUntil(System.Func<bool> done)
    {
        for (int frame = 0; frame < 600 && !done(); frame++)
            Program.Run(Program.FrameTime);
    }

    [Fact]
    public void AGuardThatSeesThePlayerEndsTheHouseInGameOver()
    {
        // Scene 2 is the house that HouseTests sees saved as santashouse with index 2.
        Program.Start(2);
        Program.Type(ThroughTheDoor + " ssss d");
        RunUntil(() => GameManager.GetGameState() == GameManager.gameState.lose);
        Assert.Contains("[White] You were caught!", Program.Screen());
        // At the moment of losing, the shadow alpha is already 0.
        Assert.Equal(0f, GameManager.GetStageInfo().Lighting.GetShadowAlpha());

        // After 1.3 seconds the game-over menu has replaced the house: RESTART is highlighted, the
        // darkness is full and the lose music plays.
        Program.Run(1.3f);
        string screen = Program.Screen();
        Assert.Contains("state menu", screen);
        Assert.Contains("[Yellow] RESTART", screen);
        Assert.Contains("darkness 1.0", screen);
        Assert.Contains("music lose", screen);
        // The house's gift targets and lights are gone by then, and the save counts one capture.
        Assert.Empty(Object.FindObjectsOfType<GiftTarget>());
        Assert.Empty(Object.FindObjectsOfType<RetroLight>());
        Assert.Equal(1, ReadSave().m_Caught);
    }

    [Fact]
    public void ANoiseDrawsTheGuardWhichGoesBackToItsRoute()
    {
        Program.Start(2);
        Program.Type(ThroughTheDoor + " ssss daww");
        Patrol guard = Find<Patrol>();
        // After the input, the noise has drawn the guard off its route to tile (10, 2), facing
        // left.
        Assert.Equal((10, 2), Tile(guard));
        Assert.True(guard.rend.flipX);

        // Six more waits bring it back to column 12 of its route without catching the player.
        Program.Type("......");
        Assert.Equal(12, Tile(guard).Item1);
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());

        // A guard with no route comes to the noise too, and then stands there.
        Program.Start(2);
        // Find is called again because the restart built a new guard. StopPatrol plus an empty
        // Actions list leaves it with no route to return to.
        guard = Find<Patrol>();
        guard.StopPatrol();
        guard.Actions.Clear();
        Program.Type(ThroughTheDoor + " ssss daww......");
        Assert.Equal((10, 2), Tile(guard));
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());
    }

    [Fact]
    public void ABonkedGuardLiesFlatUntilItRecovers()
    {
        // Both tests that check SteamUserStats.Stored first write steam_appid.txt into the fresh
        // working folder.
        File.WriteAllText("steam_appid.txt", "");
        Program.Start(2);
        Program.Type(ThroughTheDoor + " ssss dawwddss e");
        Patrol guard = Find<Patrol>();
        // The flattened guard has no LineOfSight while down, the save counts one act of violence
        // and achievement "2" is stored.
        Assert.Equal("flattened_right", guard.anim.CurrentAnimation.name);
        Assert.Null(Find<LineOfSight>());
        Assert.Equal(1, ReadSave().m_Violence);
        Assert.Equal(new[] { "2" }, Steamworks.SteamUserStats.Stored);

        // Further input while it lies flat leaves the count at 1. By the end of the waits its
        // sight is back and the game is still in play.
        Program.Type("e....");
        Assert.Equal(1, ReadSave().m_Violence);
        Assert.NotNull(Find<LineOfSight>());
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());

        // Once recovered it can be bonked again, which counts a second time.
        Program.Type("e");
        Assert.Equal(2, ReadSave().m_Violence);
    }

    [Fact]
    public void AHiddenPlayerIsSeenOnlyWhileWalking()
    {
        Program.Start(2);
        Player player = Find<Player>();
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        Program.Type("dddwwwwwwwd");
        // Cancel is held for exactly one frame, so the pause toggles once rather than every frame.
        input.Press((int)Player.buttons.Cancel);
        Program.Run(Program.FrameTime);
        input.Release((int)Player.buttons.Cancel);
        Assert.Equal(GameManager.gameState.pause, GameManager.GetGameState());
        Program.Run(0.5f);
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());
        // The player is concealed, so the idle animation is the concealed one.
        Assert.Equal("concealed_idle_right", player.anim.CurrentAnimation.name);

        // Coming out of hiding drops a discarded_gift sprite, which is removed again after two
        // waits.
        Program.Type("q");
        Assert.False(player.concealed);
        Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("discarded_gift"));
        Program.Type("..");
        Assert.DoesNotContain(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("discarded_gift"));

        Program.Type("q e.");
        Assert.False(player.concealed);
        Assert.Contains("A gift for a good child.", Program.Screen());

        Program.Type("e ssssaaaw e.e dddwwdde.e dd ssdd");
        Patrol guard = Find<Patrol>();
        WaitFor(guard, 5, Entity.directionState.up);
        Program.Type("dq......");
        // Hidden at (11, 4), beside the route, the player is passed without being caught.
        Assert.Equal((11, 4), Tile(player));
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());
        WaitFor(guard, 7, Entity.directionState.down);
        // One move while the guard faces down from (12, 7) is enough to be caught.
        Program.Type("a");
        Assert.Equal(1, ReadSave().m_Caught);
    }

    /// <summary>
    /// Runs until the guard stands on the tile (12, y) of its route, facing as given.
    /// </summary>
    static void WaitFor(Patrol guard, int y, Entity.directionState facing)
    {
        // Tiles are 16 units and positions are tile centres, so for y = 5 the guard must stand at
        // (12 * 16 + 8, 5 * 16 + 8) = (200, 88).
        RunUntil(() => guard.dState == facing && (Vector2)guard.position == new Vector2(12 * 16 + 8, y * 16 + 8));
    }

    [Fact]
    public void ASleeperWakesOnlyWhenThePlayerStaysNear()
    {
        Program.Start(2);
        Program.Type("dwwwww ws.. ws.. ws..");
        // Coming close and stepping away in turns keeps the sleeper asleep.
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());

        Program.Type("w");
        // One more step toward it, staying near, loses the game.
        Assert.Equal(GameManager.gameState.lose, GameManager.GetGameState());
    }

    [Fact]
    public void InTheDarkOnlyALightWakesTheSleeper()
    {
        Program.Start((int)SceneController.scenes.darkhouse);
        Program.Type("dwwwwww..");
        // In the dark the player reaches (2, 7) beside the sleeper and the game goes on.
        Assert.Equal((2, 7), Tile(Find<Player>()));
        Assert.Equal(GameManager.gameState.play, GameManager.GetGameState());

        Program.Type("ssd e");
        Assert.Equal(GameManager.gameState.lose, GameManager.GetGameState());
    }

    [Fact]
    public void PathsGoAroundSolidsAndNotOffTheGrid()
    {
        Program.Start(2);
        // The points are tile centres, from tile (1, 1) to (1, 3). The path skips (24, 40) and
        // detours through x = 40.
        Vector2[] path = PathGrid.Instance.GetPath(new Vector2(24, 24), new Vector2(24, 56)).Select(n => n.position).ToArray();
        Assert.Equal(new[] { new Vector2(24, 24), new Vector2(40, 24), new Vector2(40, 40), new Vector2(40, 56), new Vector2(24, 56) }, path);
        // A target off the grid gives no path at all, not an empty one.
        Assert.Null(PathGrid.Instance.GetPath(new Vector2(24, 24), new Vector2(-100, -100)));
    }

    [Fact]
    public void SightStopsAtAWall()
    {
        Program.Start(2);
        Patrol guard = Find<Patrol>();
        guard.StopPatrol();
        // The mesh is fetched once, so the asserts rely on LineOfSight rewriting this same Mesh's
        // vertices.
        Mesh sight = Find<LineOfSight>().GetComponent<MeshFilter>().mesh;
        Program.Run(0.1f);
        // With nothing in the way, the farthest sight vertex is 48 units from the guard, three
        // tiles, checked to three decimals.
        Assert.Equal(48, sight.vertices.Max(v => v.magnitude), 3);

        guard.Look(new Vector2(0, 1));
        Program.Run(0.1f);
        // Looking up, a wall cuts the sight to about a tile and a half.
        Assert.InRange(sight.vertices.Max(v => v.magnitude), 24, 26);
    }
}
