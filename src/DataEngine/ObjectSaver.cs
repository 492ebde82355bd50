/*
 * Writes one object graph with UniversalSerializer to the single file named by DefaultFileName and
 * reads it back from the same file. Save replaces the file each time and reports any failure as a
 * wrapped exception. Restore never throws: it falls back to a fresh default instance. Both methods
 * close the stream in a finally block, whether or not serialization succeeded.
 */
using System;
using System.Linq;
using System.IO;
using UniversalSerializerLib3;
using JObjSaver;

namespace DataEngine
{
    /// <summary>
    /// Serializes objects using UniversalSerializer
    /// </summary>
    public class ObjectSaver
    {
        /// <summary>
        /// Save and Restore both use this path; a relative name like this resolves against the
        /// process's current directory.
        /// </summary>
        public string DefaultFileName = "runtime_object.utu";

        /// <summary>
        /// Default constructor
        /// </summary>
        public ObjectSaver()
        {
        }

        /// <summary>
        /// Saves an instance of complex object
        /// </summary>
        /// <param name="obj">Instance object</param>
        public void Save(object obj)
        {
            FileStream st = null;
            try
            {
                // FileMode.Create replaces any earlier contents, so only the last saved object is
                // kept.
                st = new FileStream(DefaultFileName, FileMode.Create);
                UniversalSerializer us = new UniversalSerializer(st);
                us.Serialize(obj);
            }
            catch (Exception ex)
            {
                // Any failure, including the file failing to open, surfaces as a new Exception
                // with the original kept as InnerException.
                throw new Exception ("Saving objects in ", ex);               
            }
            finally
            {
                if (st != null)
                    st.Close();
            }
        }

        /// <summary>
        /// Restores the instance from the serialized data
        /// </summary>
        /// <typeparam name="T">Type of the complex</typeparam>
        /// <returns>Instance of the Type T</returns>
        public T Restore<T>() where T : class , new()
        {
            T result = null; 
            FileStream st = null;
            try
            {
                st = new FileStream(DefaultFileName, FileMode.Open);
                result = new UniversalSerializer(st).Deserialize<T>();
            }
            catch (Exception)
            {
                // A missing file, unreadable data or a type mismatch all end here, so the caller
                // gets a fresh T from the constructor the new() constraint requires and cannot
                // tell it apart from a first run.
                result = new T(); 
            }
            finally
            {
                if (st != null)
                    st.Close();
            }

            return result;
        }
    }
}
