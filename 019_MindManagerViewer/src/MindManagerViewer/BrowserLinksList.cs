/*
 * Keeps an ordered list of the browser's links and derives display names for new links. It can
 * also prune the list so only the last Office-type document link remains. After pruning, each
 * link's NumberInBrowser is set to its position in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace MindManagerViewer
{
    public class BrowserLinksList
    {
        List<BrowserLink> _links;

        public BrowserLinksList()
        {
            _links = new List<BrowserLink>();
        }

        public void AddBrowserLink(BrowserLink link)
        {
            _links.Add(link);
        }

        /// <summary>
        /// A hyperlink keeps its full URL as its name only when its file type is None or one of the
        /// listed document and image types; every other hyperlink type gives null. Any
        /// non-hyperlink type is named by the file-name part of the path.
        /// </summary>
        public static string GetBrowserLinkNameFromURL(BrowserLinkType type, string url)
        {
            string strName = null;
            if (type == BrowserLinkType.HyperLink)
            {
                DocType docType = url.GetFileType();
                
                switch(docType)
                {
                    case DocType.None:
                    case DocType.BitMapImageFile: case DocType.GIFImageFile: case DocType.JPGImageFile: case DocType.MSWordDocument:
                    case DocType.PDFDocument: case DocType.RTFDocument: case DocType.TextDocument: case DocType.MSExcelDocument:
                    case DocType.MSPowerpointDocument: case DocType.MSVisioDocument: case DocType.OFFICEOpenXMLDocument:
                        strName = url;
                        break;
                    default:
                        strName = null;
                        break;
                }
       
            }
            else
            {
                strName = System.IO.Path.GetFileName(url);
            }
            return strName;
        }

        public void RemoveAllBrowserLinks()
        {
            _links.Clear();
        }

        /// <summary>
        /// Returns an array copy, so callers cannot change the internal list through it. Any
        /// exception is logged and gives null.
        /// </summary>
        public BrowserLink[] GetAllLinks()
        {
            try
            {
                return _links.ToArray();
            }
            catch (Exception exc)
            {
                Log.Logger.Error("Error in [GetAllLinks].", exc);
                return null;
            }
        }

        /// <summary>
        /// Collects links whose URL is an Office type in list order. If there are more than one,
        /// the last is dropped from that set so it survives, and all earlier ones are removed from
        /// _links. Example: [A.doc, B web, C.xls] becomes [B, C].
        /// </summary>
        public void LeaveLastOfficeDocLink()
        {
            ArrayList officeDocList = new ArrayList();

           
            try
            {
                foreach (BrowserLink browLink in _links)
                {
                    if (browLink.Url.IsOfficeDocType())
                    {
                        officeDocList.Add(browLink);
                    }
 
                }

                if (officeDocList.Count > 1)
                {
                    
                    officeDocList.RemoveAt(officeDocList.Count - 1);

                    if (officeDocList.Count > 0)
                    {
                        foreach (BrowserLink link in officeDocList)
                        {
                            _links.Remove(link);
                        } 
                    }
                }

            }
            catch (Exception)
            {    
                
            }
            // Renumbering runs even when the pruning above threw, since that exception is
            // swallowed. The result is 0 and 1 for [B, C].
            foreach (BrowserLink link in _links)
            {
                link.NumberInBrowser = _links.IndexOf(link);
            }            
        }


        


    }
}
