namespace VelmeTor.TreeView.Controls
{
    /// <summary>
    /// Specifies when a command button is shown.
    /// </summary>
    public enum CommandButtonVisibility
    {
        AlwaysVisible,
        OnHover,
        OnClick,
        BeforeText,
        None
    }
}
