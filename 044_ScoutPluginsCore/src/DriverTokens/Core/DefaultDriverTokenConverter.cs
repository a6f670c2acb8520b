/*
 * Converts driver hardware tokens between byte arrays and uppercase hex strings. It assumes the
 * bytes are little-endian, so each direction reverses the byte order and the string reads most
 * significant byte first. Both methods use the Try pattern: null input returns false, and empty
 * input succeeds with empty output.
 */
using System;
using System.Globalization;

namespace Scout.Plugins.Core.DriverTokens.Core
{
    public class DefaultDriverTokenConverter: IDriverTokenConverter
    {
        public bool TryConvertToString(byte[] tokenBytes, out string tokenString)
        {
            tokenString = null;
            if (tokenBytes == null)
                return false;
            if (tokenBytes.Length == 0)
            {
                tokenString = string.Empty;
                return true;
            }

            // The reverse is done on a copy so the caller's array keeps its original order.
            byte[] convertedTokenBytes = (byte[])tokenBytes.Clone();

            //we assume that driver hardware token is presented as little-endian array of bytes 
            Array.Reverse(convertedTokenBytes);
            if (convertedTokenBytes.Length == 0)
                return false;
            
            // BitConverter gives "0A-1B" style text, and dropping the dashes leaves plain hex; for
            // example, bytes {0x1B, 0x0A} are reversed to {0x0A, 0x1B} and give "0A1B".
            tokenString = BitConverter.ToString(convertedTokenBytes).Replace("-", string.Empty);

            return true;
        }

        public bool TryConvertToByteArray(string tokenString, out byte[] tokenBytes)
        {
            tokenBytes = null;
            if (tokenString == null)
                return false;
            if (tokenString.Length == 0)
            {
                tokenBytes = new byte[0];
                return true;
            }

            //we assume that driver hardware token is presented as little-endian array of bytes 
            string convertedTokenString = NormalizeTokenString(tokenString);
            // After normalization the length is even, so each byte takes exactly two characters.
            byte[] convertedTokenBytes = new byte[convertedTokenString.Length/2];
            for (int i = 0; i < convertedTokenBytes.Length; i++)
            {
                byte tokenByte;
                // One unparsable pair fails the whole call, and tokenBytes stays null.
                if (!byte.TryParse(convertedTokenString.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tokenByte))
                    return false;
                convertedTokenBytes[i] = tokenByte;
            }
            // This returns to little-endian order: "0A1B" parses to {0x0A, 0x1B} and ends as
            // {0x1B, 0x0A}.
            Array.Reverse(convertedTokenBytes);

            tokenBytes = convertedTokenBytes;

            return true;
        }

        /// <summary>
        /// Uppercases the text and makes its length even. An odd string that starts with '0' loses
        /// that zero ("0AB" becomes "AB"); any other odd string gets a '0' added in front ("ABC"
        /// becomes "0ABC", "0" becomes "00").
        /// </summary>
        private string NormalizeTokenString(string tokenString)
        {
            string result = tokenString.ToUpper();
            if (result.Length % 2 != 0)
            {
                if (result[0] == '0' && result.Length > 1)
                    result = result.Substring(1);
                else
                    result = "0" + result;
            }
            return result;
        }
    }
}
