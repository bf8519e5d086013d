/*
 * Holds small helpers that recognise image files by extension and look up a COM class's ProgID in
 * the registry.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Elnerex.CaptureTool.Utils
{
   class Utilities
   {
      #region Constants

      private static readonly HashSet<string> m_imageExtensions = new()
      {
         "arw", "bmp", "cr2", "dib", "emf", "eps", "exif", "gif", "heic", "heif", "ico", "icon", "jfi", "jfif", "jif", "j2k", "jp2", "jpe", "jpeg", "jpf", "jpg", "jpm", "jpx", "k25", "mj2", "nrw", "png", "raw", "svg", "svgz", "tif", "tiff", "webp", "wmf"
      };

      #endregion

      internal bool IsImage(string path)
      {
         bool res = false;
         if (!string.IsNullOrWhiteSpace(path))
         {
            // The set compares case-sensitively, so the extension is lowercased: Photo.JPG gives
            // .jpg, then jpg, which matches. A path without an extension yields an empty string
            // and false.
            var ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext.StartsWith("."))
            {
               ext = ext.Substring(1);
            }
            if (m_imageExtensions.Contains(ext))
            {
               res = true;
            }
         }
         return res;
      }

      internal string ReadProgId(Guid guid)
      {
         var res = string.Empty;
         try
         {
            // The default Guid format has no braces, so they are added here to form the CLSID key
            // name.
            var key = $@"CLSID\{{{guid}}}\ProgID";
            using var regkey = Registry.ClassesRoot.OpenSubKey(key);
            // This reads the key's default value; a missing key gives null, while an exception
            // gives an empty string.
            res = regkey?.GetValue(string.Empty) as string;
         }
         catch
         {
            res = string.Empty;
         }
         return res;
      }

   }

}
