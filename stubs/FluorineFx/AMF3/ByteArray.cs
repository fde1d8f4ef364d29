// Stand-in for FluorineFx's AMF3 ByteArray, which no registry serves: holds a copy of the bytes given.
namespace FluorineFx.AMF3
{
    public class ByteArray
    {
        private readonly byte[] bytes;

        public ByteArray(byte[] bytes)
        {
            this.bytes = (byte[])bytes.Clone();
        }

        public byte[] ToArray()
        {
            return (byte[])bytes.Clone();
        }
    }
}
