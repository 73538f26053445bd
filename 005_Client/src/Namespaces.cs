// Namespaces that files of this part import while using no type from them (the types they held
// stand elsewhere now); declared here so those using directives resolve.
namespace TorbeRo.Base.Cloud { }
namespace TorbeRo.Client.Cloud { }
namespace TorbeRo.Base.FileSystem { }
namespace TorbeRo.Base.Transfer.FTPSG { }
namespace TorbeRo.Base.Extension { }
