/*
 * Saves a reference-type object graph to a JSON file and loads it back with
 * DataContractJsonSerializer for the declared type T. Both methods catch every exception, log its
 * message through LogRecord and report failure through their return value, false or null, instead
 * of throwing. The file stream is closed in finally on every path, including when opening fails.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;

using Elnerex.IO.Log;

namespace Elnerex.IO.Utilities
{
    public static class SerializationUtilities
    {
        public static bool Serialize<T>(string filePath, T graph) where T : class
        {
            bool success = true;
            Stream fileStream = null;
            try
            {
                DataContractJsonSerializer dc = new DataContractJsonSerializer(typeof(T));
                // FileMode.Create truncates an existing file, so a failure while writing leaves it
                // partly written or empty.
                fileStream = File.Open(filePath, FileMode.Create);
                // The serializer is built for typeof(T), so a derived runtime type that isn't
                // registered as a known type makes WriteObject throw, and the method returns
                // false.
                dc.WriteObject(fileStream, graph);
            }
            catch (Exception e)
            {
                new LogRecord().
                    Initialize("SerializationUtilities.Serialize<T>() exception: ").
                    Append(e.Message, true).
                    LogError();
                success = false;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return success;
        }

        public static T Deserialize<T>(string filePath) where T : class
        {
            T retual = default(T);
            Stream fileStream = null;
            try
            {
                DataContractJsonSerializer dc = new DataContractJsonSerializer(typeof(T));
                // FileMode.Open throws on a missing file, which is logged and gives null.
                fileStream = File.Open(filePath, FileMode.Open);
                retual = dc.ReadObject(fileStream) as T;
            }
            catch (Exception e)
            {
                new LogRecord().
                    Initialize("SerializationUtilities.Deserialize<T>() exception: ").
                    Append(e.Message, true).
                    LogError();
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            // A null result can mean a logged failure or a file whose JSON holds null.
            return retual;
        }
    }
}
