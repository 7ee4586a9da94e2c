namespace VelmeTor.TreeView
{
    /// <summary>
    /// Specifies the vertical position of an object within its space.
    /// </summary>
    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
