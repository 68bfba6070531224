/*
 * Installs the bloomery patches as Harmony postfixes and removes them on unload. Start runs on
 * both sides, creates the Harmony instance keyed by the mod name and patches TryAdd. The
 * client-only CanAdd patch reuses that instance, so it depends on Start having run first.
 */
using HarmonyLib;
using System.Reflection;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.GameContent;

namespace BloomerySmeltablePatch
{
    public class Core : ModSystem
    {
        Harmony harmony;

        public override void Start(ICoreAPI api)
        {
            harmony = new Harmony(Mod.Info.Name);

            var original = typeof(BlockEntityBloomery).GetMethod("TryAdd");
            var patched = typeof(BlockEntityBloomeryPatch).GetMethod("TryAdd");

            harmony.Patch(original: original, prefix: null, postfix: new HarmonyMethod(patched), transpiler: null);
        }

        public override void StartClientSide(ICoreClientAPI api)
        {
            var original = typeof(BlockEntityBloomery).GetMethod("CanAdd");
            var patched = typeof(BlockEntityBloomeryPatch).GetMethod("CanAdd");

            harmony?.Patch(original: original, prefix: null, postfix: new HarmonyMethod(patched), transpiler: null);
        }

        public override void Dispose()
        {
            // Removes only the patches registered under this mod's Harmony id.
            harmony?.UnpatchAll(harmony.Id);
        }
    }
}
