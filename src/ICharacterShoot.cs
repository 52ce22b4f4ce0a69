/// <summary>
/// Marks the player's shooting part; pickups collect on touching it.
/// </summary>
public interface ICharacterShoot
{
}
