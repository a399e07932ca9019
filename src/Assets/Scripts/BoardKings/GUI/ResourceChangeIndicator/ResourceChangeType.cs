/*
 * The kinds of resource whose change an indicator can show.
 */
namespace BoardKings.GUI.ResourceChangeIndicator {

public enum ResourceChangeType {
    Resource,
    Cash,
    Gem,
    Gems,
    Key,
    Carrots,
    LiveOrEnergy,
    Energy,
    Population,
    Cops
}
}
