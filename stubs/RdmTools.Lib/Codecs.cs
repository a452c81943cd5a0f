// Stand-in for RdmTools.Lib (see Types.cs).
namespace RdmTools.Lib.Codecs
{
    /// <summary>Turns a raw pixel value into a physical one.</summary>
    public interface ICodec
    {
        double Decode(int raw);
    }

    /// <summary>value = offset + scale * raw</summary>
    public class LinearCodec : ICodec
    {
        private readonly double _offset, _scale;

        public LinearCodec(double offset, double scale)
        {
            _offset = offset;
            _scale = scale;
        }

        public double Decode(int raw)
        {
            return _offset + _scale * raw;
        }
    }
}
