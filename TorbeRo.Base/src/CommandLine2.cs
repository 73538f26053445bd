using System.Text.RegularExpressions;

public class CommandLine2
{
    private class Token
    {
        private string value;
        private int index;
        private int length;

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }
    }

    /// <summary>
    /// Rebuilds arguments from the raw command line. Tokens of the form --name=scheme:/value, as
    /// the regex matches them, are kept whole, and the rest is split on single spaces. Quotes are
    /// handled only around the executable path, which is left out.
    /// </summary>
    public static string[] GetArguments()
    {
        var commandLineString = System.Environment.CommandLine;

        var matches = new System.Collections.Generic.List<Token>();
        var regex = new Regex(@"[\\-]*--\w+[=]\w*[:\\/]{1}[\\/]{0,1}[^ ]+");

        int lastIndex = -10;

        foreach (Match match in regex.Matches(commandLineString))
        {
            // Skips a match starting within two characters of the end of the last kept match, so
            // overlapping or adjacent hits aren't duplicated.
            if (match.Index > lastIndex + 2)
            {
                lastIndex = match.Index + match.Length;
                matches.Add(new Token {Value = match.Value, Length = match.Length, Index = match.Index});
            }
        }

        var list = new System.Collections.Generic.List<string>();

        int offset = 0;

        foreach (var match in matches)
        {
            // The -1 drops the separating space before the token. This assumes a token never
            // starts at offset 0; there the length would be negative and Substring would throw.
            var str = commandLineString.Substring(offset, match.Index - offset - 1).Trim();
            if (!string.IsNullOrEmpty(str))
            {
                list.AddRange(str.Split(' '));
            }
            list.Add(match.Value);
            offset = match.Index + match.Length + 1;
        }

        {
            var str = commandLineString.Substring(offset).Trim();
            if (!string.IsNullOrEmpty(str))
            {
                list.AddRange(str.Split(' '));
            }
        }

        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (string.IsNullOrEmpty(list[i]))
            {
                list.RemoveAt(i);
            }
        }

        if (list.Count > 0)
        {
            // The first entry is the executable path; a quoted path may span several pieces.
            var first = list[0];
            list.RemoveAt(0);
            if (first.StartsWith("\"") && (first.Length == 1 || !first.EndsWith("\"")))
            {
                while (list.Count > 0)
                {
                    var piece = list[0];
                    list.RemoveAt(0);
                    if (piece.EndsWith("\""))
                    {
                        break;
                    }
                }
            }
        }
        return list.ToArray();
    }
}
