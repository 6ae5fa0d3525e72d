/*
 * Xunit tests for BowlingBooster, run against the stub game: each test gets a fresh module, a
 * level, a player at the origin and a booster at (-20, 0), and Dispose unloads the module. Touch
 * checks when the player is launched at different speeds, Bowling checks jumping, water and input,
 * and Drawing checks the rendered output.
 */
using System;
using Xunit;

namespace Celeste.Mod.MiveRia.Entities;

public class BowlingBoosterTests : IDisposable
{
    readonly MiveRiaModule module = new();
    readonly Level level = new();
    readonly Player player;

    public BowlingBoosterTests()
    {
        // Load runs before the player is built, because the Player constructor invokes
        // OnRegisterStates.
        module.Load();
        level.Add(player = new(default));
        level.Add(new BowlingBooster(new() { Position = new(-20, 0) }, new(0, -8)));
    }

    public void Dispose() => module.Unload();

    /// <summary>
    /// Runs count level updates, one by default, and returns the player's state after the last.
    /// </summary>
    int Frame(int count = 1)
    {
        while (count-- > 0) level.Update();
        return player.StateMachine.State;
    }

    [Fact]
    public void Touch()
    {
        player.Speed.X = -100;
        // At -100 per second the player moves 100/60 per frame, reaching about -11.7 after 7
        // frames and -13.3 after 8, where bowling is expected to begin.
        Assert.Equal(Player.StNormal, Frame(7));
        Assert.Equal((BowlingBooster.StBowling, 240f), (Frame(), player.Speed.X));
        (player.StateMachine.State, player.Speed.X) = (Player.StNormal, 0);
        Assert.Equal(Player.StNormal, Frame(26));
        player.Speed.X = -300;
        Assert.Equal((BowlingBooster.StBowling, -300f), (Frame(2), player.Speed.X));
        // Dispose unloads again afterwards, so Unload runs twice in this test.
        module.Unload();
        Assert.Null(Everest.Events.Player.OnRegisterStates);
    }

    [Fact]
    public void Bowling()
    {
        player.StateMachine.State = BowlingBooster.StBowling;
        player.onGround = Input.Jump.Pressed = true;
        Frame();
        Assert.Equal(-105f, player.Speed.Y);
        Water water = new(player.Position);
        level.Add(water);
        (player.onGround, player.jumpGraceTimer, player.Speed.Y) = (false, 0, 0);
        Frame();
        Assert.Equal((-105f, 1), (player.Speed.Y, water.TopSurface.Ripples));
        (TalkComponent.PlayerOver, Input.Talk.Pressed, Input.MoveY.Value, player.Speed.Y) = (new(), true, 1, 160);
        Frame();
        Assert.Equal((165f, 165f), (player.Speed.Y, player.maxFall));
        (Input.MoveY.Value, player.Speed.X) = (0, 0);
        Assert.Equal((Player.StNormal, 160f), (Frame(), player.maxFall));
    }

    [Fact]
    public void Drawing()
    {
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        level.Render();
        Assert.Equal("circle {X:-20 Y:-6} radius 10 {R:255 G:255 B:255 A:255}", output.ToString().Trim());
    }
}
