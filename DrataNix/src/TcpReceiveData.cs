/*
 * Scratch state for one receive pass: a 4000-byte accumulation buffer, a one-byte read buffer, the
 * count of bytes stored and the size of the last read. FitBufferToData replaces rxBuffer with a
 * copy of its first bufCounter bytes.
 */
using System;

namespace DrataNix
{
public class TcpReceiveData
{
    public byte[] rxBuffer;
    public byte[] buffer;
    public UInt16 bufCounter;
    public int    bytesRead;

    public TcpReceiveData()
    {
        ResetData();
    }

    public void ResetData()
    {
        rxBuffer   = new byte[4000];
        buffer     = new byte[1];
        bufCounter = 0;
        bytesRead  = 0;
    }

    public void FitBufferToData()
    {
        byte[] newBuf = new byte[bufCounter];
        Array.Copy(rxBuffer, 0, newBuf, 0, bufCounter);
        rxBuffer = newBuf;
    }
}
}
