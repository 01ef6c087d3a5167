/*
 * Starts the program, clicks New Game and then Quick Save through Program.Do command strings, then
 * checks the active scene, the heroine's start position, her starting items and the single quick
 * save file.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTest : EngineTest
{
    [Fact]
    public void NewGameSetsUpTheFirstLevelAndQuickSaves()
    {
        Program.Start(dataDir);
        foreach (string line in new[] { "click NewGameButton", "wait 32", "click QuickSaveButton", "wait 4" }) Program.Do(line);

        Assert.Equal("lvlNiki01", SceneManager.GetActiveScene().name);
        Vector3 start = GameObject.FindGameObjectsWithTag("startingPos").First(s => s.GetComponent<StartingPos>().no == 0).transform.position;
        // Only x is compared, to three decimal places, so y is left free.
        Assert.Equal(start.x, Player.instance.transform.position.x, 3);
        Assert.Equal(new[] { "oilLampOn", "mandarin" }, Inventory.instance.inInventory.Select(i => i.id).Distinct());
        Assert.Single(Saves("quick_*.sav"));
        Assert.Empty(Errors);
    }
}
