namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Specifies the area the background image of a control is laid on: the whole control or its
    /// client area.
    /// </summary>
    public enum BackgroundImageSpace
    {
        Control,
        Client
    }
}
