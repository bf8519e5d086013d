/*
 * States and a contract for marking topics with the import business type and its tooltip.
 * ImportFinished and ImportCanceled share values with None and Error, so the two names cannot be
 * told apart.
 */
using System;

namespace Elnerex.MmExcel.Core
{
	internal enum BusinessVariations
	{
		None,
		Error,
		// The states an import leaves the root topic in.
		ImportFinished = None,
		ImportCanceled = Error
	}

	internal interface IExcelBusinessTopic
	{
		bool IsBusinessType { get; }
		bool HasOtherBusinessType { get; }

		String BusinessTooltip
		{
			get;
			set;
		}

		bool RemoveBusinessType();
		bool SetupImportBusinessType();

		bool SetupImportBusinessVariation(BusinessVariations variation);
		BusinessVariations GetImportBusinessVariation();
	}
}
