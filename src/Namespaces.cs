// Namespaces that first-commit files import but that hold nothing the project uses; declared
// empty so those using lines compile. (TELRINIA.Network, TELRINIA.Constant and
// Syrevia.Scripts.Network are not declared: they would hide Network, Constant and
// Scripts.Network; their using lines were removed instead.)
namespace Syrevia.UI.Prefaps { }
namespace Syrevia.World { }
namespace TELRINIA.PopupSystem { }
namespace TELRINIA.UI.SFS { }
namespace TELRINIA.UI.Pages { }
namespace TELRINIA.Data { }
namespace TELRINIA.Extension { }
namespace TELRINIA.Utility.Messages { }
namespace Scripts.UI.Popups { }
namespace KW.Defines { }
