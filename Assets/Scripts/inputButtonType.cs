
/// <summary>
/// The Rewired action ids that the game reads, as its Input Manager numbers them.
/// </summary>
public enum inputButtonType
{
    up,
    down,
    left,
    right,
    enter,
    special
}
