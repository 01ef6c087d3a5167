/*
 * Builds a few named UI objects and a TheGame inside EngineHost.Build, steps one frame, then shows
 * a message for 3 s. It checks the text is still there at 2.9 s and empty at 3.1 s, just past the
 * duration.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameMessageTest : EngineTest
{
    [Fact]
    public void MessageShowsThenClearsAfterItsTime()
    {
        TheGame game = null;
        Text text = null;
        EngineHost.Build(() =>
        {
            text = new GameObject("gameMessageText").AddComponent<Text>();
            GameObject gui = new GameObject("GUI");
            GameObject canvas = new GameObject("Canvas");
            canvas.transform.SetParent(gui.transform);
            new GameObject("cantSaveLogo").transform.SetParent(canvas.transform);
            game = new GameObject("TheGame").AddComponent<TheGame>();
        });
        EngineHost.Step();

        game.GameMessage("Hello", 3);
        EngineHost.Run(2.9f);
        Assert.Equal("Hello", text.text);
        EngineHost.Run(0.2f);
        Assert.Equal("", text.text);
    }
}
