/*
 * Ties the module's load and unload to BowlingBooster's static setup and teardown.
 */
using Celeste.Mod.MiveRia.Entities;

namespace Celeste.Mod.MiveRia;

public class MiveRiaModule : EverestModule
{
    public override void Load() => BowlingBooster.Load();

    public override void Unload() => BowlingBooster.Unload();
}
