/*
 * AST node types that Irony builds from an output pattern parse tree, plus an identifier terminal.
 * Each Init reads its parse-tree children, whose AstNode must already be built, and sets AsString.
 * Nodes implementing IOutputPatternNode turn the tree into text through Process, given ParsedData
 * and a PatternProcessContext. A function call first processes each argument node in order, which
 * may be another call, a variable reference or a quoted literal, then looks up the function by
 * name and passes it the resulting strings. Variable references resolve against the global group,
 * optionally selecting a named part.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Irony.Ast;
using Irony.Interpreter.Ast;
using Irony.Parsing;
using log4net;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public class VariableNode : AstNode
    {
        public string Name;
        public Token Token { get; set; }

        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            // A leaf carries its own token; otherwise the first child's token is used, so a node
            // with neither fails here or when Text is read.
            if (treeNode.Token != null)
                Token = treeNode.Token;
            else
                Token = treeNode.ChildNodes[0].Token;
           
            Name = Token.Text;
            AsString = Name;
        }
    }

    public class KeyNode : AstNode
    {
        public string Name;
        public Token Token { get; set; }
        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            if (treeNode.Token != null)
                Token = treeNode.Token;
            else
                Token = treeNode.ChildNodes[0].Token;
            Name = Token.Text;
            AsString = Name;
        }
    }

    public class StringLiteralNode : AstNode
    {
        public string Name;
        public Token Token { get; set; }
        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            if (treeNode.Token != null)
                Token = treeNode.Token; 
            else
                Token = treeNode.ChildNodes[0].Token;
            Name = Token.Text;
            AsString = Name;
        }
    }

    public class RootNode : StatementListNode
    {
        public AstNode PropertyNames;
        public AstNode ConditionList;

        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            AsString = "Variable Root Node";
        }
    }

    public class FuncCallNode : AstNode, IOutputPatternNode
    {
        public string FunctionName;
        public List<ArgumentNode> ArgumentNodes { get; set; }

        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            // Expects the function name at child 0 and the argument list at child 2; child 1 is
            // not read.
            FunctionName = ((VariableNameNode)treeNode.ChildNodes[0].AstNode).AsString;
            ArgumentNodes = ((ArgumentsListNode)treeNode.ChildNodes[2].AstNode).ArgumentNodes;
            AsString = FunctionName + ArgumentNodes.ToCommaSeparatedList(a => a.AsString, ", ");
        }

        public string Process(ParsedData data, PatternProcessContext context)
        {
            var argumentValues = new List<string>();
            foreach (var argNode in ArgumentNodes)
            {
                var res = argNode.Process(data, context);
                argumentValues.Add(res);
            }

            // Only the call is guarded. An exception from the function becomes inline text of the
            // form "[ERROR: call: message]" instead of propagating, while failures in processing
            // the arguments above are not caught.
            try
            {
                return CallFunction(FunctionName, argumentValues, context);
            }
            catch (Exception e)
            {
                return  "[ERROR: " + AsString + ": " + e.Message + "]";
            }
        }

        /// <summary>
        /// Static and usable without a node; an unregistered name yields the literal text "unknown
        /// function".
        /// </summary>
        public static string CallFunction(string functionName, IList<string> argumentValues, PatternProcessContext context)
        {
            OutputPatternFunction function = OutputPatternFunctionRepository.GetFunction(functionName);

            if (function == null)
                return "unknown function";


            return function.Call(argumentValues, context);
        }
    }

    public class ArgumentsListNode : AstNode
    {
        public List<ArgumentNode> ArgumentNodes { get; set; }
        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            ArgumentNodes = new List<ArgumentNode>();
            foreach (var paramTree in treeNode.ChildNodes)
            {
                // Every child must have an ArgumentNode as its AST node; anything else makes the
                // cast throw during Init.
                ArgumentNodes.Add((ArgumentNode) paramTree.AstNode);
            }
            AsString = ArgumentNodes.ToCommaSeparatedList(a => a.AsString, false);
        }
    }

    public class ArgumentNode : AstNode, IOutputPatternNode
    {
        public IOutputPatternNode SubNode { get; set; }

        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            var subTree = (AstNode)treeNode.ChildNodes[0].AstNode;
            // Children that are not IOutputPatternNode, such as literals, leave SubNode null, and
            // Process then falls back to the text in AsString.
            if (subTree is IOutputPatternNode)
                SubNode = (IOutputPatternNode)subTree;

            AsString = subTree.AsString;
        }

        public string Process(ParsedData data, PatternProcessContext context)
        {
            if (SubNode != null)
                return SubNode.Process(data, context);

            var result = AsString;

            // A literal wrapped in double quotes loses them and has each escaped \" turned into ",
            // so "say \"hi\"" becomes say "hi". A lone quote character is under two characters and
            // is returned as is.
            if (result.Length >= 2)
            {
                if (result[0] == '\"' && result[result.Length - 1] == '\"')
                {
                    result = result.Substring(1, result.Length - 2).Replace("\\\"", "\"");
                }
            }

            return result;
        }
    }

    public class VariableRefNode : AstNode, IOutputPatternNode
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(VariableRefNode));

        public VariableNameNode VariableNameNode { get; set; }
        public VariableNameNode MemberNameNode { get; set; }

        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            VariableNameNode = (VariableNameNode)treeNode.ChildNodes[0].AstNode;
            if (treeNode.ChildNodes.Count == 3)
            {
                MemberNameNode = (VariableNameNode)treeNode.ChildNodes[2].AstNode;
                AsString = VariableNameNode + "." + MemberNameNode;
            }
            else
            {
                AsString = VariableNameNode.AsString;
            }
        }

        public virtual string Process(ParsedData data, PatternProcessContext context)
        {
            // Exact-name lookup in the global group; a null result counts as missing and triggers
            // the fallback below.
            ParsedData.Variable variable = GetBaseVariable(data);

            if (variable == null)
            {
                // retry using GLOBAL group
                variable = data.GlobalGroup.GetMostLikelyVariable(VariableNameNode.VariableName);
                // The fallback asks the matched variable for the member's part if one was written,
                // or else for a part named like the variable itself; a blank result still counts
                // as missing.
                if (variable != null)
                {
                    var globalResult = variable.Value.GetPartAsString(MemberNameNode != null ? MemberNameNode.VariableName : VariableNameNode.VariableName, context.DecimalPointToggle);
                    if (!globalResult.IsNullOrWhitespace())
                        return globalResult;
                }

                // still null?
                if (context.ShowMissingVariables)
                    return "?" + VariableNameNode.AsString + "?";
                else
                {
                    // With markers off, a missing variable is logged at debug level and renders as
                    // empty text; with ShowMissingVariables on, a variable named foo renders as
                    // "?foo?".
                    _logger.Debug("Unknown variable " + VariableNameNode.AsString);
                    return "";
                }
                   
            }

            // Both paths format numbers using context.DecimalPointToggle, and a member name
            // selects one part of the variable's value instead of the whole value.
            if (MemberNameNode != null)
                return variable.Value.GetPartAsString(MemberNameNode.VariableName, context.DecimalPointToggle);
            else
                return variable.GetValueAsString(context.DecimalPointToggle);
        }

        protected ParsedData.Variable GetBaseVariable(ParsedData data)
        {
            return data.GlobalGroup.Variables[VariableNameNode.VariableName];
        }
    }

    public class VariableNameNode : AstNode
    {
        public string VariableName { get; set; }

        public override void Init(AstContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            // The name is the text of the first child's token, so that child must be a token node.
            VariableName = treeNode.ChildNodes[0].Token.Text;
            AsString = VariableName;
        }
    }

    public class PIdentifierTerminal : IdentifierTerminal
    {
        public PIdentifierTerminal(string name) : base(name)
        {
            // Adds German umlauts and ß to both the allowed and the allowed-first character sets,
            // so identifiers may start with or contain them.
            const string extendedChars = "üöäßÜÖÄ";
            AllChars += extendedChars;
            AllFirstChars += extendedChars;
            AstConfig.NodeType = typeof(IdentifierNode);
        }
    }
}
