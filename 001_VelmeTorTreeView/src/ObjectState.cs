namespace VelmeTor.TreeView
{
    /// <summary>
    /// Specifies the state an object (item, node, button, date) is drawn in.
    /// </summary>
    public enum ObjectState
    {
        Normal,
        Hovered,
        Selected,
        Focused,
        Disabled
    }
}
