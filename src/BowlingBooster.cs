/*
 * Provides a circular pickup that, when the player touches it, switches the player into a custom
 * "Bowling" state registered through Everest. Load subscribes the registration that fills
 * StBowling, so it must run before any contact. BowlingBegin sets a minimum horizontal speed.
 * BowlingUpdate then handles falling, held jumps and jump presses each frame, and returns to the
 * normal state once horizontal speed reaches zero or the player carries something.
 */
using System;
using System.Linq;
using Celeste.Mod.MiveRia.Entities;
using Celeste.Mod.Entities;
using FMOD.Studio;
using Microsoft.Xna.Framework;
using MonoMod.Cil;
using MonoMod.Utils;
using Monocle;

namespace Celeste.Mod.MiveRia.Entities;
[CustomEntity("MiveRia/blapSwock")]
[Tracked]
public class BowlingBooster : Entity
{
    private Sprite sprite;

    private float respawnTimer;
    private float cannotUseTimer;

    private bool BoostingPlayer;

    private Level level;

    /// <summary>
    /// Index returned by AddState; it stays 0 until OnRegisterStates has run.
    /// </summary>
    public static int StBowling;


    public static void Load()
    {
        Everest.Events.Player.OnRegisterStates += OnRegisterStates;
    }

    public static void Unload()
    {
        Everest.Events.Player.OnRegisterStates -= OnRegisterStates;
    }

    internal static void OnRegisterStates(Player player)
    {
        StBowling = player.AddState("Bowling", BowlingUpdate, null, BowlingBegin, null);
    }

    public BowlingBooster(EntityData data, Vector2 offset) : base(data.Position + offset)
    {
        Collider = new Circle(10f, 0f, 2f);
        Add(new PlayerCollider(OnPlayer));
    }


    public override void Added(Scene scene)
    {
        base.Added(scene);
        level = SceneAs<Level>();
    }


    private void OnPlayer(Player player)
    {
        if (respawnTimer>0 || cannotUseTimer > 0f || BoostingPlayer)
        {
            return;
        }
        // The 0.45 s cooldown stops the overlap on the following frames from re-triggering; Update
        // counts it down.
        cannotUseTimer = 0.45f;
        player.StateMachine.State = StBowling;
    }

    internal static int BowlingUpdate(Player player)
    {
        if (!player.OnGround())
        {
            // Fast fall: only while down is held and the player is already falling at 160 or more
            // does the cap rise toward 240, at 300 per second. Speed.Y then eases toward the cap
            // at 900 per second.
            if (Input.MoveY.Value == 1 && player.Speed.Y >= 160)
            {
                player.maxFall = Calc.Approach(player.maxFall, 240f, 300 * Engine.DeltaTime);
            }
            else
            {
            player.maxFall = Calc.Approach(player.maxFall, 160f, 300 * Engine.DeltaTime);
            }
            player.Speed.Y = Calc.Approach(player.Speed.Y, player.maxFall, 900 * Engine.DeltaTime);
        }
        
        if (player.varJumpTimer > 0f)
        {
            // While jump is held inside the variable-jump window, upward speed stays at least
            // varJumpSpeed; releasing jump ends the window early.
            if (player.AutoJump || Input.Jump.Check)
            {
                player.Speed.Y = Math.Min(player.Speed.Y, player.varJumpSpeed);
            }
            else
            {
                player.varJumpTimer = 0f;
            }
        }
        if (Input.Jump.Pressed)
        {
            if (TalkComponent.PlayerOver == null || !Input.Talk.Pressed)
            {
                Water water = null;
                if (player.jumpGraceTimer > 0f)
                {
                    player.Jump();
                }
                else
                {
                    // Without coyote time, a jump is still allowed when water lies 2 pixels below,
                    // and it ripples the surface at the player.
                    if ((water = player.CollideFirst<Water>(player.Position + Vector2.UnitY * 2f)) != null)
                    {
                        player.Jump();
                        water.TopSurface.DoRipple(player.Position, 1f);
                    }
                }
            }

        }

        // Leaves bowling once horizontal motion stops or an item is carried.
        if (player.Speed.X == 0f || player.Holding is not null)
        {
            player.StateMachine.State = Player.StNormal;
            return Player.StNormal;
        }
        return StBowling;
    }

    internal static void BowlingBegin(Player player)
    {
        // For example, a speed of 100 becomes 240; faster speeds are kept.
        if (Math.Abs(player.Speed.X) < 240)
        {
            player.Speed.X = 240;
        }
    }

    public override void Render()
    {
        base.Render();
        Draw.Circle(Center, 10, Color.White, 1);
    }
    public override void Update()
    {
        base.Update();
        if (cannotUseTimer > 0f)
        {
            cannotUseTimer -= Engine.DeltaTime;
        }
        if (respawnTimer > 0f)
        {
            respawnTimer -= Engine.DeltaTime;
        }
    }
}
