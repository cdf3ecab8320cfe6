/*
 * Drives the world map, scene 1, to check walking between named nodes, the warp, the pause menu's
 * minimap, entering a house and which paths are open. Saves written before Program.Start set the
 * completed houses and the map flags, and m_Location sets the node the player starts on. Place
 * reads the node the map player stands on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    static string Place()
    {
        // This is the node's display name, such as "Santa's House", not the scene's enum name.
        return Find<MapPlayer>().CurrentNode.Name;
    }

    [Fact]
    public void WalkTeleportPauseWithTheMinimapAndEnterAHouse()
    {
        Save.SaveData data = Completed(SceneController.scenes.santashouse);
        data.m_Minimap = true;
        WriteSave(data);
        Program.Start(1);
        Assert.Equal("Santa's House", Place());
        // A completed house swaps to the house_complete sprite. The minimap flag adds a plus
        // sprite, and no PathRender exists.
        Assert.Equal("house_complete", Object.FindObjectsOfType<MapHouse>().First(h => h.Completed).rend.sprite.name);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "plus");
        Assert.Null(Find<PathRender>());

        Program.Type("d.");
        Assert.Equal("Crossroads", Place());
        Assert.Contains("[White] Crossroads", Program.Screen());
        Program.Type("d..");
        Assert.Equal("Strange House", Place());
        // The map player stands at the node's world position.
        Assert.Equal(new Vector2(112, 48), (Vector2)Find<MapPlayer>().transform.position);
        Program.Type("s.. s.");
        Assert.Equal("Warp", Place());
        Program.Type("e");
        Assert.Equal("Far Shore", Place());

        Program.Type("p");
        // Pausing with the minimap saved shows it.
        Assert.Contains("minimap minimap_bushlands", Program.Screen());
        Assert.Contains("[Yellow] RESUME", Program.Screen());
        Program.Type("q");
        // Resuming hides it again.
        Assert.DoesNotContain("minimap", Program.Screen());

        Program.Type("w.e");
        // Entering the house switches the scene and stores it as the save's location before the
        // scene loads.
        Assert.Equal((int)SceneController.scenes.darkhouse, Engine.ActiveScene);
        Assert.Equal((int)SceneController.scenes.darkhouse, ReadSave().m_Location);
    }

    [Fact]
    public void PathsOpenByTheUnlockRule()
    {
        // An uncompleted house is not left.
        Program.Start(1);
        // From an uncompleted house the input leaves the player in place.
        Program.Type("d.");
        Assert.Equal("Santa's House", Place());

        // Leaving the far end of a path is allowed, but not stepping back toward an uncompleted
        // house at its near end.
        Save.SaveData data = new Save.SaveData();
        // m_Location makes the map start at the Strange House node.
        data.m_Location = (int)SceneController.scenes.strangehouse;
        WriteSave(data);
        Program.Start(1);
        Program.Type("s..");
        Assert.Equal("Crossroads", Place());
        Program.Type("a.");
        Assert.Equal("Crossroads", Place());

        // A completed house at either end opens the path.
        data = Completed(SceneController.scenes.santashouse, SceneController.scenes.strangehouse);
        data.m_Location = (int)SceneController.scenes.strangehouse;
        WriteSave(data);
        Program.Start(1);
        Program.Type("s.. a.");
        Assert.Equal("Santa's House", Place());

        // Past the completed dark house, Confirm plays the outro.
        data = Completed(SceneController.scenes.darkhouse);
        data.m_Location = (int)SceneController.scenes.darkhouse;
        WriteSave(data);
        Program.Start(1);
        Program.Type("d.e");
        // The outro becomes the active scene straight from the map.
        Assert.Equal((int)SceneController.scenes.OUTRO, Engine.ActiveScene);
    }
}
