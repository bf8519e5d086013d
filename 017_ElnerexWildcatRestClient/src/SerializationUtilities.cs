/*
 * Saves an object to a file as JSON and loads it back with DataContractJsonSerializer, so the
 * type's data contract decides which members are written. Neither method throws on failure. Errors
 * are logged through LogRecord, and the caller gets false or null instead.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Elnerex.Wildcat.RestClient
{
    public static class SerializationUtilities
    {
        public static bool Serialize<T>(string filePath, T graph) where T : class
        {
            bool retVal = true;
            Stream stream = null;
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                // FileMode.Create makes a new file or truncates an existing one before writing.
                stream = File.Open(filePath, FileMode.Create);
                serializer.WriteObject(stream, graph);
            }
            catch (Exception ex)
            {
                new LogRecord().Initialize("SerializationUtilities.Serialize<T>() exception: ")
                               .Append(ex.Message)
                               .LogError();
                retVal = false;
            }
            finally
            {
                // The stream is closed in finally so the file handle is released on both success
                // and failure. It stays null if File.Open itself threw.
                if (stream != null)
                    stream.Close();
            }

            return retVal;
        }

        public static T Deserialize<T>(string filePath) where T : class
        {
            T graph = null;
            Stream stream = null;
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                stream = File.Open(filePath, FileMode.Open);
                // The as cast gives null when the object read is not a T, which is the same result
                // a caller sees after an exception.
                graph = serializer.ReadObject(stream) as T;
            }
            catch (Exception ex)
            {
                new LogRecord().Initialize("SerializationUtilities.Deserialize<T>() exception: ")
                               .Append(ex.Message)
                               .LogError();
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return graph;
        }

    }
}
