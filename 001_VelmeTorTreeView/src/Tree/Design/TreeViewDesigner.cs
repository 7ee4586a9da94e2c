using VelmeTor.TreeView.Design;

namespace VelmeTor.TreeView.Tree.Design
{
    /// <summary>
    /// Designer of the TreeView.
    /// </summary>
    public class TreeViewDesigner : ControlBaseDesigner
    {
    }
}
