/// <summary>
/// Messages published on the broker by the shop and the wallet.
/// </summary>
public static class ShopMessages
{
    /// <summary>The gold changed; coin displays refresh.</summary>
    public class CoinMessage
    {
    }
}
