using Xunit;

// The tests that start the game: the game keeps static singletons (and its boot objects take over ProxyServer), so
// they run one at a time, after the other collections.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}
