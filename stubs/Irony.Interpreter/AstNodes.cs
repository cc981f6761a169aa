// Stand-in for Irony.Interpreter (the AST node classes of Irony's interpreter assembly), which is not
// served here; written from its callers in src/IXNODEX/BalanceConnection (OutputPattern.cs,
// OutputPatterns/VariableGrammar.cs, OutputPatterns/PatternGrammarNodes.cs). Only the members those
// files use are present.
//
// How it is wired: VariableGrammar sets LanguageFlags.CreateAst and names these types as the NodeType of
// its terms (NonTerminal(name, type), NumberLiteral(..., type), AstConfig.NodeType). After a successful
// parse, Irony 1.5.3's Parser calls Grammar.BuildAst, whose AstBuilder creates one node per parse tree
// node, children first, and calls IAstNodeInit.Init on it; the node is stored in ParseTreeNode.AstNode.
// So every class here implements Irony.Ast.IAstNodeInit through AstNode.
// The namespace Irony.Interpreter (named by a using in OutputPattern.cs) exists through the nested one.
using System.Collections.Generic;
using Irony.Ast;
using Irony.Parsing;

namespace Irony.Interpreter.Ast
{
    /// <summary>
    /// Base of all AST nodes: Init fills AsString (the node's display text, read by the project's nodes
    /// to pass on names and argument text) and ChildNodes (read by OutputPattern on the root node).
    /// </summary>
    public class AstNode : IAstNodeInit
    {
        public string AsString { get; set; }

        public readonly List<AstNode> ChildNodes = new List<AstNode>();

        public virtual void Init(AstContext context, ParseTreeNode treeNode)
        {
            AsString = treeNode.Term == null ? GetType().Name : treeNode.Term.Name;
        }

        // PatternGrammarNodes concatenates nodes into text ("a" + "." + "b"), which reads this.
        public override string ToString() => AsString;
    }

    /// <summary>
    /// A node whose children are the AST nodes of its (mapped) parse tree children; children without an
    /// AST node (e.g. key terms that got none) are skipped. RootNode derives from it, and OutputPattern
    /// takes ChildNodes[0] as the node to evaluate.
    /// </summary>
    public class StatementListNode : AstNode
    {
        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            foreach (var child in treeNode.GetMappedChildNodes())
            {
                if (child.AstNode is AstNode childNode)
                    ChildNodes.Add(childNode);
            }
            AsString = ChildNodes.Count == 0 ? "Statement List (Empty)" : "Statement List";
        }
    }

    /// <summary>
    /// Node of an identifier token: its text is the identifier.
    /// </summary>
    public class IdentifierNode : AstNode
    {
        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            AsString = treeNode.Token.ValueString;
        }
    }

    /// <summary>
    /// Node of a literal token (the number terminal of VariableGrammar): AsString is the token's value as
    /// text, quoted when the value is a string. VariableGrammar also names this type for the
    /// ArgumentsListDelimiter non-terminal; Irony's list builder drops delimiters from the tree, so that
    /// never gets a node, but should a token-less node come here it takes its first child's token.
    /// </summary>
    public class LiteralValueNode : AstNode
    {
        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            var token = treeNode.Token ?? (treeNode.ChildNodes.Count > 0 ? treeNode.ChildNodes[0].Token : null);
            var value = token?.Value;
            AsString = value == null ? "null" : value.ToString();
            if (value is string)
                AsString = "\"" + AsString + "\"";
        }
    }
}
