// Namespaces that files of this part import and that hold no type yet.
namespace TorbeRo.GoogleClient.Security
{
}
