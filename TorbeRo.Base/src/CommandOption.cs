/*
 * Holds one command-line option: its names, help text and the values OptionParser gives it while
 * parsing, plus helpers that test or convert the current Value. Parsing sets Value, appends to
 * ParsedValues and sets IsMatched. The Validate methods test Value and print a message when their
 * bool argument is true, and the Is methods run the same tests silently. The To methods convert
 * Value; ToInt and ToGuid throw on bad input, while ToDuration and ToDateTime fall back to a limit
 * value. Flags skip the value checks: MatchesHelpSwitch and ToBoolean look at the flag state
 * instead of Value.
 */
using System;
using System.Collections.Generic;

public class CommandOption
{
    /// <summary>
    /// Extra names that Matches accepts besides Name; the list is read-only as a reference, so
    /// callers add aliases to it directly.
    /// </summary>
    private readonly List<string> aliases = new List<string>();
    private bool isFlag;
    /// <summary>
    /// Defaults to true, so GetUsage lists the option unless this is switched off.
    /// </summary>
    private bool showInHelp = true;
    /// <summary>
    /// When any registered option has this set, OptionParser stops counting unrecognized arguments
    /// as unknown.
    /// </summary>
    private bool isCatchAll;
    private string name;
    private string description;
    private string note;
    /// <summary>
    /// Last value received; the constructor sets it to an empty string, so comparisons and Length
    /// checks work before any parsing.
    /// </summary>
    private string currentValue;
    /// <summary>
    /// Every value received, in order, because the same option may appear several times on one
    /// command line.
    /// </summary>
    private List<string> parsedValues;
    private bool isMatched;
    private Action handler;
    private int position;
    private int sequence;

    /// <summary>
    /// Only this constructor initialises Value and ParsedValues; the other two chain to it.
    /// </summary>
    public CommandOption(string name, string description)
    {
        Name = name;
        Description = description;
        Value = string.Empty;
        ParsedValues = new List<string>();
    }

    public CommandOption(string name, string description, string note): this(name, description) {
        Note = note;
    }

    public CommandOption(string name, string description, bool isFlag) : this(name, description) {
        this.isFlag = isFlag;
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public List<string> Aliases
    {
        get { return aliases; }
    }

    public bool IsFlag
    {
        get { return isFlag; }
        set { isFlag = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public string Note
    {
        get { return note; }
        set { note = value; }
    }

    public string Value
    {
        get { return currentValue; }
        set { currentValue = value; }
    }

    public List<string> ParsedValues
    {
        get { return parsedValues; }
        private set { parsedValues = value; }
    }

    public bool IsCatchAll
    {
        get { return isCatchAll; }
        set { isCatchAll = value; }
    }

    public bool IsMatched
    {
        get { return isMatched; }
        set { isMatched = value; }
    }

    /// <summary>
    /// Compares case-insensitively against Name, then against each alias in order. A leading en
    /// dash is first turned into a hyphen, so "–verbose" matches "-verbose"; Replace changes every
    /// en dash in the string, not only the first one. Empty input skips that step.
    /// </summary>
    public bool Matches(string input)
    {
        if (input.Length > 0 && input[0] == '–')
        {
            input = input.Replace('–', '-');
        }

        if (string.Compare(input, Name, true) == 0)
        {
            return true;
        }

        foreach (var str in aliases)
        {
            if (string.Compare(input, str, true) == 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool ShowInHelp
    {
        get { return showInHelp; }
        set { showInHelp = value; }
    }

    private void WriteValue(string v)
    {
        Console.WriteLine(@"  {0} = {1}", Name, v);
    }

    public void PrintNote()
    {
        WriteValue(Note);
    }

    public void PrintArray(string[] v)
    {
        WriteValue(string.Join(@", ", v));
    }

    /// <summary>
    /// Case-insensitive test of Value against each entry. When nothing matches and writeOptions is
    /// true, the allowed entries are printed as "  Name = a, b".
    /// </summary>
    public bool MatchesAny(string[] combo, bool writeOptions)
    {
        foreach (string str in combo)
        {
            if (string.Compare(Value, str, true) == 0)
            {
                return true;
            }
        }
        if (writeOptions)
        {
            PrintArray(combo);
        }
        return false;
    }

    public bool IsAnyOf(string[] combo)
    {
        return MatchesAny(combo, false);
    }

    /// <summary>
    /// Membership test that lowers both characters, so 'D' matches 'd'.
    /// </summary>
    public bool ContainsChar(char inputChar, char[] chars)
    {
        inputChar = Char.ToLower(inputChar);
        foreach (char chr in chars)
        {
            var cmpChar = Char.ToLower(chr);
            if (cmpChar == inputChar)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A flag counts as on whatever Value holds; any other option needs a Value of 1, yes, y or
    /// true, in any case.
    /// </summary>
    public bool MatchesHelpSwitch(bool v)
    {
        if (isFlag)
        {
            return true;
        }
        string[] combo = new[] {@"1", @"yes", @"y", @"true"};
        return MatchesAny(combo, v);
    }

    public bool IsHelpSwitch()
    {
        return MatchesHelpSwitch(false);
    }

    /// <summary>
    /// Relies on the Guid constructor throwing; every exception counts as invalid, including one
    /// from a null Value.
    /// </summary>
    public bool ValidateGuid(bool v)
    {
        try
        {
            new Guid(Value);
            return true;
        }
        catch
        {
            if (v)
            {
                var error = (string.Format("Cannot parse parameter '{0}' as GUID value", Value));
                Console.WriteLine(error);
            }
            return false;
        }
    }

    /// <summary>
    /// True for keep-never or never, in any case.
    /// </summary>
    public bool IsNegativeKeyword()
    {
        string[] combo = new[] {@"keep-never", @"never"};
        return IsAnyOf(combo);
    }

    public bool IsInteger()
    {
        return ValidateInteger(false);
    }

    public bool ValidateInteger(bool v)
    {
        int value;
        if (int.TryParse(Value, out value))
        {
            return true;
        }
        if (v)
        {
            var error = (string.Format("Value '{0}' doesn't look like integer", Value));
            Console.WriteLine(error);
        }
        return false;
    }

    /// <summary>
    /// Accepts "never" or a whole number followed by a unit letter d, w, m or y. Empty Value skips
    /// both checks and fails.
    /// </summary>
    public bool ValidateDuration(bool v)
    {
        if (string.Compare(Value, @"never", true) == 0)
        {
            return true;
        }
        if (!string.IsNullOrEmpty(Value))
        {
            int value;

            int index = -1;

            // Letters are tried in d, w, m, y order, and the first one found marks where the
            // number ends. These searches are case-sensitive, and an index of 0 (a letter with no
            // number before it, as in "w") is rejected.
            if (index == -1) index = Value.IndexOf("d");
            if (index == -1) index = Value.IndexOf("w");
            if (index == -1) index = Value.IndexOf("m");
            if (index == -1) index = Value.IndexOf("y");
            if (index > 0 && int.TryParse(Value.Substring(0, index), out value))
            {
                return true;
            }

            // Fallback that reads the last character case-insensitively and needs the rest to
            // parse, so "3Y" passes here.
            if (ContainsChar(Value[Value.Length - 1], new[] {'d', 'w', 'm', 'y'}) &&
                int.TryParse(Value.Substring(0, Value.Length - 1), out value))
            {
                return true;
            }
        }

        if (v)
        {
            var error = (string.Format("Input {0} value doesn't look like retention value", Value));
            Console.WriteLine(error);
        }
        return false;
    }

    /// <summary>
    /// Splits every parsed value on semicolons, trims the pieces and drops empty ones, so "a; b"
    /// and "c;;" give a, b, c.
    /// </summary>
    public string[] SplitValues()
    {
        var result = new List<string>();
        foreach (var s in ParsedValues)
        {
            var parts = s.Split(';');
            foreach (var part in parts)
            {
                var trimmed = part.Trim();
                if (!string.IsNullOrEmpty(trimmed))
                {
                    result.Add(trimmed);
                }
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// A flag returns whether it was matched; any other option needs y, n, yes or no in any case,
    /// and throws on other input.
    /// </summary>
    public bool ToBoolean()
    {
        if (isFlag)
        {
            return isMatched;
        }
        if (string.Compare(Value, "y", true) == 0)
            return true;
        if (string.Compare(Value, "n", true) == 0)
            return false;
        if (string.Compare(Value, "yes", true) == 0)
            return true;
        if (string.Compare(Value, "no", true) == 0)
            return false;
        var errMsg = string.Format("Unexpected input '{0}', expected yes or no", Value);
        throw new Exception(errMsg);
    }

    /// <summary>
    /// Converts Value to a TimeSpan at 1, 7, 30 or 365 days per d, w, m or y. "never", empty or
    /// unparsable input and overflow all give MaxValue.
    /// </summary>
    public TimeSpan ToDuration()
    {
        if (string.Compare(Value, @"never", true) == 0)
        {
            return TimeSpan.MaxValue;
        }

        if (!string.IsNullOrEmpty(Value))
        {
            int value;
            int multiplier = -1;
            int index = -1;

            // Each condition assigns index, so it ends at the last search made. For "2w", d gives
            // -1 and w gives 1, so the multiplier is 7 and the result is 14 days.
            if ((index = Value.IndexOf("d")) > 0)
            {   multiplier = 1; }
            else if ((index = Value.IndexOf("w")) > 0)
            { multiplier = 7; }
            else if ((index = Value.IndexOf("m")) > 0)
            { multiplier = 30; }
            else if ((index = Value.IndexOf("y")) > 0)
            { multiplier = 365;}

            if (index > 0 && int.TryParse(Value.Substring(0, index), out value))
            {
                // Multiplies as a double so large counts don't overflow int. FromDays still throws
                // OverflowException past the TimeSpan range, which is caught and gives MaxValue.
                try
                {
                    var timespan = TimeSpan.FromDays((double)value * multiplier);

                    return timespan;
                }
                catch (OverflowException)
                {
                    return TimeSpan.MaxValue;
                }
            }

            // Reached when no lowercase unit letter follows a number, as in "3W"; the unit comes
            // from the lowered last character.
            if (ContainsChar(Value[Value.Length - 1], new[] {'d', 'w', 'm', 'y'}) &&
                int.TryParse(Value.Substring(0, Value.Length - 1), out value))
            {
                var multiplierChar = Char.ToLower(Value[Value.Length - 1]);
                try
                {
                    switch (multiplierChar)
                    {
                        case 'd':
                            return TimeSpan.FromDays(value);
                        case 'w':
                            return TimeSpan.FromDays(value*7.0);
                        case 'm':
                            return TimeSpan.FromDays(value*30.0);
                        case 'y':
                            return TimeSpan.FromDays(value*365.0);
                    }
                }
                catch (OverflowException)
                {
                    // skip it - we are expecting an overflow
                    // if time period exceeds timespan's upper bound
                }
            }
        }

        // Reached for empty or unparsable input, and after an overflow in the switch above.
        return TimeSpan.MaxValue;
    }

    public Guid ToGuid()
    {
        return new Guid(Value);
    }

    public int ToInt()
    {
        return int.Parse(Value);
    }

    /// <summary>
    /// On a parse failure it prints a message and returns MinValue instead of throwing.
    /// </summary>
    public DateTime ToDateTime()
    {
        var date = new DateTime();
        if (!DateTime.TryParse(Value, out date))
        {
            Console.WriteLine(@"Cannot parse '{0}' as date", Value);
            return DateTime.MinValue;
        }
        return date;
    }

    /// <summary>
    /// Stored for callers; nothing in this class invokes it.
    /// </summary>
    public Action Handler
    {
        get { return handler; }
        set { handler = value; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public int Sequence
    {
        get { return sequence; }
        set { sequence = value; }
    }
}
