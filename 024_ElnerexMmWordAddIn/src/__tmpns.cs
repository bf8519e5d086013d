namespace Elnerex.AddInLibrary.Utilities { class __X{} }
namespace Elnerex.AddInLibrary.Interfaces { class __X{} }
namespace Elnerex.AddInLibrary.MarkablesExport { class __X{} }
namespace Elnerex.MmWordAddIn.Services { class __X{} }
namespace Elnerex.MmWordAddIn.Friend { class __X{} }
namespace Elnerex.MmWordAddIn.Extensions { class __X{} }
namespace Elnerex.Threading { class __X{} }
namespace Elnerex.MmAddInLibrary { class __X{} }
namespace Elnerex.MmAddInUI { class __X{} }
namespace Elnerex.MapUI.Dialogs { class __X{} }
namespace Elnerex.MmWordAddIn.Core { class CreateMapCommand{} class DocumentReader{} class DocumentPrinter{} class PrintCommand{} }
