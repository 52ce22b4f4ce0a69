/// <summary>
/// Shop item kinds: a life, or a gun.
/// </summary>
public enum ItemType
{
    LIFE,
    GUN
}
