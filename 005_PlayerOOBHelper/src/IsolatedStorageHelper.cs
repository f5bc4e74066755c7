/*
 * Reads and writes whole text files in the application's per-user isolated storage and keeps the
 * current user id in one of them. Every method logs exceptions through LogHelper and swallows
 * them, so callers get a no-op write or an empty string instead of an error. A null or empty file
 * name likewise does nothing.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace PlayerOOB.Helper
{
    public class IsolatedStorageHelper
    {
        /// <summary>
        /// Isolated Storage file name for the user id
        /// </summary>
        private const string UserHashFileName = "est_user_id";


        /// <summary>
        /// Methos Save Content no Isolated Storage
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="content"></param>
        public static void WriteContentToIsoStorage(string content, string filename)
        {
            try
            {
                if (filename != null && filename.Length > 0)
                {
                    using (IsolatedStorageFile myFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create truncates an existing file, so content replaces the old
                        // text rather than appending to it. The stream is closed when the writer
                        // is disposed.
                        IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Create, myFile);
                        using (var writer = new StreamWriter(fs))
                        {
                            writer.Write(content);
                            writer.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.SaveLog("IsolatedStorageHelper:WriteContentToIsoStorage:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the file verbatim, line breaks included, unlike LoadContentFromIsoStorage, which
        /// drops them.
        /// </summary>
        public static string LoadContentFromIsoStorageAll(string filename)
        {
            string retorno = string.Empty;
            try
            {
                if (filename != null && filename.Length > 0)
                {
                    using (IsolatedStorageFile myFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Open throws for a missing file, and the catch turns that into
                        // an empty result.
                        IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Open, myFile);
                        using (var reader = new StreamReader(fs))
                        {
                            retorno = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.SaveLog("IsolatedStorageHelper:LoadContentFromIsoStorage:" + ex.Message);
            }
            return retorno;
        }

        public static string LoadContentFromIsoStorage(string filename)
        {
            string retorno = string.Empty;
            try
            {
                if (filename != null && filename.Length > 0)
                {
                    using (IsolatedStorageFile myFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Open, myFile);
                        string readLine;
                        using (var reader = new StreamReader(fs))
                        {
                            // ReadLine strips line endings and the lines are joined with nothing
                            // between them, so a file holding a, a newline, then b yields ab.
                            while ((readLine = reader.ReadLine()) != null)
                                retorno += readLine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.SaveLog("IsolatedStorageHelper:LoadContentFromIsoStorage:" + ex.Message);
            }
            return retorno;
        }

        #region SaveIsoStorage AND LoadIsoStorage

        /// <summary>
        /// Save in Isolated Storage UserHas
        /// </summary>
        /// <param name="userId"></param>
        public static void SaveCurrentUserId(string userId)
        {
            // Overwrites any stored id. A null or empty userId leaves an empty file.
            WriteContentToIsoStorage(userId, UserHashFileName);
        }

        public static string GetCurrentUserId()
        {
            // Returns an empty string when no id was saved or the read failed. Line breaks in the
            // file are not part of the result.
            return LoadContentFromIsoStorage(UserHashFileName);
        }
        #endregion SaveIsoStorage

    }
}
