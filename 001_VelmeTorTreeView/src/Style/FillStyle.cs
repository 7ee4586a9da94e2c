namespace VelmeTor.TreeView.Style
{
    /// <summary>
    /// Specifies how a background is filled: with one colour (Flat), a gradient from the back
    /// colour to the fade colour in one of six directions, or a tiled image (Texture).
    /// </summary>
    public enum FillStyle
    {
        Flat,
        Vertical,
        BackwardVertical,
        Horizontal,
        BackwardHorizontal,
        ForwardDiagonal,
        BackwardDiagonal,
        Texture
    }
}
