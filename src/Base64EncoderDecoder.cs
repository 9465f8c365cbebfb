/*
 * Converts between signed byte arrays and standard Base64 text using two lookup tables that the
 * static constructor builds once. encode packs each three input bytes into a 24-bit integer and
 * splits it into four 6-bit indexes into valueToChar. It inserts CRLF so no line grows past 76
 * characters, and finishes a 1- or 2-byte tail by encoding a zero-padded group and appending '='.
 * decode maps each character through charToValue and skips anything flagged IGNORE. It treats '='
 * as a zero digit while counting it, emits three bytes for every four digits, and trims the
 * padding bytes at the end.
 */
using UnityEngine;
using System.Text;
using System;

public class Base64EncoderDecoder
{

    /// <summary>
    /// map 6 bit values to corresponding char
    /// </summary>
    internal static char[] valueToChar = new char[64];

    /// <summary>
    /// map chars to 6-bit values
    /// </summary>
    internal static int[] charToValue = new int[256];

    static Base64EncoderDecoder()
    {
        // set up the map values-> chars
        // upper case
        for (int i = 0; i <= 25; i++)
        {
            valueToChar[i] = (char)('A' + i);
        }
        // lower case
        for (int i = 0; i <= 25; i++)
        {
            valueToChar[i + 26] = (char)('a' + i);
        }
        // digits
        for (int i = 0; i <= 9; i++)
        {
            valueToChar[i + 52] = (char)('0' + i);
        }
        // punctuation
        valueToChar[62] = '+';
        valueToChar[63] = '/';

        // in case someone uses a weird line length, we ignore illegal characters.
        for (int i = 0; i < 256; i++)
        {
            // Every code defaults to IGNORE first, so the later loops only overwrite the 65
            // meaningful entries and whitespace, CR and LF fall through as ignorable.
            charToValue[i] = IGNORE;
        }
        // load up legal chars
        for (int i = 0; i < 64; i++)
        {
            charToValue[valueToChar[i]] = i;
        }
        // pad char
        charToValue['='] = PAD;
    }

    /// <summary>
    /// flag for ignorable character
    /// </summary>
    internal const int IGNORE = -1;

    /// <summary>
    /// flag for padding
    /// </summary>
    internal const int PAD = -2;

    /// <summary>
    /// Translate Base64 ASCII to the original sbyte[]
    /// </summary>
    /// <param name="s">B64 ASCII representation, may contain embedded whitespace, CR's LF's.</param>
    /// <returns>sbyte[] original binary, or null if s is not a legal B64 ASCII representation</returns>
    public static sbyte[] decode(String s)
    {

        s.Trim();
        // Upper bound: every four input chars yield at most three bytes, and ignored chars or
        // padding only lower the real count, so o stays within the array. For example, 8 chars
        // give room for 6 bytes.
        sbyte[] retval = new sbyte[s.Length / 4 * 3]; // will have extra room because of padding and embedded whitespace.
        int state = 0; // initial state  /* Tells us whether we're in the first, second, third, or fourth base-64 digit in the current character group*/
        int acc = 0;
        int o = 0;
        int len = s.Length;
        int pad = 0;

        // walk through s, 
        for(int i = 0; i < len; i++)
        {
            // map a char to what it means in base64
            int c = (s[i]);
            // Chars above 255 lie outside the table and count as ignorable rather than causing an
            // index error.
            int value = (c <= 255) ? charToValue[c] : IGNORE;
            // lots of chars are ignored (linefeed, carriage returns, whitespace, illegal chars)
            if (value == IGNORE)
            {
                continue;
            }
            else
                if (value == PAD)
                {
                    // A pad digit contributes zero bits so its group still completes, and the
                    // count is subtracted afterwards. For example, 'QQ==' gives accumulator
                    // 0x410000, which writes bytes 0x41, 0, 0; o then drops from 3 to 1.
                    value = 0;
                    pad++;
                    // once we hit '=' we should have no more significant (non-white space, non-CJLF) values
                    // for reasons of security, we could make sure formatting is legal for reasons of secury.
                    // Since it does no damage to ignore the rest of the string, we will be lazy and not check
                }
            // we got a 6-bit ok value, stuff it into accumulator
			switch(state)
			{
				case 0:
					acc = value;
					state = 1;
					break;
				case 1:
					acc <<= 6;
					acc |= value;
					state = 2;
					break;
				case 2:
					acc <<= 6;
					acc |= value;
					state = 3;
					break;
				case 3:
					acc <<= 6;
					acc |= value;
					// The bytes are written low to high: the cast keeps the low 8 bits, and the
					// unsigned shift brings the next byte down without sign bits.
					retval[o + 2] = (sbyte)acc;
					acc = ScribeByteUtil.URShift(acc, 8);
					retval[o + 1] = (sbyte)acc;
					acc = ScribeByteUtil.URShift(acc, 8);
					retval[o] = (sbyte)acc;
					o += 3;
					state = 0;
					break;
			}
        }
        o -= pad;
        // we want our retval to be just big enough to hold the right amount of data. Most of the time we get it right.  
        // Sometimes we may have to copy it down to recover extra space
        if (retval.Length != o)
        {
            sbyte[] temp = new sbyte[o];
            for (int i = 0; i < o; ++i)
            {
                temp[i] = retval[i];
            }
            retval = temp;
        }
        return retval;
    }

    /// <summary>
    /// Translate the original sbyte[] to Base64 ASCII
    /// </summary>
    /// <param name="binInput">Original binary representation</param>
    /// <returns>String B64 ASCII representation, with no embedded whitespace, CR's LF's</returns>
    public static String encode(sbyte[] binInput)
    {
        int len = (binInput.Length + 2) / 3 * 4;
        // Capacity adds two chars for each CRLF, one per full 76-char line after the first.
        StringBuilder sb = new StringBuilder(len + (len - 1) / 76 * 2);

        int lim = binInput.Length / 3 * 3;
        int left = binInput.Length - lim;

        int column = 0;
        for (int i = 0; i < lim; i += 3)
        {
            // chunk off the next 4 characters
            column += 4;
            if (column > 76)
            {
                column = 4;
                sb.Append("\r\n");
            }

            int acc = ((binInput[i] & 0xFF) << 8 | binInput[i + 1] & 0xFF) << 8 | binInput[i + 2] & 0xFF;
            int v3 = acc & 0x3F;
            acc = ScribeByteUtil.URShift(acc, 6);
            int v2 = acc & 0x3F;
            acc = ScribeByteUtil.URShift(acc, 6);
            int v1 = acc & 0x3F;
            acc = ScribeByteUtil.URShift(acc, 6);
            int v0 = acc & 0x3F;
            sb.Append(valueToChar[v0]);
            sb.Append(valueToChar[v1]);
            sb.Append(valueToChar[v2]);
            sb.Append(valueToChar[v3]);
        }

        switch (left)
        {
            case 1:
                column += 4;
                if (column > 76)
                {
                    column = 0;
                    sb.Append("\r\n");
                }
                // Encodes the last byte as a zero-padded full group and keeps only the first two
                // chars, which carry its 8 bits; '==' then marks the two missing bytes.
                sb.Append(encode(new sbyte[] { binInput[lim], 0, 0 }).Substring(0, 2));
                sb.Append("==");
                break;
            case 2:
                column += 4;
                if (column > 76)
                {
                    column = 0;
                    sb.Append("\r\n");
                }
                sb.Append(encode(new sbyte[] { binInput[lim], binInput[lim + 1], 0 }).Substring(0, 3));
                sb.Append("=");
                break;
        }
        return sb.ToString();
    }
}
