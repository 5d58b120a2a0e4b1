namespace CyneVel
{
    /// <summary>
    /// Raised by the scale window when its scales need to be drawn again.
    /// </summary>
    public delegate void DrawScalesHandler();
}
