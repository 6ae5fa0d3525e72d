/*
 * Runs a player along the ground into a bowling booster for 40 frames, printing each frame, then
 * renders; the arguments give the speed and the booster's x.
 */
#:project ../src/MiveRia.csproj
using Celeste;
using Celeste.Mod.MiveRia;
using Celeste.Mod.MiveRia.Entities;

new MiveRiaModule().Load();
var level = new Level();
var player = new Player(new()) { onGround = true, Speed = new(float.Parse(args[0]), 0) };
level.Add(player);
level.Add(new BowlingBooster(new() { Position = new(float.Parse(args[1]), 0) }, new(0, -8)));
for (int frame = 1; frame <= 40; frame++)
{
    level.Update();
    Console.WriteLine($"frame {frame}: state {player.StateMachine.State}, position {player.Position}, speed {player.Speed}");
}
level.Render();
