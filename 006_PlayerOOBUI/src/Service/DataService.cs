/*
 * Keeps one process-wide Users object, loaded from the XML stored in isolated storage under the
 * est_users name, and writes it back as XML on a background task. GetUsers deserializes only on
 * its first call. Later calls reuse the same instance and just stamp the given current user id on
 * it. SaveUsers serializes the object, writes it, and then records its CurrentUserID as the saved
 * current user. It does this either without waiting or, when asked, blocking until the writes end.
 */
using System;
using System.Windows;
using System.IO.IsolatedStorage;
using PlayerOOB.UI.Entity;
using PlayerOOB.Helper;
using System.Threading.Tasks;

namespace PlayerOOB.UI.Service
{
    public class DataService
    {
        const String UsersName = "est_users";

        /// <summary>
        /// Cache shared by both GetUsers overloads; it is only assigned while null, so once loaded
        /// it is never re-read from storage.
        /// </summary>
        static Users _users = null;
        public static Users GetUsers()
        {
            String current_user_id = IsolatedStorageHelper.GetCurrentUserId();
            return GetUsers(current_user_id);        
        }

        public static Users GetUsers(String  current_user_id)
        {
            if (_users == null)
            {
                String cUsersXML = IsolatedStorageHelper.LoadContentFromIsoStorageAll(UsersName);
                if (cUsersXML != null && cUsersXML.Length > 0)
                {
                    try
                    {
                        _users = SerializeHelper.XmlDeserializeFromString<Users>(cUsersXML);
                        LogHelper.SaveLog("DataService:GetUsers: XmlDeserializeFromString ");
                    }
                    catch (Exception)
                    {
                        // When the stored XML fails to deserialize, the saved current user id is
                        // cleared and an empty Users replaces the unreadable data.
                        IsolatedStorageHelper.SaveCurrentUserId(string.Empty);
                        _users = new Users();
                        LogHelper.SaveLog("DataService:GetUsers: XmlDeserializeFromString new Users");
                    }
                }
                else
                {
                    _users = new Users();
                    LogHelper.SaveLog("DataService:GetUsers: XmlDeserializeFromString new Users");
                }
            }
            // Applied on every call, cached or not, so the id from the latest call is what every
            // holder of the shared instance sees.
            _users.CurrentUserID = current_user_id;
            return _users;
        }

        public static void SaveUsers(Users aUsers)
        {
            try
            {
                
                // Runs on the thread pool and returns at once, so the XML may not yet be written
                // when this method returns.
                Task.Factory.StartNew(() =>
                    { LogHelper.SaveLog("DataService:SaveUsers: saving Users");
            
                      String cUsersXML = SerializeHelper.XmlSerializeToString(aUsers);
                      IsolatedStorageHelper.WriteContentToIsoStorage(cUsersXML, UsersName);
                      IsolatedStorageHelper.SaveCurrentUserId(aUsers.CurrentUserID);
                      LogHelper.SaveLog("DataService:SaveUsers: Users saved");
                    });
            }
            catch (Exception e)
            {
                LogHelper.SaveLog("DataService:SaveUsers: Error " + e.Message);
            }
        }
        public static void SaveUsers(Users aUsers, bool wait)
        {
            try
            {
                Task trabajo = Task.Factory.StartNew(() =>
                {
                    LogHelper.SaveLog("DataService:SaveUsers: saving Users");

                    String cUsersXML = SerializeHelper.XmlSerializeToString(aUsers);
                    IsolatedStorageHelper.WriteContentToIsoStorage(cUsersXML, UsersName);
                    IsolatedStorageHelper.SaveCurrentUserId(aUsers.CurrentUserID);
                    LogHelper.SaveLog("DataService:SaveUsers: Users saved");
                });

                // With wait true the caller blocks until serialization and both storage writes
                // have finished.
                if (wait)
                {
                    trabajo.Wait();
                }
            }
            catch (Exception e)
            {
                LogHelper.SaveLog("DataService:SaveUsers: Error " + e.Message);
            }
        }
    }
}
