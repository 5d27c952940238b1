// Stands in for the store package's namespace, imported but unused by the game.
namespace Stores { internal class StoresStandIn { } }
