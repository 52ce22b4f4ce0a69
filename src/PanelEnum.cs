/// <summary>
/// Menu panels that can be pushed on Context's panel stack to come back to.
/// </summary>
public enum PanelEnum
{
    Home,
    Upgrade,
    Map
}
