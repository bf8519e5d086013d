/*
 * The import wizard's target: a new map or the selected topic.
 */
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.UI.Wizard;
using MMInterop = Elnerex.MindManager.Interop;

namespace Elnerex.MmExcel.UI
{
	internal enum ImportWizardMode
	{
		NewMap,

		SelectedTopic
	};
}
