using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests
{
    [Fact]
    public void TheEndGameMenuComesBeforeThePlayersTurnAndThatBeforeTheCamera()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 2);
        List<int> loaded = new List<int>();
        // Set before Begin so a level load is recorded instead of rebuilding the scene.
        Host.LoadLevel = loaded.Add;
        Scene.Begin(level);
        int turnsEnded = 0;
        alice.GetComponent<PlayerTurn>().OnCompleteEvent += (turn, actions) => ++turnsEnded;

        // A right drag, which the player's turn leaves alone, turns the camera
        Transform camera = Camera.main.transform;
        Vector3 before = camera.localPosition;
        Input.SetMouseButton(1, true);
        // A 200-pixel move with the right button held, within one frame.
        Input.mousePosition += new Vector3(200f, 0f, 0f);
        Host.Step(Program.FrameTime);
        Input.SetMouseButton(1, false);
        Assert.NotEqual(before, camera.localPosition);

        // A left click on a tile is the player's, not the camera's
        Program.ClickTile(2, 3);
        Assert.Equal(1, turnsEnded);

        // While the menu shows, a click is the menu's
        Program.Run(3f);
        level.Manager.EndGameMenu.Enabled = true;
        Program.ClickTile(2, 2);
        Assert.Equal(1, turnsEnded);
        // The menu click loads level 0 and ends no turn.
        Assert.Equal(new[] { 0 }, loaded);
    }
}
