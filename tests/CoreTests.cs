/*
 * Checks the mod's Harmony patches on the bloomery stub: CanAdd accepts only after
 * StartClientSide, while TryAdd works after Start alone. xunit builds a fresh instance per test,
 * so the constructor starts the mod and Dispose removes its patches, keeping global patch state
 * from leaking between tests.
 */
using BloomerySmeltablePatch;
using HarmonyLib;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.GameContent;
using Xunit;

// Harmony's patches are global, so the tests stay in one class, which xunit runs serially.
public class CoreTests : System.IDisposable
{
    readonly Core core = new Core { Mod = new(new("BloomerySmeltablePatch")) };
    readonly ClientApi api = new();
    readonly Player player = new();
    readonly BlockEntityBloomery bloomery = new();
    readonly CollectibleObject tin = Item(232);

    public CoreTests()
    {
        bloomery.Api = api;
        core.Start(api);
    }

    public void Dispose() => core.Dispose();

    ItemSlot Ore => bloomery.Inventory[1];

    /// <summary>
    /// Every item has smelted ratio 5 and a non-null SmeltedStack, so tests vary only the melting
    /// point.
    /// </summary>
    static CollectibleObject Item(int meltingPoint) => new() { CombustibleProps = new() { MeltingPoint = meltingPoint, SmeltedRatio = 5, SmeltedStack = new(null) } };

    bool CanAdd(CollectibleObject item, int quantity = 1) => bloomery.CanAdd(new ItemStack(item, quantity), quantity);

    bool TryAdd(CollectibleObject item, int quantity)
    {
        // Replaces the hand stack on each call, so the hand holds exactly quantity before TryAdd.
        player.ActiveHotbarSlot.Itemstack = new(item, quantity);
        return bloomery.TryAdd(player, quantity);
    }

    static void OtherPostfix() { }

    [Fact]
    public void LoadingPatchesCanAddOnlyOnClient()
    {
        Assert.False(CanAdd(tin, 6));
        core.StartClientSide(api);
        Assert.True(CanAdd(tin, 6));
    }

    [Fact]
    public void TryAddMovesHandIntoOreSlotUpToCapacity()
    {
        Assert.True(TryAdd(tin, 40));
        // The first 40 leave 8 in the ore slot; the second call tops it up to 30, moving 22 and
        // leaving 40 − 22 = 18 in hand.
        Assert.Equal(8, Ore.StackSize);
        Assert.True(TryAdd(tin, 40));
        Assert.Equal(30, Ore.StackSize);
        Assert.Equal(18, player.ActiveHotbarSlot.StackSize);
        Assert.Contains(bloomery.OreSoundLocation, api.Sounds);
        Assert.True(bloomery.Dirty);
    }

    [Fact]
    public void DisposeRemovesOnlyThisModsPatches()
    {
        core.StartClientSide(api);
        var tryAdd = typeof(BlockEntityBloomery).GetMethod("TryAdd");
        var other = new Harmony("other");
        other.Patch(tryAdd, postfix: new HarmonyMethod(typeof(CoreTests), nameof(OtherPostfix)));
        core.Dispose();
        Assert.False(CanAdd(tin, 6));
        Assert.False(TryAdd(tin, 6));
        // Only the other owner's postfix remains; unpatching it afterwards keeps it out of later
        // tests.
        Assert.Equal(new[] { "other" }, Harmony.GetPatchInfo(tryAdd).Owners);
        other.UnpatchAll("other");
    }

    [Fact]
    public void CanAddRefusals()
    {
        core.StartClientSide(api);
        Assert.False(bloomery.CanAdd(null));
        // Melting points 199 and 2001 are refused, and 9 tin is refused where 6 was accepted.
        Assert.False(CanAdd(Item(199)));
        Assert.False(CanAdd(Item(2001)));
        Assert.False(CanAdd(tin, 9));
        Ore.Itemstack = new(Item(327));
        Assert.False(CanAdd(tin));
        Ore.Itemstack = null;
        bloomery.Inventory[2].Itemstack = new(tin);
        Assert.False(CanAdd(tin));
        bloomery.Inventory[2].Itemstack = null;
        bloomery.IsBurning = true;
        Assert.False(CanAdd(tin));
    }

    [Fact]
    public void TryAddSkipsBand1000To1499AndFullSlot()
    {
        // TryAdd refuses melting point 1200 and refuses tin when the ore slot already holds 30,
        // and neither call plays a sound.
        Assert.False(TryAdd(Item(1200), 5));
        Ore.Itemstack = new(tin, 30);
        Assert.False(TryAdd(tin, 5));
        Assert.Empty(api.Sounds);
    }
}
