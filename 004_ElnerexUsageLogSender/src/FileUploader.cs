/*
 * Uploads one local file with an HTTP PUT to a base address fixed at construction, and returns
 * true on success or false when the upload throws.
 */
using System;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;



namespace Elnerex.UsageLog.Sender
{
    public class FileUploader
    {
         private string _URIAddress;

         public FileUploader(string URIAddress)
         {
             _URIAddress = URIAddress;

             if (!_URIAddress.EndsWith("/"))
                 _URIAddress += "/";
         }

         public bool UploadFile(string fileName, string errMessage)
         {
             // Create web client
             WebClient client = new WebClient();

             // accept only server certificates that pass standard validation
             ServicePointManager.ServerCertificateValidationCallback +=
                      (sender1, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

             try
             {
                 // Upload File
                 FileInfo fileInfo = new FileInfo(fileName); 

                 // Only the file's name, not its folder, goes into the target URL, while the full
                 // path chooses the local content.
                 client.UploadFile(_URIAddress + fileInfo.Name.ToString(), "PUT", fileInfo.FullName.ToString());
               
                 return true;
            }
            catch (Exception e)
            {
                errMessage = e.Message;
                return false;
            }
        }      
    }

}
