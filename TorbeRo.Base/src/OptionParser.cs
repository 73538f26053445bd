/*
 * Keeps a list of CommandOption objects, matches raw arguments against them and builds help text.
 * AddOption and InsertOption throw for an option whose Name already resolves through FindOption.
 * ParseArgsWithErrors walks the arguments once, gives each matched option its value and counts
 * unmatched arguments in UnknownCount. GetUsage formats every visible option and then the
 * examples, wrapping lines to the console width.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base;

public class OptionParser
{
    protected readonly List<CommandOption> options = new List<CommandOption>();
    protected readonly List<UsageExample> examples = new List<UsageExample>();
    /// <summary>
    /// When false, GetUsage leaves aliases out of the option lines.
    /// </summary>
    protected bool showValues = true;
    private int unknownCount;
    private string header;

    public bool ShowValues
    {
        get { return showValues; }
        set { showValues = value; }
    }

    /// <summary>
    /// Throws if option.Name already matches a registered option's name or alias.
    /// </summary>
    public void AddOption(CommandOption option)
    {
        var names = new List<string> {option.Name};
        names.AddRange(option.Aliases);

        foreach (var name in names)
        {
            if (HasOption(option.Name))
            {
                throw new System.Exception(string.Format("Option '{0}' already exists", name));
            }
        }

        Options.Add(option);
    }

    public void RemoveOption(CommandOption option)
    {
        Options.Remove(option);
    }

    /// <summary>
    /// Same duplicate check on option.Name, then inserts at index, which List.Insert range-checks.
    /// </summary>
    public void InsertOption(int index, CommandOption option)
    {
        var names = new List<string> {option.Name};
        names.AddRange(option.Aliases);

        if (HasOption(option.Name))
        {
            throw new System.Exception(string.Format("Option '{0}' already exists", option.Name));
        }

        Options.Insert(index, option);
    }

    public int IndexOfOption(CommandOption option)
    {
        return Options.IndexOf(option);
    }

    public List<CommandOption> Options
    {
        get { return options; }
    }

    public List<UsageExample> Examples
    {
        get { return examples; }
    }

    public bool HasOption(string name)
    {
        return (FindOption(name) != null);
    }

    /// <summary>
    /// Returns the first registered option whose Matches accepts name, so registration order
    /// decides any clash; null when none does.
    /// </summary>
    public CommandOption FindOption(string name)
    {
        foreach (var option in Options)
        {
            if (option.Matches(name))
            {
                return option;
            }
        }
        return null;
    }

    public string Header
    {
        get { return header; }
        set { header = value; }
    }

    /// <summary>
    /// Cuts text into lines no wider than the console width minus one, or 80 when reading the width
    /// throws. Each cut falls at the last space at or before max. With max 10, "alpha beta gamma"
    /// gives "alpha beta" and "gamma".
    /// </summary>
    protected static string[] WrapText(string text)
    {
        List<string> result = new List<string>();
        string left = text;
        int max = 80;

        try
        {
            max = Console.WindowWidth - 1;
        }
        catch (Exception ex)
        {
            Logger2.Warn("Console.WindowWidth caused exception:" + ex.Message);
        }

        while (left.Length > 0)
        {
            if (left.Length <= max)
            {
                result.Add(left);
                break;
            }

            var index = left.LastIndexOf(' ', max);
            // A space at 0, or no space at all, would give an empty line, so the cut falls back to
            // max characters.
            if (index <= 0)
            {
                index = max;
            }

            result.Add(left.Substring(0, index).TrimEnd(' '));
            left = left.Substring(index).Trim();
        }

        return result.ToArray();
    }

    /// <summary>
    /// Builds the header, then one wrapped entry per visible option, then numbered remarks from
    /// Examples.
    /// </summary>
    public string GetUsage()
    {
        var sb = new System.Text.StringBuilder();

        sb.AppendLine();
        sb.AppendLine(Header);

        foreach (var option in Options)
        {
            if (option.ShowInHelp)
            {
                var names = option.Name;
                if (option.Aliases.Count > 0 && showValues)
                {
                    names += " (";
                    names += string.Join(", ", option.Aliases.ToArray());
                    names += ")";
                }
                var text = "  " + names + " " + option.Description;
                if (!string.IsNullOrEmpty(option.Note))
                {
                    // Note is shown as the default value on its own tab-indented line.
                    text += "\n\tDefaults to ";
                    text += option.Note;
                }
                var wrapped = WrapText(text);

                foreach (var line in wrapped)
                {
                    sb.AppendLine(line);
                }
            }
        }

        if (Examples.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine("Remarks:");

            for (int i = 0; i < Examples.Count; i++)
            {
                sb.AppendFormat(" {0}) {1}", i + 1, Examples[i].Command);
                sb.AppendLine();

                var msg = Examples[i].Description;
                // Descriptions are split on newlines first, so each paragraph wraps on its own and
                // is indented four spaces.
                var textLines = msg.Split(new[] {'\n'});
                foreach (var textLine in textLines)
                {
                    var wrapped = WrapText(textLine);
                    foreach (var s in wrapped)
                    {
                        sb.AppendLine("    " + s.Trim());
                    }
                }
            }
        }

        return sb.ToString();
    }

    public int UnknownCount
    {
        get { return unknownCount; }
        private set { unknownCount = value; }
    }

    public void ParseArgs(string[] args)
    {
        ParseArgsWithErrors(args, true);
    }

    /// <summary>
    /// For each argument, the first option whose Matches accepts it takes it. A flag gets "yes".
    /// Any other option takes the next argument only if it is empty or does not start with -, an en
    /// dash or /; otherwise the option is still marked matched but keeps its old Value. Unmatched
    /// arguments are counted and, when showErrors is true, reported, unless any registered option
    /// is a catch-all.
    /// </summary>
    public void ParseArgsWithErrors(string[] args, bool showErrors)
    {
        // Only the count is reset here; option values and ParsedValues are not, so repeated calls
        // append to them.
        UnknownCount = 0;
        for (int i = 0; i < args.Length; i++)
        {
            var isOption = false;
            var hasOptions = false;
            foreach (var option in Options)
            {
                if (option.IsCatchAll)
                {
                    hasOptions = true;
                }

                if (option.Matches(args[i]))
                {
                    if (option.IsFlag)
                    {
                        var value = @"yes";
                        option.Value = value;
                        option.ParsedValues.Add(value);
                    }
                    else if (i + 1 < args.Length)
                    {
                        if (string.IsNullOrEmpty(args[i + 1]) || (args[i + 1][0] != '-' && args[i + 1][0] != '–' && args[i + 1][0] != '/'))
                        {
                            // ++i consumes the value, so the loop does not test it as an option
                            // name; for "-n 5 -v", "5" goes to -n and the loop moves on to "-v".
                            var value = args[++i];
                            option.Value = value;
                            option.ParsedValues.Add(value);
                        }
                    }
                    option.IsMatched = true;
                    isOption = true;
                    break;
                }
            }
            if (!hasOptions && !isOption)
            {
                if (showErrors)
                {
                    Logger2.WarnFormat("The parameter {0} not recognized.", args[i]);
                    Console.WriteLine(@"The parameter {0} not recognized.", args[i]);
                }
                UnknownCount = UnknownCount + 1;
            }
        }
    }
}
