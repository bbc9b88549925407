/// <summary>
/// Kind of surface a SurfaceType marks.
/// </summary>
public enum Surface
{
}
