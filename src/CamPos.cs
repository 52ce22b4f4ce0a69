/// <summary>
/// Where a spawn marker's trigger line sits against the camera: behind it, ahead of it, or at it.
/// </summary>
public enum CamPos
{
    Pre,
    Post,
    Center
}
