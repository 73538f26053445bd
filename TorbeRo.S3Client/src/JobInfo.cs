/*
 * Builds a JobInfo from JSON text by reading three string values by key. The private constructor
 * and private setters mean instances come only from Parse and are not changed afterwards.
 */
using DataReader = JsonObject;
using App.Strings;
using TorbeRo.Base.Json;

public class JobInfo
{
    private string valueOne;
    private string valueTwo;
    private string valueThree;
    public string ValueOne
    {
        get { return valueOne; }
        private set { valueOne = value; }
    }
    public string ValueTwo
    {
        get { return valueTwo; }
        private set { valueTwo = value; }
    }
    public string ValueThree
    {
        get { return valueThree; }
        private set { valueThree = value; }
    }
    private JobInfo()
    {
    }
    public static JobInfo Parse(string text)
    {
        // Null or empty input returns null without logging anything.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        JobInfo info = new JobInfo();
        try
        {
            using (System.IO.TextReader textReader = new System.IO.StringReader(text))
            {
                using (JsonReader jsonReader = new JsonReader(textReader))
                {
                    DataReader dataReader = new DataReader(jsonReader);
                    info.ValueOne = dataReader.Get<string>(StringTable.GetString939());
                    info.ValueTwo = dataReader.Get<string>(StringTable.GetString940());
                    info.ValueThree = dataReader.Get<string>(StringTable.GetString811());
                }
            }
        }
        catch
        {
            LogFacade.Error3(StringTable.GetString941());
            return null;
        }
        return info;
    }
}
