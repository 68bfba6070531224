// Stand-in for the game's client API and world.
using System.Collections.Generic;
using Vintagestory.API.Common;

namespace Vintagestory.API.Client;

public interface ICoreClientAPI : ICoreAPI { }

public class ClientApi : ICoreClientAPI, IWorldAccessor
{
    public IWorldAccessor World => this;
    public readonly List<AssetLocation> Sounds = new();
    /// <summary>
    /// Records the sound instead of playing it.
    /// </summary>
    public void PlaySoundAt(AssetLocation location, BlockPos pos, double yOffset, IPlayer byPlayer) => Sounds.Add(location);
}
