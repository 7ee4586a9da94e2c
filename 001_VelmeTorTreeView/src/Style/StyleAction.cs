namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Tells the owner of a style what a style change needs: a new layout (Update), only a new
    /// drawing (Repaint), or the rebuilding of shapes and regions (Recreate).
    /// </summary>
    public enum StyleAction
    {
        Update,
        Repaint,
        Recreate
    }
}
