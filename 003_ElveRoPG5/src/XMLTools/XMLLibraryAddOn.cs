/*
 * Converts text to and from XML entity forms, using two pairs of methods. XmlUnicodeEncode writes
 * only the caller-listed chars as decimal numeric entities. XmlUnicodeDecode turns decimal or hex
 * numeric entities back into chars, but only when the resulting char is in the caller's list.
 * XmlSpecialCharsEncode replaces the five reserved XML chars with named entities and can also
 * write extra chars as numeric entities. XmlSpecialCharsDecode decodes those five names plus any
 * numeric entity up to 65535. Both decoders scan one char at a time and collect the chars of a
 * candidate entity in a buffer. If the entity does not complete, that buffer is copied back
 * unchanged.
 */
using System.Text;

namespace ElveRo.PG5.XMLTools
{
    public static class XmlLibraryAddOn
    {
        /// -----------------------------------------------------------------------
        /// <summary>
        ///     Encodes all characters included in charsToEncode into Unicode
        ///     entities. A caller may use &amp;#C, where C is the char code, etc.
        ///     If charsToEncode is empty, does nothing.
        /// </summary>
        /// <param name="text">
        ///     Input text.
        /// </param>
        /// <param name="charsToEncode">
        ///     Chars to encode into Unicode.
        /// </param>
        /// <returns>
        ///     Encoded text.
        /// <returns>
        /// -----------------------------------------------------------------------
        public static string XmlUnicodeEncode(string text, string charsToEncode)
        {
            // Null or empty lists return the input instance itself, without building a new string.
            if (string.IsNullOrEmpty(charsToEncode))
                return text;

            // Each char is searched for in the list, so the cost grows with text length times list
            // length.
            StringBuilder outText = new StringBuilder();

            int ipos = 0;
            while (ipos < text.Length)
            {
                // Each UTF-16 code unit is handled alone, and its numeric value becomes the entity
                // number.
                char ch = text[ipos++];
                bool bEncoded = false;
                for (int j = 0; j < charsToEncode.Length; j++)
                {
                    if (charsToEncode[j] == ch)
                    {
                        // Chars are written as decimal numeric entities, so 'é' becomes "&#233;".
                        outText.AppendFormat("&#{0};", ((ushort)ch).ToString());
                        bEncoded = true;
                        // The search stops at the first match, so repeated chars in the list make
                        // no difference.
                        break;
                    }
                }
                if (!bEncoded)
                    outText.Append(ch);
            }
            return outText.ToString();
        }

        /// -----------------------------------------------------------------------
        /// <summary>
        ///     Decodes Unicode entities included in text into text chars. Only
        ///     Unicode entities included in charsToDecode will be decoded.
        ///     If charsToDecode is empty, does nothing.
        /// </summary>
        /// <param name="text">
        ///     Input text.
        /// </param>
        /// <param name="charsToDecode">
        ///     Chars to decode from Unicode.
        /// <returns>
        ///     Decoded text.
        /// <returns>
        /// -----------------------------------------------------------------------
        public static string XmlUnicodeDecode(string text, string charsToDecode)
        {
            // Only an empty list returns early; a null list passes this test and reaches the
            // lookup in the list further down.
            if (charsToDecode != null && charsToDecode.Length == 0)
                return text;

            StringBuilder outText = new StringBuilder();

            int ipos = 0;
            while (ipos < text.Length)
            {
                char ch = text[ipos++];
                // An '&' followed by at most two more chars is copied literally, since "&#5;" is
                // the shortest form that can decode and needs three chars after the '&'.
                if (ch != '&' || ipos + 2 >= text.Length)
                {
                    outText.Append(ch);
                    continue;
                }

                // The buffer holds every char consumed since the '&', so an abandoned entity is
                // written back exactly as read.
                StringBuilder entity = new StringBuilder();
                entity.Append(ch);

                // The char after '&' is consumed even when it is another '&', so that second '&'
                // cannot start an entity of its own.
                ch = text[ipos++];
                entity.Append(ch);
                if (ch != '#')
                {
                    outText.Append(entity.ToString());
                    continue;
                }

                ch = text[ipos++];
                entity.Append(ch);
                // Only a lowercase 'x' marks hex; "&#X41;" is copied unchanged.
                bool bIsHex = ch == 'x';
                if (bIsHex)
                {
                    ch = text[ipos++];
                    entity.Append(ch);
                }
                // The first digit seeds the value; a non-digit, or a letter a to f without the hex
                // marker, ends the attempt and copies the buffer.
                int codePoint = 0;
                ch = char.ToLower(ch);
                if (char.IsDigit(ch))
                {
                    codePoint += ch - '0';
                }
                else if (bIsHex && 'a' <= ch && ch <= 'f')
                {
                    codePoint += ch - 'a' + 10;
                }
                else
                {
                    outText.Append(entity.ToString());
                    continue;
                }

                // Further digits are read until ';'. Reaching the end of the text first leaves
                // bDecoded false, so the partial entity is copied.
                bool bDecoded = false;
                while (ipos < text.Length)
                {
                    ch = text[ipos++];
                    entity.Append(ch);
                    if (ch == ';')
                    {
                        char cDecoded = ((char)codePoint);
                        // The list filters the decoded char: "&#60;" becomes '<' when '<' is
                        // listed and otherwise stays "&#60;".
                        if (charsToDecode.IndexOf(cDecoded) < 0)
                            break;
                        outText.Append((char)codePoint);
                        bDecoded = true;
                        break;
                    }
                    // The value is shifted before each digit is added, so "&#x41;" builds 4 then
                    // 4*16+1 = 65, giving 'A'.
                    if (bIsHex)
                        codePoint = codePoint * 16;
                    else
                        codePoint = codePoint * 10;
                    ch = char.ToLower(ch);
                    if (char.IsDigit(ch))
                    {
                        codePoint += ch - '0';
                    }
                    else if (bIsHex && 'a' <= ch && ch <= 'f')
                    {
                        codePoint += ch - 'a' + 10;
                    }
                    else
                    {
                        break;
                    }
                    // Stopping above 65535 keeps the value inside the char range, so the cast at
                    // ';' cannot truncate; for example, "&#70000;" is copied unchanged.
                    if (codePoint > ushort.MaxValue)
                        break;
                }
                // Reached on a missing ';', a bad digit, an overflowing value or a char not in the
                // list.
                if (!bDecoded)
                    outText.Append(entity.ToString());
            }
            return outText.ToString();
        }

        /// -----------------------------------------------------------------------
        /// <summary>
        ///     Encodes the reserved XML chars <>&amp;'&quot; into entities. Caller 
        ///     may add more chars calling moreCharsToEncode, with the format &amp;#C,
        ///     where C is the char code.
        /// </summary>
        /// <param name="text">
        ///     Input text.
        /// </param>
        /// <param name="moreCharsToEncode">
        ///     Additional Chars to encode into Unicode.
        ///     May be null or empty.
        /// </param>
        /// <returns>
        ///     Encoded text.
        /// <returns>
        /// -----------------------------------------------------------------------
        public static string XmlSpecialCharsEncode(string text, string moreCharsToEncode)
        {
            // The five reserved chars are tested before the extra list, so listing them in
            // moreCharsToEncode changes nothing; for example, "a<b" gives "a&lt;b".
            StringBuilder outText = new StringBuilder();
            int ipos = 0;
            while (ipos < text.Length)
            {
                char ch = text[ipos++];
                switch (ch)
                {
                    case '<':
                        outText.Append("&lt;");
                        break;
                    case '>':
                        outText.Append("&gt;");
                        break;
                    case '&':
                        outText.Append("&amp;");
                        break;
                    case '\'':
                        outText.Append("&apos;");
                        break;
                    case '"':
                        outText.Append("&quot;");
                        break;
                    default:
                        {
                            bool bEncoded = false;
                            // A null or empty extra list means only the five reserved chars are
                            // encoded; a listed tab, for example, becomes "&#9;".
                            if (!string.IsNullOrEmpty(moreCharsToEncode))
                            {
                                for (int j = 0; j < moreCharsToEncode.Length; j++)
                                {
                                    if (moreCharsToEncode[j] == ch)
                                    {
                                        outText.AppendFormat("&#{0};", ((ushort)ch).ToString());
                                        bEncoded = true;
                                        break;
                                    }
                                }
                            }
                            if (!bEncoded)
                                outText.Append(ch);
                            break;
                        }
                }
            }
            return outText.ToString();
        }

        /// -----------------------------------------------------------------------
        /// <summary>
        ///     Decodes the reserved XML chars <>&amp;'&quot; and numeric entities
        ///     to chars; other entities will not be decoded.
        /// </summary>
        /// <param name="text">
        ///     Input text.
        /// </param>
        /// <returns>
        ///     Decoded text.
        /// <returns>
        /// -----------------------------------------------------------------------
        public static string XmlSpecialCharsDecode(string text)
        {
            // Unlike XmlUnicodeDecode, numeric entities are decoded for any value up to 65535,
            // with no list to filter them.
            StringBuilder outText = new StringBuilder();

            int ipos = 0;
            while (ipos < text.Length)
            {
                char ch = text[ipos++];
                // An '&' within the last three chars is kept literally, because the shortest named
                // entity "&lt;" needs four.
                if (ch != '&' || ipos + 2 >= text.Length)
                {
                    outText.Append(ch);
                    continue;
                }

                StringBuilder entity = new StringBuilder();
                entity.Append(ch);

                // The char after '&' selects the branch; every char a branch reads is also added
                // to the buffer for the fallback copy.
                ch = text[ipos++];
                entity.Append(ch);
                // Entity names are matched without regard to case, so "&LT;" also decodes to '<';
                // the closing ';' must be present.
                switch (char.ToLower(ch))
                {
                    // A partial match such as "&lx" breaks out of the switch, and the chars read
                    // so far are copied unchanged.
                    case 'l':
                        ch = text[ipos++];
                        entity.Append(ch);
                        if (char.ToLower(ch) == 't')
                        {
                            ch = text[ipos++];
                            entity.Append(ch);
                            if (ch == ';')
                            {
                                outText.Append('<');
                                continue;
                            }
                        }
                        break;
                    case 'g':
                        ch = text[ipos++];
                        entity.Append(ch);
                        if (char.ToLower(ch) == 't')
                        {
                            ch = text[ipos++];
                            entity.Append(ch);
                            if (ch == ';')
                            {
                                outText.Append('>');
                                continue;
                            }
                        }
                        break;
                    // An 'a' may start either "&amp;" or "&apos;", so the next char picks the
                    // branch.
                    case 'a':
                        ch = text[ipos++];
                        entity.Append(ch);
                        switch (char.ToLower(ch))
                        {
                            case 'm':
                                ch = text[ipos++];
                                entity.Append(ch);
                                // These bound checks keep the following reads inside the text for
                                // the longer names "&amp;", "&apos;" and "&quot;".
                                if (ipos < text.Length && char.ToLower(ch) == 'p')
                                {
                                    ch = text[ipos++];
                                    entity.Append(ch);
                                    if (ch == ';')
                                    {
                                        outText.Append('&');
                                        continue;
                                    }
                                }
                                break;
                            case 'p':
                                ch = text[ipos++];
                                entity.Append(ch);
                                if (ipos + 1 < text.Length && char.ToLower(ch) == 'o')
                                {
                                    ch = text[ipos++];
                                    entity.Append(ch);
                                    if (char.ToLower(ch) == 's')
                                    {
                                        ch = text[ipos++];
                                        entity.Append(ch);
                                        if (ch == ';')
                                        {
                                            outText.Append('\'');
                                            continue;
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    case 'q':
                        ch = text[ipos++];
                        entity.Append(ch);
                        if (ipos + 2 < text.Length && char.ToLower(ch) == 'u')
                        {
                            ch = text[ipos++];
                            entity.Append(ch);
                            if (char.ToLower(ch) == 'o')
                            {
                                ch = text[ipos++];
                                entity.Append(ch);
                                if (char.ToLower(ch) == 't')
                                {
                                    ch = text[ipos++];
                                    entity.Append(ch);
                                    if (ch == ';')
                                    {
                                        outText.Append('"');
                                        continue;
                                    }
                                }
                            }
                        }
                        break;
                    // Numbers are parsed the same way as in XmlUnicodeDecode: "&#x3C;" gives 3,
                    // then 3*16+12 = 60, which is '<'.
                    case '#':
                        ch = text[ipos++];
                        entity.Append(ch);
                        bool bIsHex = ch == 'x';
                        if (bIsHex)
                        {
                            ch = text[ipos++];
                            entity.Append(ch);
                        }
                        int codePoint = 0;
                        ch = char.ToLower(ch);
                        if (char.IsDigit(ch))
                        {
                            codePoint += ch - '0';
                        }
                        else if (bIsHex && 'a' <= ch && ch <= 'f')
                        {
                            codePoint += ch - 'a' + 10;
                        }
                        else
                        {
                            break;
                        }

                        bool bDecoded = false;
                        while (ipos < text.Length)
                        {
                            ch = text[ipos++];
                            entity.Append(ch);
                            if (ch == ';')
                            {
                                outText.Append((char)codePoint);
                                bDecoded = true;
                                break;
                            }
                            if (bIsHex)
                                codePoint = codePoint * 16;
                            else
                                codePoint = codePoint * 10;
                            ch = char.ToLower(ch);
                            if (char.IsDigit(ch))
                            {
                                codePoint += ch - '0';
                            }
                            else if (bIsHex && 'a' <= ch && ch <= 'f')
                            {
                                codePoint += ch - 'a' + 10;
                            }
                            else
                            {
                                break;
                            }
                            if (codePoint > ushort.MaxValue)
                                break;
                        }
                        // A decoded char is already in the output, so the copy of the buffer below
                        // must be skipped.
                        if (bDecoded)
                            continue;
                        break;
                    default:
                        break;
                }
                // Every branch that did not decode falls through to here, so the text keeps
                // exactly what was read after the '&'.
                outText.Append(entity.ToString());
            }
            return outText.ToString();
        }

    }
}
