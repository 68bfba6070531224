/*
 * Harmony postfixes that let a bloomery take any item with a smelted output and a melting point
 * between 200 and 2000 into its ore slot, but only while it is cold and holds no fuel. CanAdd only
 * turns the original method's refusal into acceptance. TryAdd moves items from the player's active
 * hotbar slot into ore slot 1. Both limit the ore slot through GetOreCapacity, which scales with
 * the item already in it.
 */
using System;
using HarmonyLib;
using Vintagestory.API.Common;
using Vintagestory.API.Config;
using Vintagestory.GameContent;

namespace BloomerySmeltablePatch
{
    public class BlockEntityBloomeryPatch
    {
        /// <summary>
        /// Harmony fills these parameters by name: the instance, the original result, and the
        /// private bloomeryInv field. This postfix can only change a false result to true, never
        /// the reverse.
        /// </summary>
        public static void CanAdd(BlockEntityBloomery __instance, ref bool __result, InventoryGeneric ___bloomeryInv, ItemStack stack, int quantity = 1)
        {
            if (__result) return;

            var oreSlot = ___bloomeryInv[1];
            var fuelSlot = ___bloomeryInv[2];

            if (__instance.IsBurning) return;

            if (fuelSlot.StackSize > 0) return;

            if (stack == null) return;

            var collectible = stack.Collectible;
            bool isSmeltable = collectible.CombustibleProps != null &&
                collectible.CombustibleProps.SmeltedStack != null &&
                collectible.CombustibleProps.MeltingPoint <= 2000 &&
                collectible.CombustibleProps.MeltingPoint >= 200;

            if (isSmeltable)
            {
                // The limit comes from the stack already in the slot. For example, 10 items with
                // ratio 2 allow 12, so adding 3 more is refused.
                if (oreSlot.StackSize + quantity > GetOreCapacity(oreSlot)) return;
                // A slot that is not empty only accepts an equal stack, compared while ignoring
                // the globally ignored stack attributes.
                if (!oreSlot.Empty && !oreSlot.Itemstack.Equals(__instance.Api.World, stack, GlobalConstants.IgnoredStackAttributes)) return;
                __result = true;
                return;
            }
        }

        /// <summary>
        /// Unlike CanAdd, this postfix does not check the original result, so it runs its own
        /// insert after the original TryAdd whatever that returned.
        /// </summary>
        public static void TryAdd(BlockEntityBloomery __instance, ref bool __result, InventoryGeneric ___bloomeryInv, IPlayer byPlayer, int quantity = 1)
        {
            var handSlot = byPlayer.InventoryManager.ActiveHotbarSlot;

            var oreSlot = ___bloomeryInv[1];
            var fuelSlot = ___bloomeryInv[2];

            if (__instance.IsBurning) return;

            if (fuelSlot.StackSize > 0) return;
            if (handSlot.Itemstack == null) return;

            var collectible = handSlot.Itemstack.Collectible;
            // Combined with the 200 to 2000 check below, this accepts melting points 200 to 999
            // and 1500 to 2000. Values from 1000 to 1499 are left to the original method.
            bool isSmeltable = collectible.CombustibleProps != null &&
                               collectible.CombustibleProps.SmeltedStack != null &&
                               (collectible.CombustibleProps.MeltingPoint >= 1500 ||
                                collectible.CombustibleProps.MeltingPoint < 1000);

            if (isSmeltable)
            {
                if (collectible.CombustibleProps.MeltingPoint <= 2000 && collectible.CombustibleProps.MeltingPoint >= 200)
                {
                    int maxQuantity = GetOreCapacity(oreSlot);

                    var handSize = handSlot.StackSize;
                    if (oreSlot.StackSize >= maxQuantity) return;
                    // Moves no more than the free room. For example, capacity 30 holding 28 with
                    // quantity 5 moves 2.
                    var toAdd = System.Math.Min(maxQuantity - oreSlot.StackSize, quantity);
                    handSlot.TryPutInto(__instance.Api.World, oreSlot, toAdd);
                    __instance.MarkDirty();
                    __instance.Api.World.PlaySoundAt(__instance.OreSoundLocation, __instance.Pos, 0, byPlayer);
                    // Reports success only if the hand stack actually got smaller, so a refused
                    // transfer returns false even though the sound has already played.
                    __result = handSize != handSlot.StackSize;
                    return;
                }
            }
        }

        public static int GetOreCapacity(ItemSlot oreSlot)
        {
            // An empty slot, or an item without combustible properties, allows 8 items. Otherwise
            // the limit is six times the smelted ratio, so ratio 5 gives 30.
            if (oreSlot.Itemstack?.Collectible.CombustibleProps == null) return 8;
            return oreSlot.Itemstack.Collectible.CombustibleProps.SmeltedRatio * 6;
        }
    }
}
