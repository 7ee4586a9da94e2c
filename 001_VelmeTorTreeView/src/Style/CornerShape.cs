namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Specifies the shape of one border corner.
    /// </summary>
    public enum CornerShape
    {
        Rounded,
        Squared,
        Chamfered
    }
}
