using System.Collections.Generic;

namespace Garnovik.Core
{
    /// <summary>A node of the operator graph: a function and the parts that feed its inputs.</summary>
    public class OperatorPart
    {
        public abstract class Function
        {
            /// <summary>True when an input, directly or further up, got a new value since this function was last evaluated.</summary>
            public bool Changed { get; set; }

            /// <summary>The part that holds this function.</summary>
            public OperatorPart Part { get; internal set; }

            public abstract OperatorPartContext Eval( OperatorPartContext context, List<OperatorPart> inputs, int outputIdx );

            public virtual void Dispose()
            {
            }
        }

        public OperatorPart( Function func, params OperatorPart[] inputs )
        {
            Func = func;
            // Lets the function reach its own inputs, as FXImageFunction does for input 0.
            Func.Part = this;
            Inputs = new List<OperatorPart>( inputs );
        }

        public Function Func { get; }
        public List<OperatorPart> Inputs { get; }

        public OperatorPartContext Eval( OperatorPartContext context )
        {
            // Marked first so Eval sees the changes; cleared after, so the next frame sees only
            // newer ones.
            MarkChanged();
            var result = Func.Eval( context, Inputs, 0 );
            Func.Changed = false;
            return result;
        }

        // Marks this function and every function further up Changed when one of their inputs is.
        private bool MarkChanged()
        {
            foreach( var input in Inputs )
                Func.Changed |= input.MarkChanged();
            return Func.Changed;
        }
    }
}
