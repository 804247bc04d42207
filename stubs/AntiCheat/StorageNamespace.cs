// Stand-in for the anti-cheat toolkit's storage namespace (imported by the game, no member used).
namespace CodeStage.AntiCheat.Storage
{
    public static class StorageNamespace { }
}
