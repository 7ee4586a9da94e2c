namespace VelmeTor.TreeView
{
    /// <summary>
    /// Indicates what the owner of a changed object has to do: a new layout (Update), only a new
    /// drawing (Repaint), or the rebuilding of the object (Recreate).
    /// </summary>
    public enum ActionType
    {
        Update,
        Repaint,
        Recreate
    }
}
