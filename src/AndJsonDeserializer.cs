/*
 * Reads JSON text in two stages. JsonReader first rewrites the whole input into a token string in
 * which each char is a JsonToken code. Whitespace, colons and commas are dropped, keys and bare
 * scalars are stored after a one-char length, and quoted values are stored unescaped and ended by
 * a NUL. JsonObject and JsonArray then pull one member or element per Read from a shared
 * JsonReader; a { or [ value is entered by building a new JsonObject or JsonArray on the same
 * reader. Saved packed depths let a container skip any nested value left unread, and ReadProperty
 * converts matched value slices into fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

/// <summary>
/// The static ReadProperty and Validate methods work on the JsonString slices that the nested
/// JsonObject and JsonArray readers hand out.
/// </summary>
public class AndJsonDeserializer
{
    /// <summary>
    /// The Conditional attribute makes the compiler drop every call to this method and the three
    /// below it, argument evaluation included, unless DEBUG is defined.
    /// </summary>
    [Conditional("DEBUG")]
    public static void JsonAssert(bool condition, string message)
    {
        if (condition == false)
        {
        }
    }

    [Conditional("DEBUG")]
    public static void JsonWarning(string message)
    {
    }

    [Conditional("DEBUG")]
    public static void Validation<T_>(T_ value, string text)
    {
    }

    [Conditional("DEBUG")]
    public static void Validation<T_>(List<T_> value, string text)
    {
    }

    /// <summary>
    /// A struct view of Length chars of Value starting at Start, so tokens can be passed around
    /// without allocating substrings. Because it is a value type, the substring that ToString
    /// caches is stored only in the copy it was called on.
    /// </summary>
    public struct JsonString
    {
        /// <summary>
        /// Shared empty value with Value null and Length 0: IsNull and IsNullOrEmpty are true, it
        /// counts as false in conditions, and ToString returns null.
        /// </summary>
        public static JsonString Null = new JsonString((string)null);
        public string Value;
        public int Start;
        public int Length;
        /// <summary>
        /// Substring built on demand by ToString; the whole-string constructor and Reset(string)
        /// preset it because the slice then equals the whole string.
        /// </summary>
        string CacheString;
        bool _isError;

        public JsonString(string value)
        {
            Value = value;
            Start = 0;
            Length = (value != null) ? value.Length : 0;
            CacheString = value;
            _isError = false;
        }

        /// <summary>
        /// Creates a sub-slice whose start is relative to the parent slice and clamps the length to
        /// what remains: for a parent with Start 10 and Length 5, start 2 and length 10 give Start
        /// 12 and Length 3.
        /// </summary>
        public JsonString(JsonString value, int start, int length)
        {
            Value = value.Value;
            Start = value.Start + start;
            Length = (length <= value.Length - start) ? length : (value.Length - start);
            CacheString = null;
            _isError = false;
        }

        public bool IsError()
        {
            return _isError;
        }

        public void Reset()
        {
            Value = null;
            Start = 0;
            Length = 0;
            CacheString = null;
            _isError = false;
        }

        public void Reset(string value)
        {
            Value = value;
            Start = 0;
            Length = (value != null) ? value.Length : 0;
            CacheString = value;
            _isError = false;
        }

        /// <summary>
        /// Repoints the view without allocating or checking bounds; JsonReader.NextToken uses it to
        /// aim its single reused slice at the next token's text inside the token string, so the
        /// caller must pass a valid range.
        /// </summary>
        public void Reset(string value, int start, int length)
        {
            Value = value;
            Start = start;
            Length = length;
            CacheString = null;
            _isError = false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Accepts both slices and plain strings, matched by exact runtime type.
            if (obj.GetType() == typeof(JsonString))
            {
                return Equals((JsonString)obj);
            }
            if (obj.GetType() == typeof(string))
            {
                return Equals((string)obj);
            }
            return false;
        }

        /// <summary>
        /// Slices of different lengths are never equal; slices over different strings are compared
        /// char by char across Length, so equal text from different sources compares equal.
        /// </summary>
        public bool Equals(JsonString obj)
        {
            if (Length == obj.Length)
            {
                if (Value != obj.Value)
                {
                    for (int i = 0; i < Length; ++i)
                    {
                        if (Value[Start + i] != obj.Value[obj.Start + i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return Start == obj.Start;
            }
            return false;
        }

        /// <summary>
        /// Compares the slice's text with an ordinary string char by char, and a null string never
        /// matches. The string-mixed == and != operators and the name check in ReadProperty go
        /// through here.
        /// </summary>
        public bool Equals(string obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (Length == obj.Length)
            {
                for (int i = 0; i < Length; ++i)
                {
                    if (Value[Start + i] != obj[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the materialized substring, so a slice gets the same hash code as a string with
        /// the same text, in line with Equals(object) accepting strings.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Creates the substring on the first call and keeps it in CacheString; a slice whose Value
        /// is null returns null.
        /// </summary>
        public override string ToString()
        {
            if (CacheString == null && Value != null)
            {
                CacheString = Value.Substring(Start, Length);
            }
            return CacheString;
        }

        /// <summary>
        /// Parses an optional leading minus and then decimal digits up to the first char outside
        /// 0-9, ignoring the rest: "-42" gives -42, "3.9" gives 3, "1e3" gives 1, and an empty
        /// slice or "abc" gives 0.
        /// </summary>
        public int ToInt()
        {
            if (Length <= 0)
            {
                return 0;
            }
            bool isMinus = false;
            int start = 0;
            // Only '-' is treated as a sign; a leading '+' stops the digit loop at once and gives
            // 0.
            if (Value[Start] == '-')
            {
                isMinus = true;
                start += 1;
            }
            // Accumulates digits from left to right: for "305" the result goes 3, 30, 305.
            int result = 0;
            for (int i = start; i < Length; ++i)
            {
                char c = Value[Start + i];
                uint n = (uint)c - (uint)'0'; // 符号判定の次までは[0-9]
                if (n < 10)
                {
                    result = result * 10 + (int)n;
                    continue;
                }
                break;
            }
            return isMinus ? -result : result;
        }

        /// <summary>
        /// Follows the same rules as ToInt in 64 bits, so values past the int range such as
        /// "9000000000" come through intact.
        /// </summary>
        public long ToLong()
        {
            if (Length <= 0)
            {
                return 0;
            }
            bool isMinus = false;
            int start = 0;
            if (Value[Start] == '-')
            {
                isMinus = true;
                start += 1;
            }
            Int64 result = 0;
            for (int i = start; i < Length; ++i)
            {
                char c = Value[Start + i];
                uint n = (uint)c - (uint)'0'; // 符号判定の次までは[0-9]
                if (n < 10)
                {
                    // Because n is uint and result is long, the sum is computed as long and needs
                    // no cast.
                    result = result * 10 + n;
                    continue;
                }
                break;
            }
            return isMinus ? -result : result;
        }

        /// <summary>
        /// Narrows the result of ToInt to 8 bits; in the default unchecked context only the low
        /// byte survives, so "200" gives -56.
        /// </summary>
        public SByte ToSByte()
        {
            return (SByte)ToInt();
        }

        /// <summary>
        /// The bool, float and double ReadProperty overloads use this to keep their zero default
        /// when the value is JSON null or empty.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            return Value == null || Length == 0;
        }

        public bool IsNull()
        {
            return Value == null;
        }

        /// <summary>
        /// The index is relative to Start and reads straight from the underlying string.
        /// </summary>
        public char this[int i]
        {
            get
            {
                return Value[Start + i];
            }
        }

        /// <summary>
        /// All equality operators delegate to Equals, so a comparison against a string literal
        /// checks text, not reference.
        /// </summary>
        public static bool operator ==(JsonString lhs, JsonString rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator ==(string lhs, JsonString rhs)
        {
            return rhs.Equals(lhs);
        }

        public static bool operator ==(JsonString lhs, string rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(JsonString lhs, JsonString rhs)
        {
            return lhs.Equals(rhs) == false;
        }

        public static bool operator !=(string lhs, JsonString rhs)
        {
            return rhs.Equals(lhs) == false;
        }

        public static bool operator !=(JsonString lhs, string rhs)
        {
            return lhs.Equals(rhs) == false;
        }

        /// <summary>
        /// Together with operator false, this lets a slice stand directly in an if or in &amp;&amp;
        /// and ||; it counts as true only when it has a string and at least one char.
        /// </summary>
        public static bool operator true(JsonString rhs)
        {
            return (rhs.Value != null && rhs.Length != 0);
        }

        public static bool operator false(JsonString rhs)
        {
            return (rhs.Value == null || rhs.Length == 0);
        }
    }

    /// <summary>
    /// Each member's numeric value is the char code that Preparse writes into the token string
    /// (CurlyOpen 1 through Null 11). NextToken casts token chars straight to this type, so the
    /// member order must stay as it is.
    /// </summary>
    public enum JsonToken
    {
        /// <summary>
        /// Value 0 is what NextToken reports once the token string is exhausted, and it is also the
        /// char that ends a LongString payload.
        /// </summary>
        None,
        // { オブジェクトの始まり
        CurlyOpen,
        // } オブジェクトの終わり
        CurlyClose,
        // [ 配列の始まり
        SquaredOpen,
        // ] 配列の終わり
        SquaredClose,
        // : キーと値の区切り
        Colon,
        // , 要素の区切り
        Comma,
        // 長さ付きの短い文字列
        String,
        // 0で終わる文字列
        LongString,
        // 't','r','u','e' 
        True,
        // 'f','a','l','s','e' 
        False,
        // 'n','u','l','l' 
        Null,
    }

    /// <summary>
    /// Jsonリーダー
    /// </summary>
    public class JsonReader
    {
        /// <summary>
        /// The source text; after construction only IsNullOrEmpty consults it.
        /// </summary>
        string _jsonString;
        /// <summary>
        /// Receives the token string during Preparse and is dropped once the constructor has turned
        /// it into _preparseString.
        /// </summary>
        StringBuilder _preparseStringBuilder;
        /// <summary>
        /// Token string with one JsonToken char per token: a String token is followed by a length
        /// char and that many text chars, and a LongString token by decoded text and a NUL.
        /// </summary>
        string _preparseString;
        /// <summary>
        /// Index of the next token char in _preparseString; it only moves forward.
        /// </summary>
        int _preparseCursor;
        /// <summary>
        /// The last token handed out; SkipByDepth also sets it to the close it stopped on, or to
        /// None.
        /// </summary>
        JsonToken _parseJsonToken;
        /// <summary>
        /// One slice reused for every string token and pointed into _preparseString by Reset;
        /// callers get a copy through ParseString.
        /// </summary>
        JsonString _parseJsonString;
        /// <summary>
        /// The open-object and open-array counts are kept apart so that GetDepth can pack them into
        /// one value and SkipByDepth can find the matching close.
        /// </summary>
        uint _parseObjectDepth;
        uint _parseArrayDepth;
        /// <summary>
        /// Set by a Preparse failure, an unmatched close, an unknown token char, a failed skip or
        /// SetError; JsonObject and JsonArray refuse to start on a reader that already has it set.
        /// </summary>
        bool _isError;

        /// <summary>
        /// All tokenizing happens here, before any read. A null input yields an empty token string,
        /// so the first NextToken returns None; if Preparse fails, the tokens it appended before
        /// the failure are kept and _isError is set.
        /// </summary>
        public JsonReader(string jsonString)
        {
            if (jsonString != null)
            {
                _jsonString = jsonString;
                _preparseStringBuilder = new StringBuilder(jsonString.Length);
                // 解析
                Preparse();
                // The builder is released here, and from now on every read goes through the
                // immutable token string, which keeps returned slices valid.
                _preparseString = _preparseStringBuilder.ToString();
                _preparseStringBuilder = null;
            }
            else
            {
                _preparseString = string.Empty;
            }
        }

        ~JsonReader()
        {

        }

        public bool IsNullOrEmpty()
        {
            return string.IsNullOrEmpty(_jsonString);
        }

        /// <summary>
        /// Lets a JsonObject or JsonArray mark the shared reader as failed, so that later
        /// containers built on it start in the error state.
        /// </summary>
        public void SetError()
        {
            _isError = true;
        }

        public bool IsError()
        {
            return _isError;
        }

        /// <summary>
        /// Position of the next token in the token string, not in the JSON text.
        /// </summary>
        public int GetCursor()
        {
            return _preparseCursor;
        }

        public JsonToken GetToken()
        {
            return _parseJsonToken;
        }

        /// <summary>
        /// Consumes one token: it reads the code, moves the cursor past the token and any payload,
        /// points the shared slice at string text, updates the depth counters and returns the code,
        /// or None at the end.
        /// </summary>
        public JsonToken NextToken()
        {
            string s = _preparseString;
            if (_preparseCursor == s.Length)
            {
                return (_parseJsonToken = JsonToken.None);
            }
            // The char itself is the token code, so no lookup is needed.
            _parseJsonToken = (JsonToken)s[_preparseCursor];
            _preparseCursor += 1;
            switch (_parseJsonToken)
            {
                case JsonToken.String:
                    // The length char follows the code; Preparse caps it at 127, so the byte cast
                    // keeps its full value.
                    UInt16 length8 = (byte)s[_preparseCursor];
                    _preparseCursor += 1;
                    // Example: for the key "id" the chars are 7, 2, 'i', 'd'; the slice covers 'i'
                    // and 'd', and the cursor then moves onto the next token code.
                    _parseJsonString.Reset(s, _preparseCursor, length8);
                    // 文字列の分だけ加算する
                    _preparseCursor += length8;
                    break;
                // Scans forward to the NUL that ends a quoted value and reports the token as
                // String, so callers treat quoted text and bare scalars alike; the slice excludes
                // the NUL and the cursor ends just past it.
                case JsonToken.LongString:
                    {
                        _parseJsonToken = JsonToken.String;
                        int from = _preparseCursor;
                        int end = s.Length;
                        for (int i = from; i < end; ++i)
                        {
                            if (s[i] == 0)
                            {
                                _parseJsonString.Reset(s, _preparseCursor, i - _preparseCursor);
                                _preparseCursor = i + 1;
                                break;
                            }
                        }
                    }
                    break;
                // Depth counting mirrors the bracket structure; JsonObject and JsonArray read
                // GetDepth right after their opening token.
                case JsonToken.CurlyOpen:
                    _parseObjectDepth += 1;
                    break;
                case JsonToken.CurlyClose:
                    // A close with no open partner sets the error, but the token is still returned
                    // to the caller.
                    if (_parseObjectDepth == 0)
                    {
                        _isError = true;
                        break;
                    }
                    _parseObjectDepth -= 1;
                    break;
                case JsonToken.SquaredOpen:
                    _parseArrayDepth += 1;
                    break;
                case JsonToken.SquaredClose:
                    if (_parseArrayDepth == 0)
                    {
                        _isError = true;
                        break;
                    }
                    _parseArrayDepth -= 1;
                    break;
                // Colon and Comma codes are accepted here, although Preparse writes neither.
                case JsonToken.Colon:
                case JsonToken.Comma:
                case JsonToken.True:
                case JsonToken.False:
                case JsonToken.Null:
                    break;
                // Any code outside the token set sets the error, and the raw value is still
                // returned.
                default:
                    _isError = true;
                    break;
            }
            return _parseJsonToken;
        }

        /// <summary>
        /// True only before the first token has been read and when there is a token to read. A
        /// container's first Read uses it to decide between fetching the opening token itself and
        /// reusing the one its parent's Read just consumed.
        /// </summary>
        public bool IsBegin()
        {
            return _preparseCursor == 0 && _preparseCursor < _preparseString.Length;
        }

        /// <summary>
        /// True once every token has been consumed, including after SkipByDepth runs off the end.
        /// </summary>
        public bool IsEnd()
        {
            return _preparseCursor == _preparseString.Length;
        }

        /// <summary>
        /// Returns a copy of the current string slice; because it points into the immutable token
        /// string, it stays usable after later NextToken calls.
        /// </summary>
        public JsonString ParseString()
        {
            return _parseJsonString;
        }

        /// <summary>
        /// Packs the object depth into the low 16 bits and the array depth above them: two open
        /// objects and one open array give 2 | (1 &lt;&lt; 16) = 65538.
        /// </summary>
        public uint GetDepth()
        {
            return _parseObjectDepth | (_parseArrayDepth << 16);
        }

        /// <summary>
        /// Advances until the reader is back at the given packed depth, so a container can discard
        /// a nested value its caller did not read. It returns true when already there or when a
        /// close token brings both counts back, leaving the cursor after that close. It returns
        /// false and sets the error when the counts are already shallower, a close is unmatched, a
        /// code is unknown or the input ends elsewhere.
        /// </summary>
        public bool SkipByDepth(uint depth)
        {
            uint depthObject = depth & ushort.MaxValue;
            uint depthArray = depth >> 16;
            // Already at the level: the normal case after a scalar value, or after a nested reader
            // consumed its whole value.
            if (_parseObjectDepth == depthObject
                && depthArray == _parseArrayDepth)
            {
                return true;
            }
            // Being shallower than the target means the container itself has already closed, so
            // there is no valid point to skip to.
            if (_parseObjectDepth < depthObject)
            {
                _isError = true;
                return false;
            }
            if (_parseArrayDepth < depthArray)
            {
                _isError = true;
                return false;
            }
            if (_preparseString == null)
            {
                _isError = true;
                return false;
            }
            string s = _preparseString;
            int end = s.Length;
            // Walks raw token chars without calling NextToken and updates the same counters.
            for (int i = _preparseCursor; i < end; ++i)
            {
                JsonToken token = (JsonToken)s[i];
                switch (token)
                {
                    case JsonToken.CurlyOpen:
                        _parseObjectDepth += 1;
                        break;
                    case JsonToken.CurlyClose:
                        if (_parseObjectDepth == 0)
                        {
                            _parseJsonToken = token;
                            _preparseCursor = i + 1;
                            _isError = true;
                            return false;
                        }
                        // Decrements first, then compares. Example: an object saved at depth 1
                        // whose member value { left the count at 2 skips until the matching },
                        // where the count drops back to 1 and the scan stops with the cursor after
                        // it.
                        if ((_parseObjectDepth -= 1) == depthObject
                            && _parseArrayDepth == depthArray)
                        {
                            _parseJsonToken = token;
                            _preparseCursor = i + 1;
                            return true;
                        }
                        break;
                    case JsonToken.SquaredOpen:
                        _parseArrayDepth += 1;
                        break;
                    case JsonToken.SquaredClose:
                        if (_parseArrayDepth == 0)
                        {
                            _parseJsonToken = token;
                            _preparseCursor = i + 1;
                            _isError = true;
                            return false;
                        }
                        if ((_parseArrayDepth -= 1) == depthArray
                            && _parseObjectDepth == depthObject)
                        {
                            _parseJsonToken = token;
                            _preparseCursor = i + 1;
                            return true;
                        }
                        break;
                    // Jumps over the length char and the text. For a code at i with length 3, i
                    // moves to the length char, then to the first text char, then to the last text
                    // char, and the loop's ++i lands on the next code; for length 0 the -1 puts i
                    // back on the length char with the same result.
                    case JsonToken.String:
                        ++i;
                        UInt16 length8 = (byte)s[i];
                        ++i;
                        i += length8 - 1;
                        break;
                    // Stops on the terminating NUL so that the loop's ++i moves past it.
                    case JsonToken.LongString:
                        ++i;
                        for (; i < end; ++i)
                        {
                            if (s[i] == 0)
                            {
                                break;
                            }
                        }
                        break;
                    case JsonToken.Colon:
                    case JsonToken.Comma:
                    case JsonToken.True:
                    case JsonToken.False:
                    case JsonToken.Null:
                        break;
                    // An unknown code stops the skip on that char and records it as the current
                    // token.
                    default:
                        _parseJsonToken = token;
                        _preparseCursor = i + 1;
                        _isError = true;
                        return false;
                }
            }
            // Ran out of tokens: the cursor is parked at the end, and success depends only on
            // whether the counts already match.
            _parseJsonToken = JsonToken.None;
            _preparseCursor = s.Length;
            if (_parseObjectDepth == depthObject
                && depthArray == _parseArrayDepth)
            {
                return true;
            }
            _isError = true;
            return false;
        }

        /// <summary>
        /// Top-level pass: skips whitespace and hands each { or [ to PreparseObject or
        /// PreparseArray. These write tokens into the builder and return the index of the closing
        /// bracket, or 0 on failure.
        /// </summary>
        bool Preparse()
        {
            string s = _jsonString;
            int last = s.Length;
            StringBuilder p = _preparseStringBuilder;
            for (int i = 0; i < last; ++i)
            {
                char c = s[i];
                switch (c)
                {
                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                        break;
                    case '{':
                        p.Append('\x01');
                        // 0 can serve as the failure value because a closing bracket always comes
                        // after its opening one and so is never at index 0; the loop's ++i then
                        // resumes after the bracket.
                        if ((i = PreparseObject(i + 1)) == 0)
                        {
                            return false;
                        }
                        break;
                    case '[':
                        p.Append('\x03');
                        if ((i = PreparseArray(i + 1)) == 0)
                        {
                            return false;
                        }
                        break;
                    // Anything else at the top level, including a bare number or string, is
                    // rejected.
                    default:
                        _isError = true;
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tokenizes members from just after { up to the matching }, returning its index, or 0
        /// after setting _isError. Each member becomes a key token followed by the value's tokens;
        /// colons and commas are consumed but not written.
        /// </summary>
        int PreparseObject(int jsonCursor)
        {
            string s = _jsonString;
            int last = s.Length;
            StringBuilder p = _preparseStringBuilder;
            for (; jsonCursor < last; ++jsonCursor)
            {
                char c = s[jsonCursor];
                switch (c)
                {
                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                        break;
                    // Returning the index of } lets the caller's loop increment step past it.
                    case '}':
                        p.Append('\x02');
                        return jsonCursor;
                    // A key runs to the next double quote with no escape processing and is written
                    // as a length-prefixed String token.
                    case '\"':
                        ++jsonCursor;
                        int start = jsonCursor;
                        for (; jsonCursor < last; ++jsonCursor)
                        {
                            c = s[jsonCursor];
                            if (c == '\"')
                            {
                                int l8 = jsonCursor - start;
                                // The length must fit in the single char that NextToken reads back
                                // as a byte, so 127 chars is the longest key and 128 fails.
                                if (l8 >= 128)
                                {
                                    _isError = true;
                                    return 0;
                                }
                                p.Append('\x07');
                                p.Append((char)l8);
                                p.Append(s, start, l8);
                                break;
                            }
                        }
                        // The input ended inside the key.
                        if (jsonCursor == last)
                        {
                            _isError = true;
                            return 0;
                        }
                        // Skips whitespace up to exactly one colon. Any other char before the
                        // colon is an error, and the first non-whitespace char after it, including
                        // a second colon, starts the value.
                        bool isColon = false;
                        ++jsonCursor;
                        for (; jsonCursor < last; ++jsonCursor)
                        {
                            bool isBreak = false;
                            c = s[jsonCursor];
                            switch (c)
                            {
                                case '\t':
                                case '\n':
                                case '\r':
                                case ' ':
                                    continue;
                                case ':':
                                    if (isColon == false)
                                    {
                                        isColon = true;
                                        continue;
                                    }
                                    isBreak = true;
                                    break;
                                default:
                                    if (isColon == false)
                                    {
                                        _isError = true;
                                        return 0;
                                    }
                                    isBreak = true;
                                    break;
                            }
                            if (isBreak)
                            {
                                break;
                            }
                        }
                        // The input ended before a value began.
                        if (jsonCursor == last)
                        {
                            _isError = true;
                            return 0;
                        }
                        c = s[jsonCursor];
                        switch (c)
                        {
                            // Nested containers recurse; on success jsonCursor lands on the
                            // closing bracket and the outer loop steps past it.
                            case '{':
                                p.Append('\x01');
                                if ((jsonCursor = PreparseObject(jsonCursor + 1)) == 0)
                                {
                                    return 0;
                                }
                                break;
                            case '[':
                                p.Append('\x03');
                                if ((jsonCursor = PreparseArray(jsonCursor + 1)) == 0)
                                {
                                    return 0;
                                }
                                break;
                            // Quoted values are unescaped into a LongString payload ended by a
                            // NUL, so their length is not limited to 127.
                            case '\"':
                                p.Append('\x08');
                                ++jsonCursor;
                                for (; jsonCursor < last; ++jsonCursor)
                                {
                                    c = s[jsonCursor];
                                    if (c == '\"')
                                    {
                                        p.Append('\x00');
                                        break;
                                    }
                                    if (c == '\\')
                                    {
                                        // A backslash as the last input char leaves the loop with
                                        // no closing quote, so no NUL is written and the object
                                        // fails at the end of input.
                                        if (((jsonCursor = jsonCursor + 1) < last) == false)
                                        {
                                            continue;
                                        }
                                        c = s[jsonCursor];
                                        switch (c)
                                        {
                                            case '\"':
                                            case '/':
                                            case '\\':
                                                p.Append(c);
                                                break;
                                            case 'b':
                                                p.Append('\x08');
                                                break;
                                            case 'f':
                                                p.Append('\x0c');
                                                break;
                                            case 'n':
                                                p.Append('\n');
                                                break;
                                            case 'r':
                                                p.Append('\r');
                                                break;
                                            case 't':
                                                p.Append('\t');
                                                break;
                                            case 'u':
                                                // Needs the four hex digits plus at least one more
                                                // char before the end of input; otherwise the
                                                // backslash and the u are kept as literal text.
                                                if (jsonCursor + 4 < last)
                                                {
                                                    jsonCursor += 1;
                                                    UInt32 u = s[jsonCursor];
                                                    UInt32 v = 0;
                                                    UInt32 n = u - (uint)'0';
                                                    if (n <= 9)
                                                    {
                                                        v = n;
                                                    }
                                                    else
                                                    {
                                                        n = unchecked(u - (uint)'a');
                                                        if (n <= 5)
                                                        {
                                                            v = 10 + n;
                                                        }
                                                        else
                                                        {
                                                            v = 10 + (u - (uint)'A');
                                                        }
                                                    }
                                                    for (int j = 0; j < 3; ++j)
                                                    {
                                                        jsonCursor += 1;
                                                        v <<= 4;
                                                        u = s[jsonCursor];
                                                        n = u - (uint)'0';
                                                        if (n <= 9)
                                                        {
                                                            v += n;
                                                        }
                                                        else
                                                        {
                                                            n = unchecked(u - (uint)'a');
                                                            if (n <= 5)
                                                            {
                                                                v += 10 + n;
                                                            }
                                                            else
                                                            {
                                                                v += 10 + (u - (uint)'A');
                                                            }
                                                        }
                                                    }
                                                    // Produces one UTF-16 code unit per escape; a
                                                    // surrogate pair written as two escapes comes out as
                                                    // the two units in sequence.
                                                    p.Append((char)v);
                                                }
                                                else
                                                {
                                                    p.Append('\\');
                                                    p.Append('u');
                                                }
                                                break;
                                            // An unrecognized escape keeps both the backslash and
                                            // the char.
                                            default:
                                                p.Append('\\');
                                                p.Append(c);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        p.Append(c);
                                    }
                                }
                                break;
                            case 'n':
                                // null
                                p.Append('\x0b');
                                // Moves by count onto the last letter of the four-letter literal,
                                // and the outer loop's increment moves past it; false skips four
                                // and true three in the same way.
                                jsonCursor += 3;
                                break;
                            case 'f':
                                // false
                                p.Append('\x0a');
                                jsonCursor += 4;
                                break;
                            case 't':
                                // true
                                p.Append('\x09');
                                jsonCursor += 3;
                                break;
                            // Any other value start, such as a number, is copied verbatim as a
                            // length-prefixed String token that ends at whitespace, a comma or }.
                            default:
                                {
                                    int jsonCursorTmp = jsonCursor;
                                    for (; jsonCursor < last; ++jsonCursor)
                                    {
                                        bool isBreak = false;
                                        c = s[jsonCursor];
                                        switch (c)
                                        {
                                            case '\t':
                                            case '\n':
                                            case '\r':
                                            case ' ':
                                            case ',':
                                            case '}':
                                                int l8 = jsonCursor - jsonCursorTmp;
                                                if (l8 >= 128)
                                                {
                                                    _isError = true;
                                                    return 0;
                                                }
                                                p.Append('\x07');
                                                p.Append((char)l8);
                                                p.Append(s, jsonCursorTmp, l8);
                                                isBreak = true;
                                                break;
                                        }
                                        if (isBreak)
                                        {
                                            // Steps back onto the terminator so the outer loop
                                            // handles it: in {"a":1} the } after 1 still closes
                                            // the object.
                                            --jsonCursor;
                                            break;
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    // Commas between members are consumed without a token, so the next key or }
                    // follows directly.
                    case ',':
                        break;
                    default:
                        _isError = true;
                        return 0;
                }
            }
            // The input ended before the matching }.
            _isError = true;
            return 0;
        }

        /// <summary>
        /// Tokenizes elements from just after [ up to the matching ], returning its index or 0 on
        /// failure. Elements use the same encodings as object values, without keys, and commas are
        /// dropped.
        /// </summary>
        int PreparseArray(int jsonCursor)
        {
            string s = _jsonString;
            int last = s.Length;
            StringBuilder p = _preparseStringBuilder;
            for (; jsonCursor < last; ++jsonCursor)
            {
                char c = s[jsonCursor];
                switch (c)
                {
                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                        break;
                    // Returning the index of ] lets the caller's loop step past it.
                    case ']':
                        p.Append('\x04');
                        return jsonCursor;
                    case '{':
                        p.Append('\x01');
                        if ((jsonCursor = PreparseObject(jsonCursor + 1)) == 0)
                        {
                            return 0;
                        }
                        break;
                    case '[':
                        p.Append('\x03');
                        if ((jsonCursor = PreparseArray(jsonCursor + 1)) == 0)
                        {
                            return 0;
                        }
                        break;
                    // Uses the same unescaping as a quoted object value and produces a NUL-ended
                    // LongString payload.
                    case '\"':
                        p.Append('\x08');
                        ++jsonCursor;
                        for (; jsonCursor < last; ++jsonCursor)
                        {
                            c = s[jsonCursor];
                            if (c == '\"')
                            {
                                p.Append('\x00');
                                break;
                            }
                            if (c == '\\')
                            {
                                if (((jsonCursor = jsonCursor + 1) < last) == false)
                                {
                                    continue;
                                }
                                c = s[jsonCursor];
                                switch (c)
                                {
                                    case '\"':
                                    case '/':
                                    case '\\':
                                        p.Append(c);
                                        break;
                                    case 'b':
                                        p.Append('\x08');
                                        break;
                                    case 'f':
                                        p.Append('\x0c');
                                        break;
                                    case 'n':
                                        p.Append('\n');
                                        break;
                                    case 'r':
                                        p.Append('\r');
                                        break;
                                    case 't':
                                        p.Append('\t');
                                        break;
                                    case 'u':
                                        if (jsonCursor + 4 < last)
                                        {
                                            jsonCursor += 1;
                                            UInt32 u = s[jsonCursor];
                                            UInt32 v = 0;
                                            UInt32 n = u - (uint)'0';
                                            if (n <= 9)
                                            {
                                                v = n;
                                            }
                                            else
                                            {
                                                n = unchecked(u - (uint)'a');
                                                if (n <= 5)
                                                {
                                                    v = 10 + n;
                                                }
                                                else
                                                {
                                                    v = 10 + (u - (uint)'A');
                                                }
                                            }
                                            for (int j = 0; j < 3; ++j)
                                            {
                                                jsonCursor += 1;
                                                v <<= 4;
                                                u = s[jsonCursor];
                                                n = u - (uint)'0';
                                                if (n <= 9)
                                                {
                                                    v += n;
                                                }
                                                else
                                                {
                                                    n = unchecked(u - (uint)'a');
                                                    if (n <= 5)
                                                    {
                                                        v += 10 + n;
                                                    }
                                                    else
                                                    {
                                                        v += 10 + (u - (uint)'A');
                                                    }
                                                }
                                            }
                                            p.Append((char)v);
                                        }
                                        else
                                        {
                                            p.Append('\\');
                                            p.Append('u');
                                        }
                                        break;
                                    default:
                                        p.Append('\\');
                                        p.Append(c);
                                        break;
                                }
                            }
                            else
                            {
                                p.Append(c);
                            }
                        }
                        break;
                    case 'n':
                        // null
                        p.Append('\x0b');
                        jsonCursor += 3;
                        break;
                    case 'f':
                        // false
                        p.Append('\x0a');
                        jsonCursor += 4;
                        break;
                    case 't':
                        // true
                        p.Append('\x09');
                        jsonCursor += 3;
                        break;
                    case ',':
                        break;
                    // Bare elements end at whitespace, a comma or ], and after the step back the
                    // outer loop revisits the terminator.
                    default:
                        {
                            int jsonCursorTmp = jsonCursor;
                            for (; jsonCursor < last; ++jsonCursor)
                            {
                                bool isBreak = false;
                                c = s[jsonCursor];
                                switch (c)
                                {
                                    case '\t':
                                    case '\n':
                                    case '\r':
                                    case ' ':
                                    case ',':
                                    case ']':
                                        int l8 = jsonCursor - jsonCursorTmp;
                                        // The same 127-char cap as in PreparseObject applies,
                                        // since the length is stored in one char.
                                        if (l8 >= 128)
                                        {
                                            _isError = true;
                                            return 0;
                                        }
                                        p.Append('\x07');
                                        p.Append((char)l8);
                                        p.Append(s, jsonCursorTmp, l8);
                                        isBreak = true;
                                        break;
                                }
                                if (isBreak)
                                {
                                    --jsonCursor;
                                    break;
                                }
                            }
                        }
                        break;
                }
            }
            // The input ended before the matching ].
            _isError = true;
            return 0;
        }
    }

    /// <summary>
    /// Each named overload compares the current key with valueName by text; on a match it converts
    /// the value into the field and returns true, otherwise it leaves the field untouched. For
    /// strings, a null or nested value, whose slice has no Value, yields a null field.
    /// </summary>
    public static bool ReadProperty(ref string value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            if (jsonValue.IsNull() == false)
            {
                value = jsonValue.ToString();
            }
            else
            {
                value = null;
            }
            return true;
        }
        return false;
    }

    public static bool ReadProperty(ref bool value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            ReadProperty(ref value, ref jsonValue);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Follows the prefix rules of ToInt: "12.7" stores 12, and a null or nested value stores 0.
    /// </summary>
    public static bool ReadProperty(ref int value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            value = jsonValue.ToInt();
            return true;
        }
        return false;
    }

    public static bool ReadProperty(ref long value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            value = jsonValue.ToLong();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The value is parsed as a signed long and then reinterpreted as ulong, so the decimal range
    /// read is that of long.
    /// </summary>
    public static bool ReadProperty(ref ulong value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            value = (ulong)jsonValue.ToLong();
            return true;
        }
        return false;
    }

    public static bool ReadProperty(ref SByte value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            value = jsonValue.ToSByte();
            return true;
        }
        return false;
    }

    public static bool ReadProperty(ref float value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            ReadProperty(ref value, ref jsonValue);
            return true;
        }
        return false;
    }

    public static bool ReadProperty(ref double value, string valueName, ref JsonString jsonProperty, ref JsonString jsonValue)
    {
        if (valueName == jsonProperty)
        {
            ReadProperty(ref value, ref jsonValue);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The unnamed overloads convert a value slice without a name check; some named overloads above
    /// delegate to them.
    /// </summary>
    public static void ReadProperty(ref string value, ref JsonString jsonValue)
    {
        if (jsonValue.IsNull() == false)
        {
            value = jsonValue.ToString();
        }
        else
        {
            value = null;
        }
    }

    /// <summary>
    /// Starts from false and keeps it when the slice is null or empty; otherwise bool.TryParse
    /// accepts true or false in any letter case and stores false on failure, so "1" gives false.
    /// </summary>
    public static void ReadProperty(ref bool value, ref JsonString jsonValue)
    {
        value = false;
        if (jsonValue.IsNullOrEmpty() == false)
        {
            if (bool.TryParse(jsonValue.ToString(), out value) == false)
            {
            }
        }
    }

    public static void ReadProperty(ref int value, ref JsonString jsonValue)
    {
        value = jsonValue.ToInt();
    }

    public static void ReadProperty(ref long value, ref JsonString jsonValue)
    {
        value = jsonValue.ToLong();
    }

    public static void ReadProperty(ref SByte value, ref JsonString jsonValue)
    {
        value = jsonValue.ToSByte();
    }

    /// <summary>
    /// Starts from 0 and parses with the invariant culture, allowing exponents and thousands
    /// separators: "1,000.5" gives 1000.5 and "2e3" gives 2000, and on failure TryParse stores 0.
    /// </summary>
    public static void ReadProperty(ref float value, ref JsonString jsonValue)
    {
        value = 0.0f;
        if (jsonValue.IsNullOrEmpty() == false)
        {
            if (float.TryParse(jsonValue.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value) == false)
            {
            }
        }
    }

    /// <summary>
    /// Uses the same parsing rules as the float overload, with double precision.
    /// </summary>
    public static void ReadProperty(ref double value, ref JsonString jsonValue)
    {
        value = 0.0;
        if (jsonValue.IsNullOrEmpty() == false)
        {
            if (double.TryParse(jsonValue.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value) == false)
            {
            }
        }
    }


    /// <summary>
    /// Walks one JSON object's members on a shared JsonReader. Each Read that returns true exposes
    /// one member through GetKey, GetValue and GetToken, and a false return marks either the
    /// closing } or an error.
    /// </summary>
    public sealed class JsonObject
    {
        JsonReader _jsonReader;
        JsonToken _jsonToken;
        JsonString _keyString;
        JsonString _valueString;
        /// <summary>
        /// Packed reader depth captured just inside this object's {, the level that every Read
        /// returns to before fetching the next member.
        /// </summary>
        uint _depth;
        bool _isBegin;
        bool _isEnd;
        bool _isError;

        /// <summary>
        /// A null reader, or one already in error, puts the object in the error state so that Read
        /// returns false at once.
        /// </summary>
        public JsonObject(JsonReader jsonReader)
        {
            _jsonReader = jsonReader;
            _jsonToken = JsonToken.None;
            _keyString = JsonString.Null;
            _valueString = JsonString.Null;
            _depth = 0;
            _isBegin = false;
            _isEnd = false;
            _isError = _jsonReader == null || _jsonReader.IsError();
        }

        public bool Read()
        {
            _jsonToken = JsonToken.None;
            _keyString = JsonString.Null;
            _valueString = JsonString.Null;
            // Key, value and token are cleared first, so a failed or final Read never leaves the
            // previous member visible.
            if (_isError) { return false; }
            if (_isEnd) { return true; }
            if (_isBegin == false)
            {
                _isBegin = true;
                // At the very start of the input the opening token is fetched here; otherwise the
                // reader's current token is used, which for a nested object is the { that the
                // parent's Read has just returned.
                JsonToken token = _jsonReader.IsBegin() ? _jsonReader.NextToken() : _jsonReader.GetToken();
                if (token != JsonToken.CurlyOpen)
                {
                    _isError = true;
                    _jsonReader.SetError();
                    return false;
                }
                // Taken after the opening token was counted, so it is this object's inner level: a
                // top-level object reads 1.
                _depth = _jsonReader.GetDepth();
            }
            // Discards whatever remains of the previous member's nested value when the caller did
            // not read it.
            if (_jsonReader.SkipByDepth(_depth) == false)
            {
                _isError = true;
                _jsonReader.SetError();
                return false;
            }
            // Every branch of the switch returns, so the loop body runs once per call.
            for (;;)
            {
                switch (_jsonReader.NextToken())
                {
                    case JsonToken.None:
                        _isError = true;
                        _jsonReader.SetError();
                        return false;
                    case JsonToken.CurlyClose:
                        _isEnd = true;
                        return false;
                    default:
                        if (_jsonReader.GetToken() != JsonToken.String)
                        {
                            _isError = true;
                            _jsonReader.SetError();
                            return false;
                        }
                        // Preparse writes every key as a String token, so any other token here, or
                        // an empty key, is treated as an error.
                        _keyString = _jsonReader.ParseString();
                        if (_keyString.IsNullOrEmpty())
                        {
                            _isError = true;
                            _jsonReader.SetError();
                            return false;
                        }
                        // The value token: quoted strings and bare scalars both come back as
                        // String, and literals as their own tokens.
                        switch (_jsonReader.NextToken())
                        {
                            case JsonToken.String:
                                _valueString = _jsonReader.ParseString();
                                break;
                            // JSON null leaves the value as JsonString.Null, and the Null token
                            // lets Validate reject the member.
                            case JsonToken.Null:
                                break;
                            // Literals are given their text so that the bool ReadProperty overload
                            // can parse them like any other value.
                            case JsonToken.False:
                                _valueString = new JsonString("false");
                                break;
                            case JsonToken.True:
                                _valueString = new JsonString("true");
                                break;
                            // For { or [ the value stays empty. The caller may now build a
                            // JsonObject or JsonArray on the same reader, whose first Read takes
                            // this token as its opening one, or it may ignore the value and let
                            // the next Read skip it.
                            case JsonToken.CurlyOpen:
                                break;
                            case JsonToken.SquaredOpen:
                                break;
                            default:
                                _isError = true;
                                _jsonReader.SetError();
                                return false;
                        }
                        // The reader's current token is the value's token, which callers use to
                        // tell strings apart from null, literals and nested containers.
                        _jsonToken = _jsonReader.GetToken();
                        return true;
                }
            }
        }

        /// <summary>
        /// Key slice of the member from the last successful Read, or JsonString.Null after a false
        /// return.
        /// </summary>
        public JsonString GetKey()
        {
            return _keyString;
        }

        public JsonToken GetToken()
        {
            return _jsonToken;
        }

        /// <summary>
        /// Value slice; null and nested values and failed reads leave it as JsonString.Null.
        /// </summary>
        public JsonString GetValue()
        {
            return _valueString;
        }
    }

    /// <summary>
    /// Walks one JSON array's elements on a shared JsonReader with the same rules as JsonObject,
    /// minus keys: each Read that returns true exposes one element through GetValue and GetToken.
    /// </summary>
    public sealed class JsonArray
    {
        JsonReader _jsonReader;
        JsonToken _jsonToken;
        JsonString _valueString;
        uint _depth;
        bool _isBegin;
        bool _isEnd;
        bool _isComma;
        bool _isError;

        public JsonArray(JsonReader jsonReader)
        {
            _jsonReader = jsonReader;
            _jsonToken = JsonToken.None;
            _valueString = JsonString.Null;
            _depth = 0;
            _isBegin = false;
            _isEnd = false;
            _isComma = false;
            _isError = _jsonReader == null || _jsonReader.IsError();
        }

        public bool Read()
        {
            _jsonToken = JsonToken.None;
            _valueString = JsonString.Null;
            if (_isError) { return false; }
            if (_isEnd) { return true; }
            if (_isBegin == false)
            {
                _isBegin = true;
                // Uses the same first-token logic as JsonObject.Read: it fetches [ at the start of
                // the input and otherwise reuses the [ that its parent just consumed.
                JsonToken token = _jsonReader.IsBegin() ? _jsonReader.NextToken() : _jsonReader.GetToken();
                if (token != JsonToken.SquaredOpen)
                {
                    _isError = true;
                    _jsonReader.SetError();
                    return false;
                }
                // For a top-level array this is 1 << 16 = 65536.
                _depth = _jsonReader.GetDepth();
            }
            // Skips the unread rest of the previous element's nested value.
            if (_jsonReader.SkipByDepth(_depth) == false)
            {
                _isError = true;
                return false;
            }
            for (;;)
            {
                switch (_jsonReader.NextToken())
                {
                    case JsonToken.None:
                        _isError = true;
                        _jsonReader.SetError();
                        return false;
                    case JsonToken.SquaredClose:
                        _isEnd = true;
                        if (_isComma)
                        {
                            // ,で終わったのでnull
                            _jsonToken = JsonToken.Null;
                            return true;
                        }
                        return false;
                    default:
                        _isComma = false;
                        // Elements arrive back to back because Preparse drops commas, and each is
                        // classified like an object member's value.
                        switch (_jsonReader.GetToken())
                        {
                            case JsonToken.String:
                                _valueString = _jsonReader.ParseString();
                                break;
                            case JsonToken.Null:
                                break;
                            case JsonToken.False:
                                _valueString = new JsonString("false");
                                break;
                            case JsonToken.True:
                                _valueString = new JsonString("true");
                                break;
                            // A nested element leaves the value empty; it is entered by building a
                            // container on the same reader, or skipped by the next Read.
                            case JsonToken.CurlyOpen:
                                break;
                            case JsonToken.SquaredOpen:
                                break;
                            default:
                                _isError = true;
                                _jsonReader.SetError();
                                return false;
                        }
                        _jsonToken = _jsonReader.GetToken();
                        return true;
                }
            }
        }

        public JsonToken GetToken()
        {
            return _jsonToken;
        }

        public JsonString GetValue()
        {
            return _valueString;
        }
    }

    /// <summary>
    /// True only when the current member's key equals name and its value is not JSON null: a member
    /// "hp":null fails, and "hp":0 passes.
    /// </summary>
    public static bool Validate(JsonObject jsonObject, string name)
    {
        return jsonObject.GetKey() == name && jsonObject.GetToken() != JsonToken.Null;
    }
}
