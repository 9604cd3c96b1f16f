/*
 * A button that can carry a tree node through its Node property.
 */
using AppKit;
using CoreGraphics;
namespace Velvario.ProjectMac
{
    public class ButtonAndTreeNode:NSButton
    {
        public ButtonAndTreeNode(){}
        public ButtonAndTreeNode(CGRect rect) : base(rect) { }
        public TreeNode Node { get; set; }
    }
}
