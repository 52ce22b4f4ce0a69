/// <summary>
/// Messages published on the broker inside the main menu: the panel to show, the level chosen on
/// the map, and the gun just upgraded.
/// </summary>
public static class MainMenuMessages
{
    public class HomePanelMessage
    {
    }

    public class UpgradePanelMessage
    {
    }

    public class ShopPanelMessage
    {
    }

    public class MapPanelMessage
    {
    }

    public class CreditsPanelMessage
    {
    }

    public class LevelMessage
    {
        public int land;
        public int level;
    }

    public class UpgradeMessage
    {
        public int index;
    }
}
