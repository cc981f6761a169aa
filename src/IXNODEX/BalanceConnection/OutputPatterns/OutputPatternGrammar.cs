/*
 * Subclasses Irony's Grammar for output patterns; its own constructor adds no terminals, rules or
 * root.
 */
using Irony;
using Irony.Parsing;
using Irony.Interpreter.Ast;
using Irony.Ast;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
    public class OutputPatternGrammar : Grammar
    {
        #region Constructor

        public OutputPatternGrammar()
        {
        }
        #endregion
    }
}
