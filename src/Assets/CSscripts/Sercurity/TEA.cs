/*
 * Encrypts strings to lowercase hex and decrypts them back with a 64-bit block routine keyed by
 * the MD5 of a passphrase. Both directions hash the key with clsMd5 and turn its 32 hex digits
 * into four uints via FormatKey. The data is cut into zero-padded 8-byte blocks, each read as two
 * little-endian uints, run through code or decode, and the results are joined. Errors are logged
 * and become an empty string.
 */
using System;
using System.Text;

public sealed class TEA : iTEA
{
    public string Encrypt(string Data, string Key)
    {
        try
        {
            clsMd5 doEncrypt = new clsMd5();

            uint[] Keys = FormatKey(doEncrypt.Encrypt(Key));

            // ASCII encoding turns each non-ASCII character into a single '?' byte, so such text
            // does not decrypt back to the original.
            byte[] v = Encoding.ASCII.GetBytes(Data);
            if (v.Length % 8 != 0)
            {
                int paddedTextLength = v.Length;
                while (paddedTextLength % 8 != 0) paddedTextLength++;
                // ReDimPreserve leaves the new tail bytes zero. Example: a 13-byte text becomes 16
                // bytes, two blocks, and 32 hex characters of output. Empty input skips the loop
                // and returns an empty string.
                v = (byte[])ArrayHelper.ReDimPreserve(v, paddedTextLength);
            }

            string Output = string.Empty;
            uint[] Buffer = new uint[2];

            for (int i = 0; i < v.Length; i += 8)
            {
                Buffer[0] = ConvertBytesToUInt(v[i], v[i + 1], v[i + 2], v[i + 3]);
                Buffer[1] = ConvertBytesToUInt(v[i + 4], v[i + 5], v[i + 6], v[i + 7]);

                code(Buffer, Keys);

                // Each uint gives 8 hex digits, low byte first, so each block adds 16 characters.
                Output += ConvertUIntToHexString(Buffer[0]) + ConvertUIntToHexString(Buffer[1]);
            }

            return Output;
        }
        catch (Exception Ex)
        {
            UnityEngine.Debug.LogError(Ex.Message);
            return string.Empty;
        }
    }

    public string Decrypt(string Data, string Key)
    {
        try{
            clsMd5 doEncrypt = new clsMd5();

            uint[] Keys = FormatKey(doEncrypt.Encrypt(Key));
            int BytesTranslated = 0;
            // Two hex digits become one byte, so a 32-character Encrypt output gives back 16
            // bytes.
            byte[] v = HexEncoding.GetBytes(Data, out BytesTranslated);

            if (v.Length % 8 != 0){
                int paddedTextLength = v.Length;
                while (paddedTextLength % 8 != 0) paddedTextLength++;
                v = (byte[])ArrayHelper.ReDimPreserve(v, paddedTextLength);
            }

            string Output = string.Empty;

            uint[] Buffer = new uint[2];

            for (int i = 0; i < v.Length; i += 8){
                Buffer[0] = ConvertBytesToUInt(v[i], v[i + 1], v[i + 2], v[i + 3]);
                Buffer[1] = ConvertBytesToUInt(v[i + 4], v[i + 5], v[i + 6], v[i + 7]);

                decode(Buffer, Keys);

                Output += ConvertUIntToString(Buffer[0]) + ConvertUIntToString(Buffer[1]);
            }
            // Removes the zero padding added by Encrypt, along with any NUL characters that were
            // in the original text.
            return Output.Replace("\0",string.Empty);
        }
        catch (Exception Ex) {
            UnityEngine.Debug.LogError(Ex.Message);
            return string.Empty;
        }
    }

    /// <summary>
    /// The loop stops when sum reaches delta * 8. Because delta is odd, that takes exactly eight
    /// passes even with uint wraparound. Bits of sum choose which key word each half-step uses.
    /// </summary>
    private void code(uint[] v, uint[] k)
    {
        uint y = v[0];
        uint z = v[1];
        uint sum = 0;
        uint delta = 0x9E3779B9;
        uint n = delta * 8;

        while (sum != n)
        {
            y += ((z << 4) ^ (z >> 5)) + z ^ (sum + k[(sum >> 0) & 3]);
            sum += delta;
            z += ((y << 4) ^ (y >> 5)) + y ^ (sum + k[(sum >> 11) & 3]);
        }

        v[0] = y;
        v[1] = z;
    }

    /// <summary>
    /// Runs the passes of code backwards: sum starts at delta * 8 and reaches zero after eight
    /// subtractions, undoing z and then y with the same key choices.
    /// </summary>
    private void decode(uint[] v, uint[] k)
    {
        uint y = v[0];
        uint z = v[1];
        uint delta = 0x9E3779B9;
        uint sum = delta * 8;

        while (sum > 0)
        {
            z -= ((y << 4) ^ (y >> 5)) + y ^ (sum + k[(sum >> 11) & 3]);
            sum -= delta;
            y -= ((z << 4) ^ (z >> 5)) + z ^ (sum + k[(sum >> 0) & 3]);
        }

        v[0] = y;
        v[1] = z;
    }
    
    /// <summary>
    /// Turns each byte, low byte first, into one char of value 0 to 255, the reverse of
    /// ConvertBytesToUInt.
    /// </summary>
    private string ConvertUIntToString(uint Input)
    {
        StringBuilder Buffer = new StringBuilder();

        Buffer.Append((char)(Input & 0xff));
        Buffer.Append((char)((Input >> 8) & 0xff));
        Buffer.Append((char)((Input >> 16) & 0xff));
        Buffer.Append((char)((Input >> 24) & 0xff));

        return Buffer.ToString();
    }

    private string ConvertUIntToHexString(uint Input)
    {
        StringBuilder Buffer = new StringBuilder();

        Buffer.Append(ConvertByteToHex((byte)(Input & 0xff)));
        Buffer.Append(ConvertByteToHex((byte)((Input >> 8) & 0xff)));
        Buffer.Append(ConvertByteToHex((byte)((Input >> 16) & 0xff)));
        Buffer.Append(ConvertByteToHex((byte)((Input >> 24) & 0xff)));

        return Buffer.ToString();
    }

    private string ConvertByteToHex(byte bByte)
    {
        string s = string.Empty;
        int i = bByte;
        // Example: 10 becomes "0a"; the x2 format always gives two lowercase digits.
        s += string.Format("{0:x2}", Convert.ToUInt32(i.ToString()));
        return s;
    }

    private uint ConvertStringToUInt_OLD(string Input)
    {
        uint l;
        l = Input[0];
        l += (uint)Input[1] << 8;
        l += (uint)Input[2] << 16;
        l += (uint)Input[3] << 24;
        return l;
    }

    /// <summary>
    /// Only the first four decoded bytes are used, with the first as the lowest byte.
    /// </summary>
    private uint ConvertHexStringToUInt(string Input)
    {
        int BytesTranslated = 0;
        byte[] byteArray = HexEncoding.GetBytes(Input, out BytesTranslated);
        uint l;
        l = byteArray[0];
        l += (uint)byteArray[1] << 8;
        l += (uint)byteArray[2] << 16;
        l += (uint)byteArray[3] << 24;
        return l;
    }

    private uint ConvertBytesToUInt(byte a, byte b, byte c, byte d)
    {
        uint l;
        l = a;
        l += (uint)b << 8;
        l += (uint)c << 16;
        l += (uint)d << 24;
        return l;
    }

    /// <summary>
    /// The clsMd5 output has 16 hyphen-separated pairs. Removing the hyphens leaves exactly 32 hex
    /// digits, so the padding changes nothing and the loop fills four key words.
    /// </summary>
    private uint[] FormatKey(string Key)
    {
        if (Key.Length == 0) throw new ArgumentException("Key must be between 1 and 16 characters in length");

        // Remove the -'s from any key.

        Key = Key.Replace("-", string.Empty);

        // Pad key with blanks until the length is exactly 32.

        Key = Key.PadRight(32, ' ').Substring(0, 32);

        // Since our conversion function uses 8 hex characters at a time, we need to split the Key
        // into 4 chunks of 8 characters, then convert from Hex to uint.

        uint[] k = new uint[4];
        int i = 0;
        for (int ctr = 0; ctr < Key.Length; ctr += 8) k[i++] = ConvertHexStringToUInt(Key.Substring(ctr, 8));

        return k;
    }
}
