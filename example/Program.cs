// Plays the game's part: loads the mod, lets a player use a bloomery, unloads the mod.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using BloomerySmeltablePatch;
using Vintagestory.API.Client;
using Vintagestory.API.Common;
using Vintagestory.GameContent;

// Reads the mod name from modinfo.json beside the executable and starts the mod as a client would.
// It then passes each argument to one bloomery through the player's hand and prints the CanAdd and
// TryAdd results, the ore slot and any sounds. After Dispose it runs the last argument again, with
// the patches removed.
var modInfo = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "modinfo.json")));
var core = new Core { Mod = new(new((string)modInfo["name"])) };
var api = new ClientApi();
core.Start(api);
core.StartClientSide(api);
var bloomery = new BlockEntityBloomery { Api = api };
var player = new Player();
var items = new Dictionary<string, CollectibleObject>();
foreach (var arg in args) Use(arg);
core.Dispose();
Console.WriteLine("mod unloaded");
if (args.Length > 0) Use(args[^1]);

void Use(string arg)
{
    // Each argument is code:meltingPoint:smeltedRatio:count, e.g. "a:232:5:40"; fewer fields or
    // non-integers throw.
    var f = arg.Split(':');
    var props = new CombustibleProperties { MeltingPoint = int.Parse(f[1]), SmeltedRatio = int.Parse(f[2]), SmeltedStack = new(null) };
    // TryAdd keeps the first item made for a code, so a repeated code keeps its first properties.
    items.TryAdd(f[0], new() { Code = new(f[0]), CombustibleProps = props });
    int count = int.Parse(f[3]);
    var hand = player.ActiveHotbarSlot;
    hand.Itemstack = count > 0 ? new(items[f[0]], count) : null;
    api.Sounds.Clear();
    var ore = bloomery.Inventory[1];
    // CanAdd is evaluated before TryAdd, so it sees the hand before anything moves.
    Console.WriteLine($"{arg}: CanAdd {bloomery.CanAdd(hand.Itemstack, count)}, TryAdd {bloomery.TryAdd(player, count)}, "
        + $"ore slot: {ore.StackSize} {ore.Itemstack?.Collectible.Code}, sounds: [{string.Join(", ", api.Sounds)}]");
}
