// Stand-in for the game's bloomery: by itself it accepts nothing.
using System.Runtime.CompilerServices;
using Vintagestory.API.Common;

namespace Vintagestory.GameContent;

public class InventoryGeneric
{
    readonly ItemSlot[] slots;

    public InventoryGeneric(int quantitySlots) => slots = System.Array.ConvertAll(new ItemSlot[quantitySlots], _ => new ItemSlot());

    public ItemSlot this[int slotId] => slots[slotId];
}

public class BlockEntityBloomery : BlockEntity
{
    InventoryGeneric bloomeryInv = new(3);
    public InventoryGeneric Inventory => bloomeryInv;
    public bool IsBurning;
    public AssetLocation OreSoundLocation = new("sounds/block/ore");

    // Not inlined, so that callers compiled before the patch still reach it.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAdd(ItemStack stack, int quantity = 1) => false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryAdd(IPlayer byPlayer, int quantity = 1) => false;
}
