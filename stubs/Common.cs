// Stand-in for the game's API (a host not rebuilt here): only what the mod and example/ call.
using Vintagestory.API.Client;

namespace Vintagestory.API.Common;

public abstract class ModSystem
{
    public Mod Mod { get; set; }
    public virtual void Start(ICoreAPI api) { }
    public virtual void StartClientSide(ICoreClientAPI api) { }
    public virtual void Dispose() { }
}

public record Mod(ModInfo Info);

public record ModInfo(string Name);

public interface ICoreAPI
{
    IWorldAccessor World { get; }
}

public interface IWorldAccessor
{
    void PlaySoundAt(AssetLocation location, BlockPos pos, double yOffset, IPlayer byPlayer);
}

public interface IPlayer
{
    IPlayerInventoryManager InventoryManager { get; }
}

public interface IPlayerInventoryManager
{
    ItemSlot ActiveHotbarSlot { get; }
}

public class Player : IPlayer, IPlayerInventoryManager
{
    public IPlayerInventoryManager InventoryManager => this;
    public ItemSlot ActiveHotbarSlot { get; } = new();
}

public record AssetLocation(string Path)
{
    public override string ToString() => Path;
}

public class BlockPos { }

public class BlockEntity
{
    public ICoreAPI Api;
    public BlockPos Pos;
    public bool Dirty;
    public void MarkDirty() => Dirty = true;
}

public class CollectibleObject
{
    public AssetLocation Code;
    public CombustibleProperties CombustibleProps;
}

public class CombustibleProperties
{
    public ItemStack SmeltedStack;
    public int MeltingPoint;
    public int SmeltedRatio;
}

public class ItemStack
{
    public CollectibleObject Collectible;
    public int StackSize;

    public ItemStack(CollectibleObject collectible, int stacksize = 1) => (Collectible, StackSize) = (collectible, stacksize);

    /// <summary>
    /// Compares only the collectible and ignores the attribute list; the game also compares stack
    /// attributes.
    /// </summary>
    public bool Equals(IWorldAccessor world, ItemStack sourceStack, params string[] ignoreAttributeSubTrees) => Collectible == sourceStack?.Collectible;
}

public class ItemSlot
{
    public ItemStack Itemstack;
    public int StackSize => Itemstack?.StackSize ?? 0;
    public bool Empty => Itemstack == null;

    /// <summary>
    /// Puts no size limit on the sink, unlike the game, which caps the move at the sink's remaining
    /// space.
    /// </summary>
    public int TryPutInto(IWorldAccessor world, ItemSlot sinkSlot, int quantity = 1)
    {
        if (Empty || quantity <= 0 || !sinkSlot.Empty && !sinkSlot.Itemstack.Equals(world, Itemstack)) return 0;
        int moved = System.Math.Min(quantity, StackSize);
        sinkSlot.Itemstack ??= new(Itemstack.Collectible, 0);
        sinkSlot.Itemstack.StackSize += moved;
        Itemstack.StackSize -= moved;
        if (StackSize == 0) Itemstack = null;
        return moved;
    }
}
