/*
 * Wraps a single topic to mark it as an import business topic through its business type URI, to
 * record an error variation, and to keep its tooltip matched to the stored import source name.
 * Reading and writing go through one object: the writer constructor casts it to ITopicReader, and
 * write operations cast it back to ITopicWriter. Queries catch exceptions, log them and return
 * false or None. The setup and remove methods return false on failure. After each change,
 * UpdateTopicTooltip rebuilds the tooltip from the topic's stored import settings.
 */
using Elnerex.AddInLibrary;
using Elnerex.IO.Log;
using Elnerex.MmExcel.Core;
using Elnerex.MmExcel.Properties;
using System;

namespace Elnerex.MmExcel.AddIn
{
   /// <summary>
   /// Class defines excel import business topic.
   /// Checks topic for import business type and sets import business type.
   /// </summary>
   class ExcelImportBussinessTopic : IExcelBusinessTopic
   {
      /// <summary>
      /// The single topic object used for both reading and writing; from the writer constructor it
      /// is null when the writer does not also implement ITopicReader.
      /// </summary>
      ITopicReader m_reader;
      internal ExcelImportBussinessTopic(ITopicReader topicReader)
      {
         m_reader = topicReader;
      }
      internal ExcelImportBussinessTopic(ITopicWriter topicWriter)
      {
         m_reader = topicWriter as ITopicReader;
      }

      Elnerex.AddInLibrary.ILogger Logger { get; set; }

      #region IExcelBusinessTopic
      public bool IsBusinessType
      {
         get
         {
            bool isBusinessTopic = false;
            try
            {
               // A null BusinessTypeUri makes Equals throw, which the catch reports as false.
               isBusinessTopic = (m_reader.BusinessTypeUri.Equals(ImportBusinessTypeManager.BusinessTopicUri));
            }
            catch (Exception ex)
            {
               Logger?.LogException(ex);
               isBusinessTopic = false;
            }
            return isBusinessTopic;
         }
      }

      public bool HasOtherBusinessType
      {
         get
         {
            bool hasOtherTopic = false;
            try
            {
               // True only for a non-empty URI that differs from the import URI; an empty URI
               // means the topic has no business type.
               hasOtherTopic = !string.IsNullOrEmpty(m_reader.BusinessTypeUri) && !(m_reader.BusinessTypeUri.Equals(ImportBusinessTypeManager.BusinessTopicUri));
            }
            catch (Exception ex)
            {
               Logger?.LogException(ex);
               hasOtherTopic = false;
            }
            return hasOtherTopic;
         }
      }

      public string BusinessTooltip
      {
         get
         {
            return m_reader.BusinessTooltip;
         }
         set
         {
            (m_reader as ITopicWriter).BusinessTooltip = value;
         }
      }

      public bool RemoveBusinessType()
      {
         bool success = true;
         // After the URI is cleared, IsBusinessType is false and GetTooltip returns empty, so
         // UpdateTopicTooltip leaves the existing tooltip unchanged.
         try
         {
            (m_reader as ITopicWriter).BusinessTypeUri = string.Empty;
            UpdateTopicTooltip();
         }
         catch (Exception ex)
         {
            Logger?.LogException(ex);
            success = false;
         }
         return success;
      }

      public bool SetupImportBusinessType()
      {
         bool success = true;
         try
         {
            (m_reader as ITopicWriter).BusinessTypeUri = ImportBusinessTypeManager.BusinessTopicUri;
            // The tooltip is refreshed after the URI is set, because GetTooltip builds text only
            // for topics that carry the import type.
            UpdateTopicTooltip();
         }
         catch (Exception ex)
         {
            Logger?.LogException(ex);
            success = false;
         }
         return success;
      }

      public bool SetupImportBusinessVariation(BusinessVariations variation)
      {
         bool success = true;
         try
         {
            // The variation changes only on topics that already carry the import type; on any
            // other topic nothing is written and true is returned.
            if (IsBusinessType)
            {
               switch (variation)
               {
                  case BusinessVariations.None:
                     (m_reader as ITopicWriter).BusinessTypeVariationUri = string.Empty;
                     break;
                  case BusinessVariations.Error:
                     (m_reader as ITopicWriter).BusinessTypeVariationUri = ImportBusinessTypeManager.BusinessTopicErrorStateUri;
                     break;
               }
               UpdateTopicTooltip();
            }

         }
         catch (Exception ex)
         {
            Logger?.LogException(ex);
            success = false;
         }
         return success;
      }

      public BusinessVariations GetImportBusinessVariation()
      {
         BusinessVariations variation = BusinessVariations.None;
         try
         {
            if (IsBusinessType)
            {
               // A non-empty URI that matches neither case leaves the result as None.
               string uri = m_reader.BusinessTypeVariationUri;
               if (string.IsNullOrEmpty(uri))
               {
                  variation = BusinessVariations.None;
               }
               else if (uri.Equals(ImportBusinessTypeManager.BusinessTopicErrorStateUri))
               {
                  variation = BusinessVariations.Error;
               }
            }
         }
         catch (Exception ex)
         {
            Logger?.LogException(ex);
         }
         return variation;
      }
      #endregion

      #region members
      internal void UpdateTopicTooltip()
      {
         string tooltip = GetTooltip();
         // The tooltip is written only when the new text is non-empty and differs from the current
         // one, so a topic without settings keeps its old tooltip.
         if (!string.IsNullOrEmpty(tooltip) && tooltip != BusinessTooltip)
         {
            BusinessTooltip = tooltip;
         }
      }

      private string GetTooltip()
      {
         string tooltip = string.Empty;
         if (IsBusinessType)
         {
            TopicSettingsSerializer settingsSerializer = new TopicSettingsSerializer(m_reader) { Logger = Logger };
            using (settingsSerializer)
            {
               // Without stored settings the tooltip stays empty.
               if (settingsSerializer.HasSettings)
               {
                  ImportSettings importSettings = settingsSerializer.Deserialize();
                  // The variation picks the resource text, and the settings' SourceName fills its
                  // placeholder.
                  switch (GetImportBusinessVariation())
                  {
                     case BusinessVariations.None:
                        tooltip = string.Format(Resources.ImportBusinessTopic_NamedTooltip, importSettings.SourceName);
                        break;
                     case BusinessVariations.Error:
                        tooltip = string.Format(Resources.ImportBusinessTopicErrorState_NamedTooltip, importSettings.SourceName);
                        break;
                  }
               }
            }
         }
         return tooltip;
      }
      #endregion

   }
}
