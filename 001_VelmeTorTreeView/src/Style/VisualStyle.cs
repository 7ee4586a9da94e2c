namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Specifies the renderer of a control.
    /// </summary>
    public enum VisualStyle
    {
        Classic,
        XP,
        Vista
    }
}
