namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Specifies the style of a border, tree line or underline.
    /// </summary>
    public enum LineStyle
    {
        None,
        Solid,
        Dash,
        Dot,
        Double
    }
}
