/// <summary>
/// Adds a prompt string, stored by Prompt and returned by Response.
/// </summary>
public class PromptResponseHandler : UserResponseHandler
{
    public string Response()
    {
        return prompt;
    }

    public void Prompt(string a)
    {
        prompt = a;
    }

    private string prompt;
}
