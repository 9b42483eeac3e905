// Stand-in for SharpDX.Direct3D11: no machine here has Direct3D 11, so the real package cannot run.
// Nothing is drawn: a texture records what was last done to it (the clear colour, then the effect and
// the variables it was drawn with) and shows that as text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpDX.Direct3D11
{
    public class Device
    {
    }

    public class Texture2D
    {
        private string _record = "";

        public Texture2D( int width, int height )
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public void Clear( object color ) => _record = " clear " + color;

        public void Draw( Effect effect ) =>
            _record += ", draw " + effect.Code + ":" + string.Concat( effect.Variables.Select( v => " " + v.Key + "=" + v.Value.Value ) );

        public override string ToString() => Width + "x" + Height + _record;
    }

    public class ShaderResourceView : IDisposable
    {
        public ShaderResourceView( Device device, Texture2D texture ) => Texture = texture ?? throw new ArgumentNullException( nameof( texture ) );

        public Texture2D Texture { get; }

        /// <summary>
        /// Releases nothing in this stub, unlike SharpDX, whose Dispose frees the native view.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Effect
    {
        public Effect( Device device, string code ) => Code = code;

        public string Code { get; }
        public Dictionary<string, EffectVariable> Variables { get; } = new Dictionary<string, EffectVariable>();

        public EffectVariable GetVariableByName( string name )
        {
            if( !Variables.TryGetValue( name, out var variable ) )
                Variables[ name ] = variable = new EffectVariable();
            return variable;
        }
    }

    /// <summary>One variable of an effect, as vector, scalar or shader resource; keeps its last value.</summary>
    public class EffectVariable
    {
        public object Value { get; private set; }

        public EffectVariable AsVector() => this;
        public EffectVariable AsScalar() => this;
        public EffectVariable AsShaderResource() => this;

        public void Set( object value ) => Value = value;
        public void SetResource( ShaderResourceView view ) => Value = view.Texture;
    }
}
