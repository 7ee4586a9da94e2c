/*
 * Exercises the change tracking of the style classes: IsStyleChanged against defaults, Clone and
 * Reset on a list item color style, the StyleAction each property change carries through
 * StyleChanged, and how BorderCornerShape sets corners and raises BorderCornerChanged. Each test
 * builds fresh objects, so no state is shared between them.
 */
using System.Collections.Generic;
using System.Drawing;
using VelmeTor.TreeView.Style;
using VelmeTor.TreeView.Tree.Style;
using Xunit;

namespace Tests
{
    public class StyleTests
    {
        [Fact]
        public void ColorStyle_ResetCloneAndIsStyleChanged()
        {
            var style = new ListItemColorStyle();
            Assert.False(style.IsStyleChanged());
            style.FillStyle = FillStyle.Flat;
            style.TransparencyLevel = TransparencyLevel.Full;
            style.FocusFrameColor = Color.Blue;
            style.UnderlineColor = Color.Green;
            Assert.True(style.IsStyleChanged());

            var copy = (ListItemColorStyle)style.Clone();
            Assert.Equal(FillStyle.Flat, copy.FillStyle);
            Assert.Equal(TransparencyLevel.Full, copy.TransparencyLevel);
            Assert.Equal(Color.Blue, copy.FocusFrameColor);
            Assert.Equal(Color.Green, copy.UnderlineColor);

            // Reset returns the original to its defaults while the clone keeps its four changed
            // values, so the clone holds its own settings.
            style.Reset();
            Assert.False(style.IsStyleChanged());
            Assert.True(copy.IsStyleChanged());
        }

        [Fact]
        public void StyleChanged_CarriesTheAction()
        {
            var actions = new List<StyleAction>();
            var color = new TreeViewColorStyle();
            var format = new TreeViewFormatStyle();
            color.StyleChanged += (s, e) => actions.Add(e.Action);
            format.StyleChanged += (s, e) => actions.Add(e.Action);

            // The second assignment of the same color adds no entry, so the list holds Repaint
            // from the color, Update from TextAlign and Recreate from the nested corner shape,
            // raised through the format style.
            color.BackColor = Color.Red;
            color.BackColor = Color.Red;
            format.TextAlign = ContentAlignment.TopRight;
            format.BorderCornerShape.SetCornerShape(CornerShape.Chamfered);
            Assert.Equal(new[] { StyleAction.Repaint, StyleAction.Update, StyleAction.Recreate }, actions.ToArray());

            // Reset raises no StyleChanged here, so the count stays at three.
            color.Reset();
            Assert.Equal(3, actions.Count);
            Assert.False(color.IsStyleChanged());
        }

        [Fact]
        public void BorderCornerShape_SetCornerShapeAndChecks()
        {
            var shape = new BorderCornerShape();
            int raised = 0;
            shape.BorderCornerChanged += (s, e) => raised++;
            Assert.False(shape.IsBorderChanged());
            Assert.True(shape.IsAllCorners(CornerShape.Rounded));

            // The third argument lands on BottomLeft, as the assertion below checks.
            shape.SetCornerShape(CornerShape.Squared, CornerShape.Squared, CornerShape.Rounded, CornerShape.Squared);
            Assert.True(shape.IsBorderChanged());
            Assert.False(shape.IsAllCorners(CornerShape.Squared));
            Assert.Equal(CornerShape.Rounded, shape.BottomLeft);

            // Only real changes raise: the four-argument call and the first all-Squared call
            // count, the repeated call does not, giving 2.
            shape.SetCornerShape(CornerShape.Squared);
            shape.SetCornerShape(CornerShape.Squared);
            Assert.True(shape.IsAllSquared);
            Assert.Equal(2, raised);

            shape.Reset();
            Assert.False(shape.IsBorderChanged());
        }
    }
}
