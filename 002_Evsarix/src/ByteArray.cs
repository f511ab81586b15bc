/*
 * Collects bytes written one at a time into an in-memory stream, and returns everything written so
 * far as a new array.
 */
using System.IO;

public class ByteArray {
    #region private fields
    private MemoryStream stream;
    private BinaryWriter writer;    
    #endregion
    public ByteArray() {
        stream = new MemoryStream();
        writer = new BinaryWriter(stream);
    }
    public void writeByte(byte value) {
        writer.Write(value);
    }
    public byte[] GetAllBytes() {
        byte[] ret = new byte[stream.Length];
        // Rewinds first, because writing leaves the position at the end, where Read would copy
        // nothing.
        stream.Position = 0;
        stream.Read(ret, 0, ret.Length);
        return ret;
    }
}
