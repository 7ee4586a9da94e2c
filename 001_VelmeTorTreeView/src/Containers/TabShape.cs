namespace VelmeTor.TreeView.Containers
{
    /// <summary>
    /// Specifies the outline of a tab.
    /// </summary>
    public enum TabShape
    {
        Line,
        ParallelogrammicLeft,
        ParallelogrammicRight,
        Trapezoidal,
        TrapezoidalLeft,
        TrapezoidalRight
    }

    /// <summary>
    /// Specifies the shape of the corners of a tab.
    /// </summary>
    public enum TabCornerShape
    {
        Rounded,
        Squared
    }

    /// <summary>
    /// Specifies the side of the content the tab strip sits on.
    /// </summary>
    public enum TabStripPlacement
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
