namespace CoreSystem
{
    /// <summary>
    /// Side of a Selectable grid.
    /// </summary>
    public enum PositionSide
    {
        Up,
        Down,
        Left,
        Right,
    }
}
