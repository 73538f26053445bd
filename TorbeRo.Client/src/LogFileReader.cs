/*
 * Reads a text file line by line, matches each line against one regular expression, and turns
 * every matching line into a row of a DataTable whose 17 columns are built by CreateTable. Lines
 * that do not match are skipped without error. The pattern and every group and column name come
 * from Resources2.StringTable, so the table's shape depends entirely on those entries.
 */
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

public static class LogFileReader {
    /// <summary>
    /// Built once, when the class is first used, and reused for every line of every file.
    /// </summary>
    private static readonly Regex linePattern = new Regex(Resources2.StringTable.GetString389());

    /// <summary>
    /// Returns a table with all its columns even when the file is empty or no line matches. The
    /// file is opened as text through FileInfo.OpenText, so a missing file throws before any row is
    /// read.
    /// </summary>
    public static DataTable LoadTable(string fileName) {
        DataTable table = CreateTable();

        FileInfo file = new FileInfo(fileName);
        StreamReader reader = file.OpenText();

        string line;
        while ((line = reader.ReadLine()) != null) {
            Match match = linePattern.Match(line);
            if (match.Success) {
                // Rows.Add fills columns by position, so these 17 group values must stay in the
                // same order as the 17 columns added in CreateTable; adding, removing or moving
                // one on either side shifts every later value into the wrong column.
                table.Rows.Add(
                    match.Groups[Resources2.StringTable.GetString363()],
                    match.Groups[Resources2.StringTable.GetString364()],
                    match.Groups[Resources2.StringTable.GetString365()],
                    match.Groups[Resources2.StringTable.GetString366()],
                    match.Groups[Resources2.StringTable.GetString367()],
                    match.Groups[Resources2.StringTable.GetString368()],
                    match.Groups[Resources2.StringTable.GetString369()],
                    match.Groups[Resources2.StringTable.GetString370()],
                    match.Groups[Resources2.StringTable.GetString371()],
                    match.Groups[Resources2.StringTable.GetString372()],
                    match.Groups[Resources2.StringTable.GetString373()],
                    match.Groups[Resources2.StringTable.GetString374()],
                    match.Groups[Resources2.StringTable.GetString255()],
                    match.Groups[Resources2.StringTable.GetString375()],
                    match.Groups[Resources2.StringTable.GetString376()],
                    match.Groups[Resources2.StringTable.GetString377()],
                    match.Groups[Resources2.StringTable.GetString378()]
                );
            }
        }

        reader.Close();
        return table;
    }


    /// <summary>
    /// Builds the empty table. Its name and each column name come from StringTable entries, and
    /// every column is added by name alone, so each one holds strings.
    /// </summary>
    private static DataTable CreateTable() {
        DataTable table = new DataTable(Resources2.StringTable.GetString379());
        table.Columns.Add(Resources2.StringTable.GetString380());
        table.Columns.Add(Resources2.StringTable.GetString364());
        table.Columns.Add(Resources2.StringTable.GetString365());
        table.Columns.Add(Resources2.StringTable.GetString381());
        table.Columns.Add(Resources2.StringTable.GetString382());
        table.Columns.Add(Resources2.StringTable.GetString368());
        table.Columns.Add(Resources2.StringTable.GetString369());
        table.Columns.Add(Resources2.StringTable.GetString370());
        table.Columns.Add(Resources2.StringTable.GetString383());
        table.Columns.Add(Resources2.StringTable.GetString384());
        table.Columns.Add(Resources2.StringTable.GetString373());
        table.Columns.Add(Resources2.StringTable.GetString385());
        table.Columns.Add(Resources2.StringTable.GetString386());
        table.Columns.Add(Resources2.StringTable.GetString375());
        table.Columns.Add(Resources2.StringTable.GetString387());
        table.Columns.Add(Resources2.StringTable.GetString377());
        table.Columns.Add(Resources2.StringTable.GetString388());

        return table;
    }

}
