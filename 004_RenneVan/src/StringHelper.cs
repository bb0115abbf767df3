/*
 * Static string utilities: extracting and replacing text between markers, random strings drawn
 * from fixed or decrypted alphabets, per-character arithmetic between two strings,
 * gzip-plus-Base64 packing, HTML stripping, GUID-style formatting and pattern repetition. Several
 * members get literal text at run time from StringDecryptor.Decrypt. CompressToBase64 and
 * DecompressFromBase64 work as a pair: the second reads the four-byte length header that the first
 * writes.
 */
namespace RenneVan
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public class StringHelper
    {
        /// <summary>
        /// One generator is shared across calls, and only NextIndex uses it.
        /// </summary>
        private static readonly RandomNumberGenerator RandomGenerator = RandomNumberGenerator.Create();

        public static string SubstringBetween(string text, 
                                              string start, 
                                              string end)
        {
            // Finds the first start marker, then the first end marker after it, and returns the
            // span with both markers included. For example, "a[b]c" with "[" and "]" gives
            // startIndex 1 and endIndex 3, which becomes 4 after the adjustment, so the result is
            // "[b]".
            int startIndex = text.IndexOf(start);
            if (-1 == startIndex)
            {
                return "";
            }
            int endIndex = text.IndexOf(end, startIndex + start.Length);
            if (-1 == endIndex)
            {
                return "";
            }
            // Moving endIndex past end makes the returned substring include the end marker.
            endIndex += end.Length;
            // endIndex is at least startIndex plus both marker lengths, so this returns "" only
            // when both markers are empty.
            if (endIndex <= startIndex)
            {
                return "";
            }
            return text.Substring(startIndex, endIndex - startIndex);
        }

        public enum RandomCharSet
        {
            Alpha,
            Numeric,
            Mixed,
            Extended,
            Symbols
        }

        /// <summary>
        /// The default set is Symbols. A charSet value outside the enum leaves alphabet empty, and
        /// NextIndex(0) then throws on the modulo by zero whenever length is above zero.
        /// </summary>
        public static string RandomString(int length, RandomCharSet charSet = RandomCharSet.Symbols)
        {
            string result = "";
            string alphabet = "";
            switch (charSet)
            {
                case RandomCharSet.Symbols:
                    alphabet =
@"RB_qt&B5kJ2mwJUVygYnLeQdGvWk-f(6yP-*YpChrXHe}U^JYAD,U@eW=,jaj@*9^_8kJ}#A^TqNDP<4)8{RN]_r6er<;E,,=-e)RE4:L@m(7RyU[3M<(~";
                    break;
                case RandomCharSet.Mixed:
                    alphabet =
@"O;gWQgtmU{BN<[_U=KWyhvdl|FKheNe?T!>iB~k,XXSZQ{qmvx@-[=lAIqvMS:U>FDAPjiUo-g.xR|u)-agZ!?bykN;HPm-=M*VxX:=FU<;LTbsThz{A^Uvs+";
                    break;
                case RandomCharSet.Alpha:
                    alphabet = StringDecryptor.Decrypt("D1McCzKlzMIbdVqgYDrG55uaEhN1JIZ1ePFsAG2OyA96untk+pbGsrndBOxqCqy4FbFv3BglsMUBJ/l3bOe4X2JYABsVwOIfLGFLPEmrZhlLXYEaNuvTWesakjjpsQ6RhseV7bPQQi3PRqKdrMZNYTiIEjkDYImNieGBw1Dr1O1QtRpyhMn2jQ==");
                    break;
                case RandomCharSet.Extended:
                    alphabet = StringDecryptor.Decrypt("4JruxhBhHKCoSHItaY2dobV3IrS0meqTsUndFOqT8OqjIQ6lvu3OI+KwOwpAWSdQAuU7vyUeWRcfBY4ik6oIbzeuxZfR9ESaUXbQTk0TwO+K4KdWxKWKmAowwFgwPBlYVZ/ii4rTj6aNeYif/Bphj2U0gaD5tpbwqZnM8XG//clQtRpyhMn2jQ==");
                    break;
                case RandomCharSet.Numeric:
                    alphabet = StringDecryptor.Decrypt("DkVRJRAvsf+Mi6BlhJgQ7QQUjpBj88aLB2DuUr2ebfRDovVUUjReSo/o1WcZch45+/M4MCtBsPAYtoLTWNbHoUK3Cf0aYMqavYDWCvKOpU/HleKhuY5qWga2CYiK3fKJDkU305heu7H3I4NX2LUQxN7WSoO2+4efB369xS8L/89QtRpyhMn2jQ==");
                    break;
            }
            // Each character is drawn on its own, and a length of zero or less gives "".
            for (int i = 0; i < length; i++)
            {
                result += alphabet[NextIndex(alphabet.Length)].ToString();
            }
            return result;
        }

        private static int NextIndex(int maxExclusive)
        {
            byte[] buffer = new byte[4];
            RandomGenerator.GetBytes(buffer);
            // Four random bytes are read as an unsigned 32-bit value and reduced modulo
            // maxExclusive. For example, 4294967295 % 10 = 5.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxExclusive);
        }

        public static string ReplaceBetween(string text, 
                                            string start, 
                                            string end, 
                                            string replaceString)
        {
            // Every occurrence of the found span, markers included, is replaced anywhere in the
            // text, so "x[a]y[a]" with "[" and "]" loses both "[a]". Text without the span is
            // returned unchanged.
            string found = SubstringBetween(text, start, end);
            if (string.IsNullOrEmpty(found))
            {
                return text;
            }
            text = text.Replace(found, replaceString);
            return text;
        }

        public static string CapitalizeFirst(string str)
        {
            if (str == null)
            {
                return null;
            }
            // A string of one character is upper-cased whole, and "" stays "". char.ToUpper
            // follows the current culture.
            if (str.Length > 1)
            {
                return char.ToUpper(str[0]) + str.Substring(1);
            }
            return str.ToUpper();
        }

        public static string OrEmpty(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            return "";
        }

        private static char CharAtWrapped(string value, int index)
        {
            int position = index;
            // Length - 1 is below index here, so the modulo leaves Length - 1 unchanged and every
            // index past the end reads the last character. For example, "abc" at index 5 gives
            // 'c'.
            if (value.Length <= position)
            {
                position = (value.Length - 1) % index;
            }
            return value[position];
        }

        public static string AddCharCodes(string key, string value)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return value;
            }
            string result = "";
            for (int i = 0; i < value.Length; i++)
            {
                // The result is as long as value, and once i passes the end of key, the last key
                // character is reused. For example, key "A" (65) and value "AB" (65, 66) give
                // codes 130 and 131. A sum above 0xFFFF makes Convert.ToChar throw
                // OverflowException.
                uint keyCode = Convert.ToUInt32(CharAtWrapped(key, i));
                uint valueCode = Convert.ToUInt32(CharAtWrapped(value, i));
                result += Convert.ToChar(keyCode + valueCode).ToString();
            }
            return result;
        }

        public static string AbsDiffChars(string key, string value)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return value;
            }
            string result = "";
            for (int i = 0; i < value.Length; i++)
            {
                uint keyCode = Convert.ToUInt32(CharAtWrapped(key, i));
                uint valueCode = Convert.ToUInt32(CharAtWrapped(value, i));
                // Takes the absolute difference, so it cannot underflow. Because keyCode +
                // valueCode is never below keyCode, AbsDiffChars(key, AddCharCodes(key, value))
                // returns value whenever AddCharCodes did not throw.
                uint difference = keyCode > valueCode ? keyCode - valueCode : valueCode - keyCode;
                result += Convert.ToChar(difference).ToString();
            }
            return result;
        }

        public static string RemoveChars(string chars, string text)
        {
            for (int i = 0; i < chars.Length; i++)
            {
                // Replace removes every occurrence at once, so each character in chars is gone
                // after one pass. Null chars or text throws.
                while (0 <= text.IndexOf(chars[i].ToString()))
                {
                    text = text.Replace(chars[i].ToString(), "");
                }
            }
            return text;
        }

        public static string ToTwoDigits(int number)
        {
            // Any number at or below 9 gets the prefix, so 7 gives "07" and -5 gives "0-5".
            if (9 >= number)
            {
                return "0" + number;
            }
            return number.ToString();
        }

        public static string CompressToBase64(string text)
        {
            // Text is encoded as UTF-16 little-endian, then gzipped, and the uncompressed byte
            // count is written in front as four bytes in machine byte order. For example, "hi" is
            // 4 bytes, giving the header 04 00 00 00 on little-endian hardware.
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            using (var memoryStream = new System.IO.MemoryStream())
            {
                // leaveOpen keeps memoryStream usable, and disposing the gzip stream before the
                // read flushes its final block, so the bytes read back are complete.
                using (var gzipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Compress, leaveOpen: true))
                {
                    gzipStream.Write(bytes, 0, bytes.Length);
                }
                memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
                byte[] compressed = new byte[memoryStream.Length];
                memoryStream.Read(compressed, 0, compressed.Length);
                byte[] prefixed = new byte[compressed.Length + 4];
                Buffer.BlockCopy(compressed, 0, prefixed, 4, compressed.Length);
                Buffer.BlockCopy(BitConverter.GetBytes(bytes.Length), 0, prefixed, 0, 4);
                return Convert.ToBase64String(prefixed);
            }
        }

        public static string DecompressFromBase64(string compressed)
        {
            byte[] data = Convert.FromBase64String(compressed);
            using (var memoryStream = new System.IO.MemoryStream())
            {
                // The header sets the output size, and ReadExactly throws EndOfStreamException if
                // the gzip data yields fewer bytes. Input shorter than four bytes throws from
                // ToInt32.
                int count = BitConverter.ToInt32(data, 0);
                memoryStream.Write(data, 4, data.Length - 4);
                byte[] bytes = new byte[count];
                memoryStream.Position = 0L;
                using (var gzipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Decompress))
                {
                    gzipStream.ReadExactly(bytes, 0, bytes.Length);
                }
                return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
            }
        }

        public static string StripHtml(string value)
        {
            // The non-greedy pattern turns each tag into a space, so "<b>x</b>" becomes " x ".
            // Then &nbsp; becomes a space, runs of whitespace collapse to one space, and Trim
            // leaves "x".
            value = System.Text.RegularExpressions.Regex.Replace(value, "<.*?>", " ");
            value = System.Text.RegularExpressions.Regex.Replace(value, "\\&nbsp;", " ");
            value = System.Text.RegularExpressions.Regex.Replace(value, "\\s{2,}", " ");
            return value.Trim();
        }

        public static string FormatAsGuid(string hex)
        {
            // Only 32-character input is split, into groups of 8, 4, 4, 4 and 12 joined by a
            // decrypted separator. Any other length gives "".
            if (32 == hex.Length)
            {
                return hex.Substring(0, 8) + StringDecryptor.Decrypt("psAhjEFUtL0=") + hex.Substring(8, 4) + StringDecryptor.Decrypt("psAhjEFUtL0=") + hex.Substring(12, 4) + StringDecryptor.Decrypt("psAhjEFUtL0=") + hex.Substring(16, 4) + StringDecryptor.Decrypt("psAhjEFUtL0=") + hex.Substring(20, 12);
            }
            return "";
        }

        public static string RepeatToLength(string pattern, int length)
        {
            // Ceiling division gives the number of whole repeats. For example, "abc" with length 7
            // gives (7+2)/3 = 3, so "abcabcabc" is cut to "abcabca". An empty pattern throws
            // DivideByZeroException.
            int capacity = (length + pattern.Length - 1) / pattern.Length;
            var stringBuilder = new System.Text.StringBuilder(capacity * pattern.Length);
            for (int i = 0; i < capacity; i++)
            {
                stringBuilder.Append(pattern);
            }
            return stringBuilder.ToString(0, length);
        }
    }
}
