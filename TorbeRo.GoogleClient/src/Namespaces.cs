// Namespaces that files of this part import and that hold no type they use (empty declarations,
// as 005 does for its own imports).
namespace TorbeRo.GoogleClient.Security
{
}

namespace TorbeRo.Client.Encryption.Google
{
}

namespace TorbeRo.Client.Attributes
{
}

namespace TorbeRo.Base.BinaryUtils
{
}

namespace TorbeRo.Base.Logger
{
}

namespace TorbeRo.Base.IO
{
}

namespace TorbeRo.Client.Exceptions
{
}

namespace TorbeRo.Client.CommandProcessor
{
}

namespace TorbeRo.Client.Validation
{
}
