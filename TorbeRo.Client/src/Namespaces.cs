// Namespaces that files of this part import while using no type from them (the types they held
// stand elsewhere now); declared here so those using directives resolve.
namespace TorbeRo.Base.Cloud { }
namespace TorbeRo.Client.Cloud { }
namespace TorbeRo.Base.FileSystem { }
namespace TorbeRo.Base.Transfer.FTPSG { }
namespace TorbeRo.Base.Extension { }
namespace TorbeRo.Base.Cloud.Native { }
namespace TorbeRo.Client.Managers { }
namespace TorbeRo.Client.FileSystem { }
namespace TorbeRo.Client.Ftp_Util { }
namespace TorbeRo.Client.Tasks { }
namespace TorbeRo.Client.Exceptions { }
namespace TorbeRo.Client.Item { }
namespace TorbeRo.Client.Logic { }
namespace TorbeRo.Base.Xml { }
namespace TorbeRo.Client.Stat { }
