using System.Collections.Generic;
using SharpDX.Direct3D11;

namespace Garnovik.Core
{
    /// <summary>A value input: hands its Text, float Value or Image on; Changed when it gets a new value.</summary>
    public class ValueFunction : OperatorPart.Function
    {
        private object _value;

        public object Value
        {
            get => _value;
            set
            {
                // Equals compares boxed floats by value, so setting the same number again adds no
                // change.
                Changed |= !Equals( _value, value );
                _value = value;
            }
        }

        public override OperatorPartContext Eval( OperatorPartContext context, List<OperatorPart> inputs, int outputIdx )
        {
            if( _value is float number )
                context.Value = number;
            else if( _value is Texture2D image )
                context.Image = image;
            else
                context.Text = (string)_value;
            return context;
        }
    }
}
