// Stand-in for PathologicalGames' PoolManager: the named spawn pools of the game.
namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }
}
