// Stand-in for the game's constants.
namespace Vintagestory.API.Config;

public static class GlobalConstants
{
    public static readonly string[] IgnoredStackAttributes = { };
}
