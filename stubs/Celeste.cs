// A plain stand-in for the game, its engine and its mod loader.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Monocle;

namespace FMOD.Studio { }
namespace MonoMod.Cil { }
namespace MonoMod.Utils { }

namespace Monocle
{
    public class TrackedAttribute : Attribute { }
    public static class Engine { public static float DeltaTime = 1f / 60f; }

    public static class Calc
    {
        public static float Approach(float val, float target, float maxMove) =>
            Math.Clamp(target, val - maxMove, val + maxMove);
    }

    public static class Draw
    {
        /// <summary>
        /// Prints the circle and ignores resolution, unlike Monocle, which draws it.
        /// </summary>
        public static void Circle(Vector2 position, float radius, Color color, int resolution) =>
            Console.WriteLine($"circle {position} radius {radius} {color}");
    }

    public class Component { }
    public class Sprite : Component { }
    public record Circle(float Radius, float X, float Y);

    public class StateMachine
    {
        internal List<(Func<int> Update, Action Begin)> States = [(null, null)];
        /// <summary>
        /// Only the new state's Begin runs here; Monocle also runs the old state's end and starts
        /// the new state's coroutine, both of which AddState here drops.
        /// </summary>
        public int State { get; set { if (value != field) States[field = value].Begin?.Invoke(); } }
        public void Update() => State = States[State].Update?.Invoke() ?? State;
    }

    public class Scene
    {
        public List<Entity> Entities = [];
        /// <summary>
        /// Added runs at once, unlike Monocle, which holds new entities until its entity list next
        /// updates.
        /// </summary>
        public void Add(Entity entity) { Entities.Add(entity); entity.Added(this); }
        public void Update() => Entities.ForEach(e => e.Update());
        public void Render() => Entities.ForEach(e => e.Render());
    }

    public class Entity(Vector2 position)
    {
        public Vector2 Position = position;
        public Scene Scene;
        public Circle Collider;
        public List<Component> Components = [];
        public Vector2 Center => Position + new Vector2(Collider.X, Collider.Y);
        public void Add(Component component) => Components.Add(component);
        public virtual void Added(Scene scene) => Scene = scene;
        public virtual void Update() { }
        public virtual void Render() { }
        public T SceneAs<T>() where T : Scene => Scene as T;
        /// <summary>
        /// Tests which entities hold the point, this one included, unlike Monocle, which moves this
        /// entity's collider there and checks it against tracked entities of T.
        /// </summary>
        public T CollideFirst<T>(Vector2 at) => Scene.Entities.Where(e => e.Holds(at)).OfType<T>().FirstOrDefault();
        internal bool Holds(Vector2 at) => Collider != null && Vector2.Distance(Center, at) <= Collider.Radius;
    }
}

namespace Celeste
{
    public class EntityData { public Vector2 Position; }
    public class Level : Scene { }
    public class TalkComponent : Component { public static TalkComponent PlayerOver; }
    public class PlayerCollider(Action<Player> onCollide) : Component { public Action<Player> OnCollide = onCollide; }
    public class VirtualButton { public bool Check, Pressed; }
    public class VirtualIntegerAxis { public int Value; }

    public static class Input { public static VirtualButton Jump = new(), Talk = new(); public static VirtualIntegerAxis MoveY = new(); }

    public class Surface { public int Ripples; public void DoRipple(Vector2 position, float multiplier) => Ripples++; }

    public class Water : Entity
    {
        public Surface TopSurface = new();
        public Water(Vector2 position) : base(position) => Collider = new(8f, 0f, 0f);
    }

    public class Player : Entity
    {
        public const int StNormal = 0;
        public StateMachine StateMachine = new();
        public Vector2 Speed;
        public float maxFall = 160f, varJumpTimer, varJumpSpeed, jumpGraceTimer;
        public bool AutoJump, onGround;
        public Component Holding;
        public Player(Vector2 position) : base(position) => Mod.Everest.Events.Player.OnRegisterStates?.Invoke(this);
        public bool OnGround() => onGround;
        public void Jump() => (Speed.Y, varJumpSpeed, varJumpTimer) = (-105f, -105f, 0.2f);

        public int AddState(string name, Func<Player, int> onUpdate, Delegate coroutine, Action<Player> begin, Action<Player> end)
        {
            StateMachine.States.Add((() => onUpdate(this), () => begin(this)));
            return StateMachine.States.Count - 1;
        }

        public override void Update()
        {
            jumpGraceTimer = onGround ? 0.1f : jumpGraceTimer - Engine.DeltaTime;
            varJumpTimer -= Engine.DeltaTime;
            StateMachine.Update();
            Position += Speed * Engine.DeltaTime;
            var touched = Scene.Entities.Where(e => e.Holds(Position)).SelectMany(e => e.Components.OfType<PlayerCollider>());
            touched.ToList().ForEach(collider => collider.OnCollide(this));
        }
    }
}

namespace Celeste.Mod
{
    public abstract class EverestModule { public abstract void Load(); public abstract void Unload(); }
    public static class Everest { public static class Events { public static class Player { public static Action<Celeste.Player> OnRegisterStates; } } }
}

namespace Celeste.Mod.Entities { public class CustomEntityAttribute(params string[] ids) : Attribute { } }
