/*
 * Defines an Irony grammar for an expression that is either a variable reference or a function
 * call. A function call's arguments may be nested calls, variable references, signed numbers or
 * double-quoted strings, separated by semicolons or commas. Each non-terminal is tied to an AST
 * node type, and CreateAst asks Irony to build those nodes. One lazily created instance is shared
 * through Instance.
 */
namespace IXNODEX.BalanceConnection.OutputPatterns
{
    using Irony.Interpreter.Ast;
    using Irony.Parsing;


    public class VariableGrammar : Grammar
    {
        #region private static fields

        private static VariableGrammar _instance;

        #endregion


        public static VariableGrammar Instance => _instance ?? (_instance = new VariableGrammar());

        #region constructors and destructors

        private VariableGrammar()
        {
            var dot = ToTerm(".", "dot");

            var propName = new PIdentifierTerminal("propertyName");

            var propertyName = new NonTerminal("PropertyName", typeof(VariableNameNode));
            propertyName.Rule = propName;

            var variableRef = new NonTerminal("VariableRef", typeof(VariableRefNode));

            // Accepts a bare name or exactly one dotted pair such as "a.b".
            variableRef.Rule = propertyName + dot + propertyName | propertyName;


            //  ARGUMENTS =================================================================================

            var argumentsListDelimiter = new NonTerminal("ArgumentsListDelimiter", typeof(LiteralValueNode));

            argumentsListDelimiter.Rule = ToTerm(";") | ",";


            var number = new NumberLiteral("number", NumberOptions.AllowSign, typeof(LiteralValueNode));

            var stringLiteral = new StringLiteral("str", "\"", StringOptions.None, typeof(StringLiteralNode));


            // ARGUMENT ========================================================================

            var funcCall = new NonTerminal("FunctionCall", typeof(FuncCallNode));

            var argument = new NonTerminal("Argument", typeof(ArgumentNode));

            argument.Rule = funcCall | variableRef | number | stringLiteral;


            // ARGUMENTS LIST ==========================================================

            var argumentsList = new NonTerminal("ArgumentsList", typeof(ArgumentsListNode));

            // The plus rule needs at least one argument, so an empty call such as "f()" does not
            // match.
            argumentsList.Rule = MakePlusRule(argumentsList, argumentsListDelimiter, argument);


            // Set after argument refers to funcCall, which lets calls nest, as in "f(g(x);1)".
            funcCall.Rule = propertyName + "(" + argumentsList + ")";


            var root = new NonTerminal("Root", typeof(RootNode));

            root.Rule = funcCall | variableRef;



            Root = root;

            LanguageFlags = LanguageFlags.CreateAst;
        }

        #endregion
    }
}
