/*
 * Identity transform that lets a CryptoStream carry data unchanged when the algorithm is None.
 * TransformBlock copies input to output and returns its count. TransformFinalBlock returns a copy
 * of the remaining bytes, or an empty array when none are left.
 */
using System;
using System.Security.Cryptography;

class NullCryptoTransform : ICryptoTransform
{
    #region ICryptoTransform Members

    public bool CanReuseTransform
    {
        get { return true; }
    }

    public bool CanTransformMultipleBlocks
    {
        get { return true; }
    }

    public int InputBlockSize
    {
        // Input and output block sizes are equal, so every input byte maps to one output byte.
        get { return 64536; }
    }

    public int OutputBlockSize
    {
        get { return 64536; }
    }

    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
        Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
        return inputCount;
    }

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        var outputBuffer = new byte[inputCount];
        if (inputCount > 0)
            Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, 0, inputCount);
        return outputBuffer;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }
    #endregion
}
