using Elnerex.MindManager.Interop;

namespace Elnerex.WebDAVFileExplorer
{
	/// <summary>Host helpers the File Explorer calls: the selected topic, selecting, business type and hyperlink.</summary>
	internal static class MmUtils
	{
		internal static Topic GetSelectedTopic(Application app)
		{
			using (ComObjectWrapper<Document> document = ComUtilities.CreateComObjectWrapper<Document>(app.ActiveDocument))
			{
				return document.IsValid ? GetSelectedTopic(document.Item) : null;
			}
		}

		/// <summary>The first selected topic of the map; null when no topic is selected.</summary>
		internal static Topic GetSelectedTopic(Document document)
		{
			Selection selection = document.Selection;
			Topic topic = selection.PrimaryTopic;
			ComUtilities.Release(selection);
			return topic;
		}

		internal static void Select(Topic topic)
		{
			topic.SelectOnly();
		}

		internal static void SetBusinessTypeUri(Topic topic, string uri)
		{
			BusinessTopic businessTopic = topic.BusinessTopic;
			businessTopic.BusinessTypeUri = uri;
			ComUtilities.Release(businessTopic);
		}

		internal static Hyperlink GetHyperlink(Topic topic)
		{
			return topic.Hyperlink;
		}

		/// <summary>The address of the topic's hyperlink; empty when it has none.</summary>
		internal static string GetHyperlinkAddress(Topic topic)
		{
			if (!topic.HasHyperlink)
				return string.Empty;
			Hyperlink hyperlink = topic.Hyperlink;
			string address = hyperlink.Address;
			ComUtilities.Release(hyperlink);
			return address;
		}
	}
}
