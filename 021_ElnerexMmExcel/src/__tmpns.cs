namespace Elnerex.MmExcel.Structures { class __a{} }
namespace Elnerex.MmExcel.Logging { class __a{} }
namespace Elnerex.MmExcel.Utils { class __a{} }
namespace Elnerex.MmExcel.Exceptions { class __a{} }
namespace Elnerex.MmExcel.Helpers { class __a{} }
namespace Elnerex.MmExcel.Static { class __a{} }
namespace Elnerex.MmExcel.Services { class __a{} }
namespace Elnerex.MmExcel.Data { class __a{} }
namespace Elnerex.MmExcel.BLL.Wizard { class __a{} }
namespace Elnerex.MmExcel.UI.Extensions { class __a{} }
namespace Elnerex.MmExcel.Core.ViewData { class __a{} }
namespace Elnerex.MapWizard.Data { class __a{} }
namespace Elnerex.Helpers { class __a{} }
namespace Elnerex.UI.Utilities { class __a{} }
namespace Elnerex.MmExcel.Utils { static class LinqExtensions{} }
