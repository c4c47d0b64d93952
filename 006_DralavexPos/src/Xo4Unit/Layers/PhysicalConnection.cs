/*
 * Base for the serial and TCP transports: one-byte reads are built on the block Read each
 * transport supplies.
 */
namespace Dralavex.Pos.Xo4Unit.Layers
{
    public abstract class PhysicalConnection
    {
        public abstract bool Open();
        public abstract void Close();
        public abstract bool Read(byte[] buffer, int offset, int count);
        public abstract bool Write(byte[] buffer, int offset, int count);

        public virtual bool ReadByte(out byte b)
        {
            // On a false result, b holds the fresh zeroed buffer byte, so callers must check the
            // result.
            byte[] buffer = new byte[1];
            bool result = Read(buffer, 0, 1);
            b = buffer[0];
            return result;
        }
    }
}
