/// <summary>
/// Only two values; there is none for standing still.
/// </summary>
public enum MoveDirection
{
    Left,
    Right
}
