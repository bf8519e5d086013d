/*
 * Two export wizard modes: Quick or Custom.
 */
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.UI;

namespace Elnerex.MmExcel.UI
{
	internal enum ExportWizardMode { Quick, Custom };
}
