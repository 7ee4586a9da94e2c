namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Specifies what the Transparency of a style applies to: the background only (Partial), or
    /// also the borders, markers and text (Full).
    /// </summary>
    public enum TransparencyLevel
    {
        Partial,
        Full
    }
}
