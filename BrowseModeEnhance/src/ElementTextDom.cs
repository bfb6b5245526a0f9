using ISimpleDOM;

namespace BrowseModeEnhance
{
    public partial class ElementText
    {
        /// <summary>
        /// Appends the text of the node and of all its descendants, in document order, to text.
        /// </summary>
        private string InnerText(ISimpleDOMNode node, string text)
        {
            string nodeName, nodeValue;
            short nameSpaceID;
            uint numChildren, uniqueID;
            ushort nodeType = node.get_nodeInfo(out nodeName, out nameSpaceID, out nodeValue, out numChildren, out uniqueID);
            // DOM node type 3 is a text node. Its children are not visited.
            if (nodeType == 3) //TEXT
                return text + nodeValue;
            // Recursion depth equals the subtree depth. Example: <p>a<b>c</b></p> yields "ac".
            for (uint i = 0; i < numChildren; i++)
                text = InnerText(node.get_childAt(i), text);
            return text;
        }
    }
}
